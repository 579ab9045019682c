namespace TELTATRO.AppKit
{
    /// <summary>
    /// How a pane sits in its dock: among tabs, or as a palette of its own.
    /// </summary>
    public enum PaneStyle
    {
        Tabbed,
        Palette,
    }
}
