namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to move down.
    /// </summary>
    [EditCommandGroup]
    public class EditMoveDownCommand : Command
    {
        public override string MenuTitle { get { return "Move &Down"; } }
        public override string ToolTipText { get { return "Move down"; } }
    }
}
