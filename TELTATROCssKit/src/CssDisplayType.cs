namespace TELTATRO.CssKit
{
    /// <summary>
    /// A CSS display value.
    /// </summary>
    public enum CssDisplayType
    {
        None
    }
}
