/*
 * A Command in ViewCommandGroup that supplies only its title, with P as its access key, and its
 * tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show the start page.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenStartPageCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Start &Page"; }
        }

        public override string ToolTipText
        {
            get { return "Show the start page"; }
        }
    }
}
