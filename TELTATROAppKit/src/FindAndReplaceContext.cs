using System;
using System.Text.RegularExpressions;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// What to find and what to put in its place: the phrase, the replacement, whether case and
    /// whole words matter, and whether the search runs over files rather than the open editor.
    /// </summary>
    public class FindAndReplaceContext
    {
        public string Phrase { get; set; }

        public string ReplaceWith { get; set; }

        public bool MatchCase { get; set; }

        public bool MatchWholeWord { get; set; }

        public bool FindingInFiles { get; set; }

        /// <summary>
        /// The hits a search over files collected: each a url with the hit in its Tag.
        /// </summary>
        public System.Collections.Generic.List<TELTATRO.CoreKit.IUrl> Results { get; } = new System.Collections.Generic.List<TELTATRO.CoreKit.IUrl>();

        /// <summary>
        /// The hits of Phrase in text.
        /// </summary>
        public MatchCollection Matches(string text)
        {
            string pattern = Regex.Escape(Phrase ?? string.Empty);
            if (MatchWholeWord)
            {
                pattern = @"\b" + pattern + @"\b";
            }
            return Regex.Matches(text ?? string.Empty, pattern, MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }
    }
}
