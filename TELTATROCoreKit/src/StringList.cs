using System;
using System.Collections.Generic;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A list of strings.
    /// </summary>
    public class StringList : List<string>
    {
        readonly char mDelimiter = ';';

        public StringList()
        {
        }

        /// <summary>
        /// A list that ToString joins with delimiter.
        /// </summary>
        /// <summary>
        /// The items of text, split at delimiter.
        /// </summary>
        public StringList(string text, char delimiter)
            : this(text.Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries))
        {
        }

        /// <summary>
        /// A list holding text as its one item.
        /// </summary>
        public StringList(string text)
            : this(new[] { text })
        {
        }

        public StringList(char delimiter)
        {
            mDelimiter = delimiter;
        }

        public StringList(IEnumerable<string> items)
            : base(items)
        {
        }

        /// <summary>
        /// Adds the value unless the list holds it already.
        /// </summary>
        public void AddUnique(string value)
        {
            if (!Contains(value))
                Add(value);
        }

        /// <summary>
        /// The items joined by the list's delimiter (';' unless given).
        /// </summary>
        public override string ToString()
        {
            return string.Join(mDelimiter.ToString(), this);
        }

        /// <summary>
        /// Removes every item equal to value.
        /// </summary>
        public int RemoveAll(string value)
        {
            return RemoveAll(item => item == value);
        }
    }
}
