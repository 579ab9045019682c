namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to cut the selection.
    /// </summary>
    [EditCommandGroup]
    public class EditCutCommand : Command
    {
        public override string MenuTitle { get { return "Cu&t"; } }
        public override string ToolTipText { get { return "Cut the selection"; } }
    }
}
