namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show the backups of saved documents.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenBackupsFolderPaneCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Backups Folder"; }
        }

        public override string ToolTipText
        {
            get { return "Show the backups of saved documents"; }
        }
    }
}
