using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Values under property paths written as text, their parts joined by the bag's delimiter
    /// ("attribute_Name" with '_'). A dialog's sync_attribute_X controls fill the key attribute_X.
    /// Enumerates the paths that hold values.
    /// </summary>
    public class PropertyBag : IEnumerable<PropertyPath>
    {
        readonly char mDelimiter;
        readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        /// <summary>
        /// A bag whose paths are joined by DialogPropertyPath.Delimiter.
        /// </summary>
        public PropertyBag()
            : this(DialogPropertyPath.Delimiter)
        {
        }

        public PropertyBag(char delimiter)
        {
            mDelimiter = delimiter;
        }

        /// <summary>
        /// The value under key; null when there is none.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                return mValues.TryGetValue(key, out value) ? value : null;
            }
            set { mValues[key] = value; }
        }

        /// <summary>
        /// The value under key as text; null when there is none.
        /// </summary>
        public string GetString(string key)
        {
            object value = this[key];
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public object this[PropertyPath path]
        {
            get { return this[Key(path)]; }
            set { this[Key(path)] = value; }
        }

        public string GetString(PropertyPath path)
        {
            return GetString(Key(path));
        }

        string Key(PropertyPath path)
        {
            StringBuilder key = new StringBuilder(path.TryGetAt(0));
            for (int i = 1; path.TryGetAt(i) != null; i++)
                key.Append(mDelimiter).Append(path.TryGetAt(i));
            return key.ToString();
        }

        public IEnumerator<PropertyPath> GetEnumerator()
        {
            foreach (string key in mValues.Keys)
                yield return new PropertyPath(key.Split(mDelimiter));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
