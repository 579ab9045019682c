using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The images the system shows for kinds of files, by extension (the application icon
    /// while no file of the kind is at hand).
    /// </summary>
    public class ExternalImageManager
    {
        readonly Dictionary<string, Image> mImages = new Dictionary<string, Image>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The program's manager (ApplicationResources').
        /// </summary>
        public static ExternalImageManager Shared
        {
            get { return ApplicationResources.Shared.ExternalImageManager; }
        }

        /// <summary>
        /// The image in the file at url; null when there is none.
        /// </summary>
        public Image GetImage(IUrl url)
        {
            string path = url.ToFileSystemPath();
            return File.Exists(path) ? Image.FromFile(path) : null;
        }

        /// <summary>
        /// The 16x16 image of url's kind of file.
        /// </summary>
        public Image GetSmallImageForExtension(IUrl url)
        {
            return GetImage(url, 16);
        }

        /// <summary>
        /// The 32x32 image of url's kind of file.
        /// </summary>
        public Image GetImageForExtension(IUrl url)
        {
            return GetImage(url, 32);
        }

        Image GetImage(IUrl url, int size)
        {
            string key = url.Extension + "/" + size;
            lock (mImages)
            {
                Image image;
                if (mImages.TryGetValue(key, out image))
                    return image;
                string path = null;
                try
                {
                    path = url.ToFileSystemPath();
                }
                catch (InvalidOperationException)
                {
                }
                bool found = path != null && File.Exists(path);
                using (Icon icon = found ? Icon.ExtractAssociatedIcon(path) : (Icon)SystemIcons.Application.Clone())
                {
                    image = new Bitmap(icon.ToBitmap(), size, size);
                }
                if (found)
                    mImages[key] = image;
                return image;
            }
        }
    }
}
