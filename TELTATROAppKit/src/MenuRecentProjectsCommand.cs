/*
 * A MenuCommand in MenuCommandGroup that supplies only its title, with P as its access key, and
 * its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Recently opened projects.
    /// </summary>
    [MenuCommandGroup]
    public class MenuRecentProjectsCommand : MenuCommand
    {
        public override string MenuTitle
        {
            get { return "Recent &Projects"; }
        }

        public override string ToolTipText
        {
            get { return "Recently opened projects"; }
        }
    }
}
