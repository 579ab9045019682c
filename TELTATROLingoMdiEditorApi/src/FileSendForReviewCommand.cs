/*
 * Declares the "Save for Review..." file command's image, title, tooltip, display style, large
 * image and key tip. The values are constants or images loaded by resource name each time they are
 * read.
 */
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Drawing;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** FileSendForReviewCommand

    [FileCommandGroup]
    public class FileSendForReviewCommand : Command
    {
        public override Image Image
        {
            get
            {
                return base.LoadImage(typeof(TELTATRO.AppKit.Editor), "LingoMdiEditor/FileSendForReviewCommand.Image");
            }
        }

        public override string MenuTitle
        {
            get
            {
                return "Save for Review...";
            }
        }

        public override string ToolTipText
        {
            get
            {
                // The tooltip names Word and PDF as the output formats.
                return "Save files in this project to Word or PDF";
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
                // The large image is loaded from a .png path with no type argument, unlike the
                // small image above.
                return base.LoadImage("LingoMdiEditor/FileSendForReviewCommand.LargeImage.png");
            }
        }

        public override string KeyTip
        {
            get
            {
                // ViewOpenFileListCommand returns the same key tip "F", under the view command
                // group.
                return "F";
            }
        }
    }
}
