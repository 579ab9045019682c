/*
 * A Tools-group command that supplies only its menu title and tooltip, both about removing files
 * from the recent list, and overrides nothing else of Command.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Remove files from the recent list.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsManageRecentFilesCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Manage Recent Files..."; }
        }

        public override string ToolTipText
        {
            get { return "Remove files from the recent list"; }
        }
    }
}
