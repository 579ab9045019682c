/*
 * Declares the "Manage Termbases" tools command. Constant getters return its title, operation
 * name, tooltip, display style and key tip. Small and large images are loaded by resource name
 * each time they are read.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsManageTermbasesCommand

    [ToolsCommandGroup]
    public class ToolsManageTermbasesCommand : Command
    {
        public override String MenuTitle
        {
            get
            {
                // The title keeps an ellipsis that the operation name below omits.
                return "Manage Termbases...";
            }
        }

        public override string OperationName
        {
            get
            {
                return "Manage Termbases";
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Add, remove, and change which termbases to reference";
            }
        }

        public override ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                // ImageAndText shows both the image and the title text on the tool strip item.
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        public override Image Image
        {
            get
            {
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsManageTermbasesCommand.Image");
            }
        }

		public override BitmapSource LargeImage
		{
			get
			{
				// The large image is a .png path loaded without a type argument.
				return base.LoadImage("LingoMdiEditor/ToolsManageTermbasesCommand.LargeImage.png");
			}
		}

        public override String KeyTip
        {
            get
            {
                return "M";
            }
        }
    }
}
