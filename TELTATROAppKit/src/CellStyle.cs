namespace TELTATRO.AppKit
{
    /// <summary>
    /// How a ControlCell is drawn: an entry of a list (image, then text).
    /// </summary>
    public enum CellStyle
    {
        Item,
    }
}
