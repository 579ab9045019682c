using System.Collections.Generic;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A termbase: looks up the terms of a text and takes new term pairs.
    /// </summary>
    public interface ITermbase
    {
        /// <summary>
        /// True for the termbase that new terms go to.
        /// </summary>
        bool IsWritable { get; set; }

        /// <summary>
        /// True for the termbases that lookups search.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// The database behind the termbase.
        /// </summary>
        IDatabaseWrapper DatabaseWrapper { get; }

        /// <summary>
        /// The stored phrases of sourceLanguage found in text, each with an entry it belongs to.
        /// </summary>
        IEnumerable<KeyValuePair<string, ITermbaseEntry>> Lookup(string sourceLanguage, string targetLanguage, string text);

        /// <summary>
        /// Stores source and target as one concept.
        /// </summary>
        UploadStatus Add(ITermbaseTerm source, ITermbaseTerm target);
    }
}
