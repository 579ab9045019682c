namespace TELTATRO.AppKit
{
    /// <summary>
    /// How a view scales what it shows.
    /// </summary>
    public enum ScaleMode
    {
        Normal
    }
}
