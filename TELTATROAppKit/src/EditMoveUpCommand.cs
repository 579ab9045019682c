namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to move up.
    /// </summary>
    [EditCommandGroup]
    public class EditMoveUpCommand : Command
    {
        public override string MenuTitle { get { return "Move &Up"; } }
        public override string ToolTipText { get { return "Move up"; } }
    }
}
