/*
 * Opens an image file read-only in a scrolling panel that holds an auto-sized PictureBox.
 * CreateEditor decides whether a url gets this viewer, OpenDocument loads the pixels, SaveTo
 * always refuses, and Dispose frees the loaded bitmap.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.ImageViewerKit
{
    /// <summary>
    /// Shows an image file, scrolled when larger than the view.
    /// </summary>
    public class ImageViewer : Editor
    {
        public const string ExtensionList = "bmp;gif;jpg;jpeg;png;tif;tiff;ico";

        readonly PictureBox mPicture = new PictureBox();

        public ImageViewer()
        {
            ReadOnly = true;
            AutoScroll = true;
            mPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            Controls.Add(mPicture);
        }

        /// <summary>
        /// A viewer for url when it is an image file, else null.
        /// </summary>
        public static Editor CreateEditor(IUrl url)
        {
            // The viewer is chosen when the extension is in ExtensionList and the url is not to be
            // opened as text; photo.png gets a viewer, but photo.png opened as text gets null.
            return url.HasExtensionIn(ExtensionList) && url.OpenAs != "text" ? new ImageViewer() : null;
        }

        public override string TypeLabel
        {
            get { return "Image"; }
        }

        protected override void OpenDocument(IUrl url)
        {
            using (Stream stream = File.OpenRead(url.ToFileSystemPath()))
            {
                // An image loaded from a stream needs that stream for as long as it lives, so it
                // is copied into a new Bitmap that stays valid after the using block closes the
                // file.
                mPicture.Image = new Bitmap(Image.FromStream(stream));
            }
        }

        public override bool SaveTo(IUrl url)
        {
            // Nothing is ever written, matching ReadOnly set in the constructor.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // Only the image set by OpenDocument is freed here; the PictureBox, as a child
            // control, is disposed by the base Dispose.
            if (disposing && mPicture.Image != null)
            {
                mPicture.Image.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
