namespace TELTATRO.AppKit
{
    /// <summary>
    /// The view a Pane hosts.
    /// </summary>
    public interface IPaneView
    {
        bool Focus();

        string Name { get; set; }

        bool Visible { get; set; }

        bool ContainsFocus { get; }
    }
}
