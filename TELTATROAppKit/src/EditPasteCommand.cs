namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to paste.
    /// </summary>
    [EditCommandGroup]
    public class EditPasteCommand : Command
    {
        public override string MenuTitle { get { return "&Paste"; } }
        public override string ToolTipText { get { return "Paste"; } }
    }
}
