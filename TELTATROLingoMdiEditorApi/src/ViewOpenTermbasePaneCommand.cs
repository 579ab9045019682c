/*
 * Declares the "Termbase" view command: both images, the title, a wait-cursor flag, the tooltip
 * and a key tip. No keyboard shortcut is set, unlike the suggestions pane command.
 */
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ViewOpenTermbasePaneCommand

    [ViewCommandGroup]
    public class ViewOpenTermbasePaneCommand : Command
    {
        public override Image Image
        {
			get
			{
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ViewOpenTermbasePaneCommand.Image");
			}
        }

        public override BitmapSource LargeImage
        {
			get
			{
				// The large image is a .png path loaded without a type argument.
				return base.LoadImage("LingoMdiEditor/ViewOpenTermbasePaneCommand.LargeImage.png");
			}
        }

        public override string MenuTitle
        {
            get
            {
                return "Termbase";
            }
        }

        public override bool AutoWaitCursor
        {
            get
            {
                // True opts this command into the automatic wait cursor.
                return true;
            }
        }

        public override string ToolTipText
        {
            get
            {
                return "Open the Termbase Pane";
            }
        }

        public override string KeyTip
        {
            get
            {
                // FileExportProjectCommand also returns "E", in the file command group.
                return "E";
            }
        }
    }
}
