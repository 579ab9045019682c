namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to add a new item to the document.
    /// </summary>
    [EditCommandGroup]
    public class EditNewCommand : Command
    {
        public override string MenuTitle { get { return "&New..."; } }
        public override string ToolTipText { get { return "Add a new entry"; } }
    }
}
