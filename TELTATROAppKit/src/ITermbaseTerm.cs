using System;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A term of a termbase in one language; terms compare by their text.
    /// </summary>
    public interface ITermbaseTerm : IComparable<ITermbaseTerm>
    {
        /// <summary>
        /// The language code, e.g. "en".
        /// </summary>
        string Language { get; }

        string Text { get; }

        /// <summary>
        /// A sentence using the term, or null.
        /// </summary>
        string Context { get; }

        TermbasePartOfSpeech? PartOfSpeech { get; }

        TermbaseTermType? Type { get; }
    }
}
