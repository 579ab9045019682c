/*
 * Declares the "Export" file command's title, tooltip, display style, small and large images and
 * key tip. Each getter returns a constant or loads an image by resource name on every read, and no
 * state is kept.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** FileExportProjectCommand

    [FileCommandGroup]
    public class FileExportProjectCommand : Command
    {
        public override String MenuTitle
        {
            get
            {
                return "Export";
            }
        }

        public override string ToolTipText
        {
			// Only this getter in the class is marked DebuggerStepThrough, so the debugger steps
			// over the tooltip but not over the others.
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Export translated files back to the original application";
            }
        }

        public override ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        public override Image Image
        {
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/FileExportProjectCommand.Image");
			}
        }

        public override BitmapSource LargeImage
        {
			get
			{
				return base.LoadImage("LingoMdiEditor/FileExportProjectCommand.LargeImage.png");
			}
        }

        public override String KeyTip
        {
            get
            {
                // ViewOpenTermbasePaneCommand also returns "E", from a different command group.
                return "E";
            }
        }
	}
}
