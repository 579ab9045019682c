namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to copy the selection.
    /// </summary>
    [EditCommandGroup]
    public class EditCopyCommand : Command
    {
        public override string MenuTitle { get { return "&Copy"; } }
        public override string ToolTipText { get { return "Copy the selection"; } }
    }
}
