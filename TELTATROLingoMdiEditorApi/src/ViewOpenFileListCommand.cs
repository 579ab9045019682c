/*
 * Declares the "File List" view command. Getters return both images, the title, a wait-cursor
 * flag, a Ctrl+R shortcut, the tooltip and a key tip. Images are loaded by resource name on every
 * read, and the other values are constants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** ViewOpenFileListCommand

    [ViewCommandGroup]
    public class ViewOpenFileListCommand : Command
    {
        public override Image Image
        {
            get
            {
                return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/ViewOpenFileListCommand.Image");
            }
        }

        public override BitmapSource LargeImage
        {
			get
			{
				return base.LoadImage("LingoMdiEditor/ViewOpenFileListCommand.LargeImage.png");
			}
        }

        public override String MenuTitle
        {
            get
            {
                return "File List";
            }
        }

        public override Boolean AutoWaitCursor
        {
            get
            {
                // True opts this command into the automatic wait cursor.
                return true;
            }
        }

        public override Keys ShortcutKeys
        {
            get
            {
                // Keys.R is the key code and Keys.Control the modifier.
                return Keys.R | Keys.Control;
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Open the File List";
            }
        }

        public override String KeyTip
        {
            get
            {
                // FileSendForReviewCommand also returns "F", under the file command group.
                return "F";
            }
        }
    }
}
