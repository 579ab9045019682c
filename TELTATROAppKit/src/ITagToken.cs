using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// An inline tag of a tokenized string. It stands in the string's ComparisonString as one
    /// marker character; tokens compare by ID, then by type.
    /// </summary>
    public interface ITagToken : ICloneable, IComparable
    {
        /// <summary>
        /// The tag's number; the opening and closing tokens of a pair share it.
        /// </summary>
        int ID { get; }

        TagType Type { get; }

        /// <summary>
        /// A short label: the tag's ctype/type without "x-", else its element name (g, x, bpt...).
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The marker character (as a string) standing for this token in a ComparisonString.
        /// </summary>
        string Marker { get; }

        /// <summary>
        /// The index of the marker in the owning string's ComparisonString.
        /// </summary>
        int Location { get; set; }

        /// <summary>
        /// The token alone as XLIFF 1.2 markup, e.g. "&lt;g id="1"&gt;", "&lt;/g&gt;", "&lt;x id="2"/&gt;".
        /// </summary>
        string Xliff { get; }
    }
}
