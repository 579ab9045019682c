using System;
using System.Collections.Generic;

namespace TELTATRO.SpellCheckKit
{
    /// <summary>
    /// The words the spell check lets pass in a document. A document keeps them as one string, the
    /// words separated by spaces (ToString, Load).
    /// </summary>
    public class IgnoredWordsDictionary
    {
        static readonly char[] smSeparators = { ' ', '\t', '\r', '\n' };

        readonly SortedSet<string> mWords = new SortedSet<string>(StringComparer.Ordinal);

        public IgnoredWordsDictionary()
        {
        }

        public IgnoredWordsDictionary(string words)
        {
            Load(words);
        }

        /// <summary>
        /// Takes the words of this string (separated by white space) in place of those held.
        /// </summary>
        public void Load(string words)
        {
            mWords.Clear();
            foreach (string word in (words ?? string.Empty).Split(smSeparators, StringSplitOptions.RemoveEmptyEntries))
            {
                mWords.Add(word);
            }
        }

        public void Add(string word)
        {
            mWords.Add(word);
        }

        public bool Contains(string word)
        {
            return mWords.Contains(word);
        }

        /// <summary>
        /// The words, sorted, separated by spaces.
        /// </summary>
        public override string ToString()
        {
            return string.Join(" ", mWords);
        }
    }
}
