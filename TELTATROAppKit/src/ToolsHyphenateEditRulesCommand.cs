/*
 * A Command in ToolsCommandGroup that gives its title, with R as its access key and a trailing
 * ellipsis, and its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Edit the hyphenation rules.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsHyphenateEditRulesCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Edit Hyphenation &Rules..."; }
        }

        public override string ToolTipText
        {
            get { return "Edit the hyphenation rules"; }
        }
    }
}
