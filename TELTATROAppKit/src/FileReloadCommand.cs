namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to read the current document again.
    /// </summary>
    [FileCommandGroup]
    public class FileReloadCommand : Command
    {
        public override string MenuTitle { get { return "&Reload"; } }
        public override string ToolTipText { get { return "Read the document again, dropping unsaved changes"; } }
    }
}
