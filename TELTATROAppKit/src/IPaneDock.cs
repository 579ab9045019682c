namespace TELTATRO.AppKit
{
    /// <summary>
    /// Where an editor's panes are docked.
    /// </summary>
    public interface IPaneDock
    {
        /// <summary>
        /// The installed pane named name, or null.
        /// </summary>
        Pane FindPane(string name);

        /// <summary>
        /// Docks pane and returns it.
        /// </summary>
        Pane InstallPane(Pane pane);
    }
}
