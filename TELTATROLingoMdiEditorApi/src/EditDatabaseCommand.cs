/*
 * Declares the translation-memory database command's tooltip, menu title, display style, small and
 * large images and key tip. Each getter returns a constant or loads an image by resource name on
 * every read.
 */
using System;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** EditDatabaseCommand

	[EditCommandGroup]
	public class EditDatabaseCommand : Command
	{
        public override String ToolTipText
        {
            get
            {
                return "Edit Lingo translation memory database";
            }
        }

        public override String MenuTitle
        {
            get
            {
                // The trailing ellipsis is part of the displayed title string.
                return "Edit Translation Memory...";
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
				return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/EditDatabaseCommand.Image");
            }
        }

		public override BitmapSource LargeImage
		{
			get
			{
				return base.LoadImage("LingoMdiEditor/EditDatabaseCommand.LargeImage.png");
			}
		}

        public override String KeyTip
        {
            get
            {
                // The key tip has two letters, unlike most key tips in this namespace, which are
                // single letters.
                return "ED";
            }
        }
	}
}
