using System;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// How alike two segments are, in percent, by their plain text: 100 when the texts are equal,
    /// else 100 * (1 - d / n) rounded down, d being the number of characters to insert, delete or
    /// replace to turn one text into the other (Levenshtein distance) and n the longer length.
    /// A translation memory ranks its suggestions this way.
    /// </summary>
    public class FuzzyMatcher
    {
        public int MatchSegment(ITokenizedString segment, ITokenizedString other)
        {
            return Rank(segment.DisplayString, other.DisplayString);
        }

        internal static int Rank(string text, string other)
        {
            if (string.Equals(text, other, StringComparison.Ordinal))
                return 100;
            int longer = Math.Max(text.Length, other.Length);
            if (text.Length == 0 || other.Length == 0)
                return 0;
            return (int)(100L * (longer - Distance(text, other)) / longer);
        }

        /// <summary>
        /// The Levenshtein distance, row by row.
        /// </summary>
        static int Distance(string text, string other)
        {
            var previous = new int[other.Length + 1];
            var current = new int[other.Length + 1];
            for (int j = 0; j <= other.Length; j++)
                previous[j] = j;
            for (int i = 1; i <= text.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= other.Length; j++)
                {
                    int replace = previous[j - 1] + (text[i - 1] == other[j - 1] ? 0 : 1);
                    current[j] = Math.Min(replace, Math.Min(previous[j], current[j - 1]) + 1);
                }
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            return previous[other.Length];
        }
    }
}
