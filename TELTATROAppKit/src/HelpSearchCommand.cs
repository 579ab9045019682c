/*
 * A Command that supplies only its menu title, with S as its access key through the ampersand, and
 * its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Search the help system.
    /// </summary>
    public class HelpSearchCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Search"; }
        }

        public override string ToolTipText
        {
            get { return "Search the help system"; }
        }
    }
}
