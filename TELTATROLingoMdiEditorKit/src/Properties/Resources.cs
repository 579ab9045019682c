/*
 * Loads the Getting Started button images from the assembly's embedded resources by name.
 */
using System.Drawing;
using System.IO;

namespace TELTATRO.LingoMdiEditorKit.Properties
{
    /// <summary>
    /// The images of the Getting Started page's buttons, embedded as LingoMdiEditorKit/&lt;name&gt;.png.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Every property read opens the resource and builds a new Bitmap, so callers get a fresh
        /// image each time and nothing is cached. Copying into a new Bitmap lets the stream be
        /// closed, because an image made by Image.FromStream needs its stream to stay open.
        /// </summary>
        static Bitmap Load(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("LingoMdiEditorKit/" + name + ".png"))
            {
                return new Bitmap(Image.FromStream(stream));
            }
        }

        internal static Bitmap newIcon
        {
            get { return Load("newIcon"); }
        }

        internal static Bitmap openIcon
        {
            get { return Load("openIcon"); }
        }

        internal static Bitmap alignIcon
        {
            get { return Load("alignIcon"); }
        }

        internal static Bitmap tutorialsIcon
        {
            get { return Load("tutorialsIcon"); }
        }
    }
}
