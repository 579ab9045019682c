/*
 * Describes an edit-group command for adding a cell, giving only its menu title and tool tip;
 * unlike the sibling cell commands, it overrides no image.
 */
using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [EditCommandGroup]
    public class EditAddCellCommand : Command
    {
        public override string MenuTitle
        {
            get
            {
                return "Add";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Insert an empty cell";
            }
        }
    }
}
