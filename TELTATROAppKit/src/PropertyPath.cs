using System;
using System.Globalization;
using System.Linq;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The path of a property in an editor, such as ("attribute", "LeftLanguage") or
    /// ("row", 5, "attribute", "Source"); its parts are kept as text.
    /// </summary>
    public class PropertyPath
    {
        readonly string[] mParts;

        public PropertyPath(params object[] parts)
        {
            mParts = parts.Select(p => Convert.ToString(p, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// The part at index, or null past the end.
        /// </summary>
        public string TryGetAt(int index)
        {
            return index >= 0 && index < mParts.Length ? mParts[index] : null;
        }
    }
}
