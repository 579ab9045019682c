/*
 * A Command in ToolsCommandGroup whose title, with M as its access key, ends in an ellipsis; it
 * supplies only that title and its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Remove projects from the recent list.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsManageRecentProjectsCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Manage Recent Projects..."; }
        }

        public override string ToolTipText
        {
            get { return "Remove projects from the recent list"; }
        }
    }
}
