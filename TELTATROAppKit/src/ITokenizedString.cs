using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Segment text with inline tags; immutable, operations return new strings. Implementations
    /// have value equality and hash (same ComparisonString and equal tags), as strings are used
    /// as dictionary keys.
    /// </summary>
    public interface ITokenizedString
    {
        /// <summary>
        /// The text without tags.
        /// </summary>
        string DisplayString { get; }

        /// <summary>
        /// The text with one marker character per tag (see TagHelpers.TokenRegex), in tag order.
        /// </summary>
        string ComparisonString { get; }

        /// <summary>
        /// The text as XLIFF 1.2 inline markup.
        /// </summary>
        string XliffString { get; }

        /// <summary>
        /// The text as TMX 1.4 seg content.
        /// </summary>
        string TmxString { get; }

        /// <summary>
        /// The tags in the order of their markers.
        /// </summary>
        IList<ITagToken> Tags { get; }

        /// <summary>
        /// The length of DisplayString.
        /// </summary>
        int Length { get; }

        /// <summary>
        /// True when the text without tags is empty or white space.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// True when no tag closes before it opens and paired tags nest.
        /// </summary>
        bool IsWellFormed { get; }

        /// <summary>
        /// True when other holds the same tags (ID and type), in any order.
        /// </summary>
        bool MatchesTagsWith(ITokenizedString other);

        /// <summary>
        /// Other's text and tag order, each tag replaced by this string's tag with the same ID
        /// and type where there is one.
        /// </summary>
        ITokenizedString ApplyTokensTo(ITokenizedString other);

        /// <summary>
        /// A string with value inserted at index of ComparisonString.
        /// </summary>
        ITokenizedString Insert(int index, ITokenizedString value);

        ITokenizedString Append(ITokenizedString value);

        /// <summary>
        /// A string with each occurrence of oldText in DisplayString replaced by newText; tags
        /// inside a replaced stretch follow the new text.
        /// </summary>
        ITokenizedString ReplaceText(string oldText, string newText);
    }
}
