namespace TELTATRO.AppKit
{
    /// <summary>
    /// The TBX-Basic term types; each value is the Id of its TermType row in a termbase.
    /// </summary>
    public enum TermbaseTermType
    {
        FullForm = 1,
        Acronym = 2,
        Abbreviation = 3,
        ShortForm = 4,
        Variant = 5,
        Phrase = 6
    }
}
