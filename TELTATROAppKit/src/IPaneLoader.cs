namespace TELTATRO.AppKit
{
    /// <summary>
    /// Makes the view of a pane by the pane's name; null when the pane is not its own.
    /// </summary>
    public interface IPaneLoader
    {
        IPaneView NewPaneView(Pane pane);
    }
}
