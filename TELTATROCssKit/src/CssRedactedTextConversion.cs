namespace TELTATRO.CssKit
{
    /// <summary>
    /// How redacted text is shown.
    /// </summary>
    public enum CssRedactedTextConversion
    {
        Block
    }
}
