/*
 * Describes an edit-group command that swaps the selected cells with the ones above. It sets only
 * how the command is presented: menu text, tool tip and toolbar image.
 */
using System.Windows.Forms;
using System.Windows.Media;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [EditCommandGroup]
    public class EditAlignShiftUpCommand : Command
    {
        public override string MenuTitle
        {
            get
            {
                return "Shift Up...";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Swaps the selected cell(s) with the one(s) above.";
            }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                // The image is loaded by resource name, with the Editor type passed as the lookup
                // anchor, so renaming that resource means changing this string.
                return base.LoadImage(typeof(Editor), "AlignMdiEditor/EditAlignShiftUpCommand.Image");
            }
        }
    }
}
