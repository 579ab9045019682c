/*
 * A MenuCommand in MenuCommandGroup that supplies only its title, with F as its access key, and
 * its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Recently opened files.
    /// </summary>
    [MenuCommandGroup]
    public class MenuRecentFilesCommand : MenuCommand
    {
        public override string MenuTitle
        {
            get { return "Recent &Files"; }
        }

        public override string ToolTipText
        {
            get { return "Recently opened files"; }
        }
    }
}
