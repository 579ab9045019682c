/*
 * Declares the "Split" edit command's menu title, tooltip and small image. It has no LargeImage,
 * DisplayStyle or KeyTip override.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** EditSplitSegmentCommand

    [EditCommandGroup]
    public class EditSplitSegmentCommand : Command
    {
        public override String MenuTitle
        {
            get
            {
                return "Split";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Split the current segment at cursor position";
            }
        }

        public override Image Image
        {
			get
			{
				// The image resource name follows the LingoMdiEditor/ prefix pattern, keyed to the
				// AppKit Editor type.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/EditSplitSegmentCommand.Image");
			}
        }
    }
}
