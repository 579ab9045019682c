namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to show and edit the properties of the selected item.
    /// </summary>
    [EditCommandGroup]
    public class EditPropertiesCommand : Command
    {
        public override string MenuTitle { get { return "&Properties..."; } }
        public override string ToolTipText { get { return "Edit the selected entry"; } }
    }
}
