/*
 * A Command in ToolsCommandGroup that supplies only its title, with H as its access key, and its
 * tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show the hyphenation rules.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsHyphenatePaneCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Hyphenation"; }
        }

        public override string ToolTipText
        {
            get { return "Show the hyphenation rules"; }
        }
    }
}
