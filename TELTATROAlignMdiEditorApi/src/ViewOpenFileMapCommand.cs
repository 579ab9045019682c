/*
 * Describes a view-group command that opens the file map. It gives the command a small and a large
 * image, menu and tool tip text, a keyboard shortcut and a ribbon key tip. The small image is
 * loaded by resource name with the Editor type as anchor, while the large one is loaded by a
 * file-style path alone, so the two are found in different ways. Both text and image are shown on
 * its button or menu item.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [ViewCommandGroup]
    public class ViewOpenFileMapCommand : Command
    {
        public override Image Image
        { 
            get 
            { 
                return base.LoadImage(typeof(Editor), "AlignMdiEditor/ViewOpenFileMapCommand.Image"); 
            } 
        }

        public override String MenuTitle
        {
            get
            {
                return "File Map";
            }
        }

        /// <summary>
        /// Returning true asks the base command to show a wait cursor automatically while the
        /// command runs.
        /// </summary>
        public override Boolean AutoWaitCursor
        {
            get
            {
                return true;
            }
        }

        public override Keys ShortcutKeys
        {
            get
            {
                // The key flags are combined with bitwise OR, which gives the Ctrl+Shift+R
                // shortcut.
                return Keys.R | Keys.Control | Keys.Shift;
            }
        }

        public override String ToolTipText
        {
            get
            {
                return "Open the File Map";
            }
        }

        // Display style determines whether text and/or an image is displayed on the button / menu item.
        override public ToolStripItemDisplayStyle DisplayStyle
        {
            get
            {
                return ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        // The large image is used for Office 2007-style three-level ribbon menu items.
        override public BitmapSource LargeImage { get { return base.LoadImage("AlignMdiEditor/ViewOpenFileMapCommand.LargeImage.png"); } }

        // Office 2007-style keytips
        override public String KeyTip { get { return "F"; } }
    }
}
