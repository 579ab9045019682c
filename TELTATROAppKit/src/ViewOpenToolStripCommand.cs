/*
 * A Command in ViewCommandGroup that supplies its title, which has no access key, and its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show or hide the toolbar.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenToolStripCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Toolbar"; }
        }

        public override string ToolTipText
        {
            get { return "Show or hide the toolbar"; }
        }
    }
}
