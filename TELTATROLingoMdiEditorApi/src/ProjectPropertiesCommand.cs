/*
 * Declares the "Project Properties" view command. Constant getters give the title, wait-cursor
 * flag, tooltip, display style and key tip, and both images are loaded by resource name on each
 * read.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ProjectPropertiesCommand

    [ViewCommandGroup]
    public class ProjectPropertiesCommand : Command
    {
        public override Image Image
        {
            get
            {
                return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ProjectPropertiesCommand.Image");
            }
        }

        public override String MenuTitle
        {
            get
            {
                return "Project Properties";
            }
        }

        public override Boolean AutoWaitCursor
        {
            get
            {
                // True opts this command into the automatic wait cursor, as the view commands that
                // open the file list and the panes also do.
                return true;
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Open the Project Properties";
            }
        }

        public override ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        public override BitmapSource LargeImage
        {
			get
			{
				// The large image comes from a .png path without a type argument; the small image
				// above is keyed to the AppKit Editor type.
				return base.LoadImage("LingoMdiEditor/ProjectPropertiesCommand.LargeImage.png");
			}
        }

        public override String KeyTip
        {
            get
            {
                // Single-letter key tip; no keyboard shortcut is defined for this command.
                return "P";
            }
        }
    }
}
