/*
 * Declares the "Compute Statistics" tools command: two images, a title, a tooltip, a display style
 * and a key tip. Each getter returns a constant or loads an image by resource name whenever it is
 * read.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ToolsComputeStatisticsCommand

    [ToolsCommandGroup]
    public class ToolsComputeStatisticsCommand : Command
	{
        public override Image Image
        {
            get
            {
                return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ToolsComputeStatisticsCommand.Image");
            }
        }

        public override String MenuTitle
		{
			get
			{
				return "Compute Statistics";
			}
		}

        public override String ToolTipText
        {
            get
            {
                return "Scan files and report statistics";
            }
        }

        public override ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                // ImageAndText shows both the image and the menu title on a tool strip item.
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        public override BitmapSource LargeImage
        {
			get
			{
				// The large image is read from a .png resource path, separate from the small Image
				// above.
				return base.LoadImage("LingoMdiEditor/ToolsComputeStatisticsCommand.LargeImage.png");
			}
		}

        public override String KeyTip
		{
			get
			{
				return "C";
			}
		}
	}
}
