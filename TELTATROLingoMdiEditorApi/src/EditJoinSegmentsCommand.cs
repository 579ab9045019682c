/*
 * Declares the "Join" edit command's menu title, tooltip and small image. DisplayStyle, LargeImage
 * and KeyTip are not overridden here.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** EditJoinSegmentsCommand

    [EditCommandGroup]
    public class EditJoinSegmentsCommand : Command
    {
        public override String MenuTitle
        {
            get
            {
                return "Join";
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Join the selected segments";
            }
        }

        public override Image Image
        {
			get
			{
				// The image name follows the "LingoMdiEditor/<class>.Image" pattern shared by most
				// commands in this namespace.
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/EditJoinSegmentsCommand.Image");
			}
        }
    }
}
