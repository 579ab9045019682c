/*
 * Describes an edit-group command that swaps exactly two selected cells, as its tool tip states.
 * It sets only the command's menu text, tool tip and toolbar image.
 */
using System.Windows.Forms;
using System.Windows.Media;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [EditCommandGroup]
    public class EditAlignSwapCellsCommand : Command
    {
        public override string MenuTitle
        {
            get
            {
                return "Swap Cells...";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Swaps the two selected cells.";
            }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                // The image is loaded by resource name, with the Editor type passed as the lookup
                // anchor, so renaming that resource means changing this string.
                return base.LoadImage(typeof(Editor), "AlignMdiEditor/EditAlignSwapCellsCommand.Image");
            }
        }
    }
}
