namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The status of a segment's translation in the segment editors.
    /// </summary>
    public enum SegmentStatus
    {
        Untranslated,
        Translated,
        Fuzzy,
        Approved,
        Correct,
        Accepted,
        TranslationOk,
        InsufficientMatch,
        MachineTranslated,
        Incomplete,
        NeedsFuzzyTranslation
    }
}
