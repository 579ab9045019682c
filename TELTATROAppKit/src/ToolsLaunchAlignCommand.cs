namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command that starts the align tool.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsLaunchAlignCommand : Command
    {
        public override string MenuTitle { get { return "Launch Align"; } }
        public override string ToolTipText { get { return "Start the align tool to align translated files into the TM"; } }
    }
}
