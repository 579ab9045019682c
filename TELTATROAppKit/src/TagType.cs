namespace TELTATRO.AppKit
{
    /// <summary>
    /// The role of an inline tag token. Parsed TMX/XLIFF markup gives Open, Close and
    /// Placeholder; the others name roles of extraction wrappers and info tags.
    /// </summary>
    public enum TagType
    {
        Open,
        Close,
        Placeholder,
        Atomic,
        PairedInfo,
        UnpairedInfo,
        ExtractableElementWrapper,
        ExtractableElementWrapperClose
    }
}
