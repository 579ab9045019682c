/*
 * Describes an edit-group command for removing a cell, with menu text, tool tip and toolbar image.
 * The tool tip limits it to empty cells.
 */
using System.Windows.Forms;
using System.Windows.Media;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [EditCommandGroup]
    public class EditRemoveCellCommand : Command
    {
        public override string MenuTitle
        {
            get
            {
                return "Remove";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Remove an empty cell";
            }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                // The image is loaded by resource name, with the Editor type passed as the lookup
                // anchor, so renaming that resource means changing this string.
                return base.LoadImage(typeof(Editor), "AlignMdiEditor/EditRemoveCellCommand.Image");
            }
        }
    }
}
