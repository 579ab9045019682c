namespace TELTATRO.AppKit
{
    /// <summary>
    /// The TBX-Basic parts of speech; each value is the Id of its PartOfSpeech row in a termbase.
    /// </summary>
    public enum TermbasePartOfSpeech
    {
        Noun = 1,
        Verb = 2,
        Adjective = 3,
        Adverb = 4,
        ProperNoun = 5,
        Other = 6
    }
}
