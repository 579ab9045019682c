namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to find the next occurrence.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsFindNextCommand : Command
    {
        public override string MenuTitle { get { return "Find &Next"; } }
        public override string ToolTipText { get { return "Find the next occurrence"; } }
    }
}
