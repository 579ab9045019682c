namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to delete the selection.
    /// </summary>
    [EditCommandGroup]
    public class EditDeleteCommand : Command
    {
        public override string MenuTitle { get { return "&Delete"; } }
        public override string ToolTipText { get { return "Delete the selection"; } }
    }
}
