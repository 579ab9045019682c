/*
 * A Command in ToolsCommandGroup that supplies only its title, with O as its access key and an
 * ellipsis, and its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Change the program's options.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsOptionsCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Options..."; }
        }

        public override string ToolTipText
        {
            get { return "Change the program's options"; }
        }
    }
}
