namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open a backup of the active document.
    /// </summary>
    [MenuCommandGroup]
    public class MenuBackupsCommand : MenuCommand
    {
        public override string MenuTitle
        {
            get { return "&Backups"; }
        }

        public override string ToolTipText
        {
            get { return "Open a backup of the active document"; }
        }
    }
}
