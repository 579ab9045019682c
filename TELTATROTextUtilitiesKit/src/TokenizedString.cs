/*
 * Holds segment text in which each inline tag is one private-use marker character, together with a
 * list of the tags in the same order as those markers, so text positions and tags share one index
 * space. A new string either strips markers from plain text or checks that marker and tag counts
 * agree, then stamps each tag's Location with its marker's index. Display text, length and text
 * replacement work on the string with the markers removed. Insert and ApplyTokensTo work on the
 * marker string and rebuild the tag list to match it. Markup is written by pairing the tags,
 * testing how they nest, and letting each TagToken write itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELTATRO.AppKit;

namespace TELTATRO.TextUtilitiesKit
{
    /// <summary>
    /// Segment text with inline tags, kept as a ComparisonString (text with one marker character
    /// per tag, see TagHelpers) and the tags in marker order. Immutable apart from the tags'
    /// Location; equal when ComparisonString and tags are equal.
    /// </summary>
    public class TokenizedString : ITokenizedString
    {
        /// <summary>
        /// Shared empty instance; it has no tags, so the Location writes in the constructor never
        /// reach anything shared.
        /// </summary>
        private static readonly ITokenizedString smEmpty = new TokenizedString(string.Empty);

        private readonly string mComparison;
        private readonly List<ITagToken> mTags;
        /// <summary>
        /// Filled on the first read of DisplayString; mComparison never changes after construction,
        /// so the cached value stays correct.
        /// </summary>
        private string mDisplay;

        /// <summary>
        /// A string of plain text, without tags (markup is taken as text).
        /// </summary>
        public TokenizedString(string text)
            : this(TagHelpers.StripMarkers(text ?? string.Empty), new List<ITagToken>(), false)
        {
        }

        /// <summary>
        /// A string from a ComparisonString and its tags, one per marker in order; the tags are
        /// copied and their Locations set.
        /// </summary>
        public TokenizedString(string comparisonString, IEnumerable<ITagToken> tags)
            : this(comparisonString ?? string.Empty, Copy(tags), true)
        {
        }

        /// <summary>
        /// The list is kept rather than copied, so the caller hands it over; check false skips the
        /// marker-count test, as the plain-text constructor does after stripping every marker.
        /// </summary>
        internal TokenizedString(string comparisonString, List<ITagToken> tags, bool check)
        {
            // Example: a comparison string with two markers and three tags throws here; the Regex
            // gives one match per marker character.
            if (check && TagHelpers.TokenRegex.Matches(comparisonString).Count != tags.Count)
                throw new ArgumentException("The comparison string needs one marker per tag.", "tags");
            mComparison = comparisonString;
            mTags = tags;
            // Runs last because it reads mComparison and writes each tag's Location.
            UpdateLocationsAfterSplit();
        }

        public static ITokenizedString Empty
        {
            get { return smEmpty; }
        }

        /// <summary>
        /// The string that XLIFF 1.2 inline markup gives (e.g. the content of source, target or
        /// mrk); text that is not well-formed XML is taken as plain text.
        /// </summary>
        public static ITokenizedString CreateFromXliff(string xliff)
        {
            return FromMarkup(xliff);
        }

        /// <summary>
        /// The string that TMX 1.4 seg content or XLIFF 1.2 inline markup gives; text that is not
        /// well-formed XML is taken as plain text.
        /// </summary>
        public static ITokenizedString CreateFromTagged(string tagged)
        {
            return FromMarkup(tagged);
        }

        private static ITokenizedString FromMarkup(string markup)
        {
            if (string.IsNullOrEmpty(markup))
                return smEmpty;
            // When the reader gives null, the markup becomes plain text verbatim, with any marker
            // characters in it removed.
            return (ITokenizedString)InlineMarkupReader.Read(markup) ?? new TokenizedString(markup);
        }

        /// <summary>
        /// Each tag is cloned, so the Locations the new string sets do not move tags that other
        /// strings still hold.
        /// </summary>
        private static List<ITagToken> Copy(IEnumerable<ITagToken> tags)
        {
            List<ITagToken> list = new List<ITagToken>();
            if (tags != null)
                foreach (ITagToken tag in tags)
                    list.Add((ITagToken)tag.Clone());
            return list;
        }

        public string ComparisonString
        {
            get { return mComparison; }
        }

        public string DisplayString
        {
            get
            {
                // With no tags the comparison string is used unchanged, which skips a regex pass.
                if (mDisplay == null)
                    mDisplay = mTags.Count == 0 ? mComparison : TagHelpers.StripMarkers(mComparison);
                return mDisplay;
            }
        }

        public string XliffString
        {
            get { return Write(false); }
        }

        public string TmxString
        {
            get { return Write(true); }
        }

        public IList<ITagToken> Tags
        {
            get { return mTags.AsReadOnly(); }
        }

        public int Length
        {
            get { return DisplayString.Length; }
        }

        public bool IsEmpty
        {
            // Only the text counts here: a string that holds tags but only whitespace is empty.
            get { return DisplayString.Trim().Length == 0; }
        }

        public bool IsWellFormed
        {
            get
            {
                // Stack of opening tags not yet closed, innermost last; placeholders are ignored
                // throughout.
                List<ITagToken> open = new List<ITagToken>();
                for (int i = 0; i < mTags.Count; i++)
                {
                    ITagToken tag = mTags[i];
                    if (tag.Type == TagType.Open)
                    {
                        open.Add(tag);
                    }
                    else if (tag.Type == TagType.Close)
                    {
                        // A close must match the innermost open with its ID; for open 1, open 2,
                        // close 1, at is 0 while the top is 1, so the pairs cross and the string
                        // is not well formed.
                        int at = open.FindLastIndex(o => o.ID == tag.ID);
                        if (at >= 0 && at != open.Count - 1)
                            return false;
                        // A close with no earlier open is accepted as an isolated tag, unless an
                        // open with the same ID comes later, which puts the close before its open.
                        if (at >= 0)
                            open.RemoveAt(at);
                        else if (mTags.FindIndex(i + 1, o => o.Type == TagType.Open && o.ID == tag.ID) >= 0)
                            return false;
                    }
                }
                // Opens still unclosed at the end are accepted.
                return true;
            }
        }

        /// <summary>
        /// Sets each tag's Location to the index of its marker in ComparisonString (after a
        /// string was cut, the tags still hold their places in the whole).
        /// </summary>
        public void UpdateLocationsAfterSplit()
        {
            // next indexes the tags, and markers past the last tag are left alone; Location counts
            // markers too, so text "ab" with one marker between a and b gives that tag Location 1.
            int next = 0;
            for (int i = 0; i < mComparison.Length && next < mTags.Count; i++)
                if (TagHelpers.IsMarker(mComparison[i]))
                    mTags[next++].Location = i;
        }

        public bool MatchesTagsWith(ITokenizedString other)
        {
            if (other == null || other.Tags.Count != mTags.Count)
                return false;
            // Working copy, so each of other's tags is matched once and duplicates count: two
            // opens with ID 3 here need two in other. Matching is by ID and Type only, in any
            // order.
            List<ITagToken> rest = new List<ITagToken>(other.Tags);
            foreach (ITagToken tag in mTags)
            {
                int at = rest.FindIndex(o => o.ID == tag.ID && o.Type == tag.Type);
                if (at < 0)
                    return false;
                rest.RemoveAt(at);
            }
            return true;
        }

        public ITokenizedString ApplyTokensTo(ITokenizedString other)
        {
            if (other == null)
                return null;
            // The result keeps other's text and tag order; where this string has an unused tag
            // with the same ID and Type, that tag replaces other's, and each of ours is used at
            // most once.
            List<ITagToken> mine = new List<ITagToken>(mTags);
            List<ITagToken> tags = new List<ITagToken>();
            StringBuilder comparison = new StringBuilder(other.ComparisonString);
            int next = 0;
            for (int i = 0; i < comparison.Length; i++)
            {
                if (!TagHelpers.IsMarker(comparison[i]))
                    continue;
                // other's tags are taken in marker order, the order every string keeps them in.
                ITagToken tag = other.Tags[next++];
                int at = mine.FindIndex(o => o.ID == tag.ID && o.Type == tag.Type);
                if (at >= 0)
                {
                    tag = mine[at];
                    mine.RemoveAt(at);
                }
                tags.Add((ITagToken)tag.Clone());
                // Marker is derived from Type and ID, so the character is rewritten to agree with
                // the chosen tag.
                comparison[i] = tag.Marker[0];
            }
            return new TokenizedString(comparison.ToString(), tags, true);
        }

        public ITokenizedString Insert(int index, ITokenizedString value)
        {
            if (value == null)
                return this;
            // index is a position in the comparison string, markers included, clamped to
            // 0..length; before is the number of tags ahead of it. Example: "a", a marker, "b"
            // with index 2 gives before 1, so value's tags follow the first tag.
            index = Math.Max(0, Math.Min(index, mComparison.Length));
            int before = TagHelpers.TokenRegex.Matches(mComparison.Substring(0, index)).Count;
            List<ITagToken> tags = Copy(mTags.GetRange(0, before));
            tags.AddRange(Copy(value.Tags));
            tags.AddRange(Copy(mTags.GetRange(before, mTags.Count - before)));
            // Every tag is a clone, so neither this string nor value is changed.
            return new TokenizedString(mComparison.Insert(index, value.ComparisonString), tags, true);
        }

        public ITokenizedString Append(ITokenizedString value)
        {
            return Insert(mComparison.Length, value);
        }

        public ITokenizedString ReplaceText(string oldText, string newText)
        {
            // Search and replacement use the display text, ordinal; markers in newText are
            // stripped so the tag count cannot change, and an empty or absent oldText returns this
            // string as is.
            string display = DisplayString, replacement = TagHelpers.StripMarkers(newText ?? string.Empty);
            if (string.IsNullOrEmpty(oldText) || display.IndexOf(oldText, StringComparison.Ordinal) < 0)
                return this;
            // Where each display character sits in the comparison string.
            int[] place = new int[display.Length];
            // place[d] is the comparison-string index of display character d.
            for (int i = 0, d = 0; i < mComparison.Length; i++)
                if (!TagHelpers.IsMarker(mComparison[i]))
                    place[d++] = i;
            StringBuilder sb = new StringBuilder();
            int done = 0;
            // Occurrences are found left to right without overlap, each search resuming after the
            // previous match.
            for (int at = display.IndexOf(oldText, StringComparison.Ordinal); at >= 0; at = display.IndexOf(oldText, at + oldText.Length, StringComparison.Ordinal))
            {
                // start and end bound the match in the comparison string, so any markers between
                // its first and last characters fall inside.
                int start = place[at], end = place[at + oldText.Length - 1] + 1;
                sb.Append(mComparison, done, start - done).Append(replacement);
                // Markers inside the replaced span are kept, in order, after the replacement.
                // Example: "ab", a marker, "c" with "bc" replaced by "X" gives start 1, end 4 and
                // "aX" followed by the marker.
                for (int i = start; i < end; i++)
                    if (TagHelpers.IsMarker(mComparison[i]))
                        sb.Append(mComparison[i]);
                done = end;
            }
            sb.Append(mComparison, done, mComparison.Length - done);
            // Markers keep their relative order, so the copied tag list still lines up with them.
            return new TokenizedString(sb.ToString(), Copy(mTags), true);
        }

        /// <summary>
        /// The markup, TMX (tmx) or XLIFF: elements that must nest (g, mrk, hi) are written as
        /// elements when paired and nested, else as bpt/ept/it holding their markup.
        /// </summary>
        private string Write(bool tmx)
        {
            // First pass: each close is paired with the latest pending open of the same ID;
            // partner stays -1 for placeholders and unpaired tags.
            int count = mTags.Count;
            int[] partner = new int[count];
            bool[] nested = new bool[count];
            List<int> pending = new List<int>();
            for (int i = 0; i < count; i++)
            {
                partner[i] = -1;
                if (mTags[i].Type == TagType.Open)
                {
                    pending.Add(i);
                }
                else if (mTags[i].Type == TagType.Close)
                {
                    int at = pending.FindLastIndex(j => mTags[j].ID == mTags[i].ID);
                    if (at >= 0)
                    {
                        partner[i] = pending[at];
                        partner[pending[at]] = i;
                        pending.RemoveAt(at);
                    }
                }
            }
            // Second pass, only for paired element pairs that the target format has. Example: open
            // A, open B, close A, close B; at close A the top is B, so A leaves the stack and its
            // open is marked not nested, while B still nests, so A is written as bpt/ept and B as
            // an element.
            List<int> stack = new List<int>();
            for (int i = 0; i < count; i++)
            {
                TagToken tag = (TagToken)mTags[i];
                if (partner[i] < 0 || !tag.IsElementPair || !tag.IsNativeIn(tmx))
                    continue;
                if (tag.Type == TagType.Open)
                {
                    stack.Add(i);
                    nested[i] = true;
                }
                else if (stack.Count > 0 && stack[stack.Count - 1] == partner[i])
                {
                    stack.RemoveAt(stack.Count - 1);
                    nested[i] = true;
                }
                else
                {
                    // The close in this case keeps nested false as well.
                    stack.Remove(partner[i]);
                    nested[partner[i]] = false;
                }
            }
            StringBuilder sb = new StringBuilder();
            int next = 0;
            foreach (char c in mComparison)
            {
                if (TagHelpers.IsMarker(c))
                {
                    // Every tag must be a TagToken here, or the cast throws; each writes itself
                    // from whether it is paired and nested.
                    sb.Append(((TagToken)mTags[next]).ToMarkup(tmx, partner[next] >= 0, nested[next]));
                    next++;
                }
                else
                {
                    // Text is escaped as element content, so quotes stay as they are.
                    TagHelpers.AppendEscaped(sb, c, false);
                }
            }
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            ITokenizedString other = obj as ITokenizedString;
            // Tags are compared in order with their own Equals, which for TagToken leaves Location
            // out.
            if (other == null || other.ComparisonString != mComparison || other.Tags.Count != mTags.Count)
                return false;
            for (int i = 0; i < mTags.Count; i++)
                if (!mTags[i].Equals(other.Tags[i]))
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            // Hashes the comparison string alone; equal strings always share it, so this agrees
            // with Equals.
            return mComparison.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayString;
        }
    }
}
