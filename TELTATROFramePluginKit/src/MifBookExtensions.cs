using System.IO;
using TELTATRO.CoreKit;

namespace TELTATRO.FramePluginKit
{
    public static class MifBookExtensions
    {
        /// <summary>
        /// True for a FrameMaker book saved as MIF: a .mif file whose first statement is &lt;Book.
        /// </summary>
        public static bool IsMifBook(this IUrl url)
        {
            if (!url.HasExtensionIn("mif") || !url.DoesFileExist())
                return false;
            using (StreamReader reader = new StreamReader(url.ToFileSystemPath()))
            {
                string line;
                while ((line = reader.ReadLine()) != null && line.Trim().Length == 0)
                {
                }
                return line != null && line.TrimStart().StartsWith("<Book");
            }
        }
    }
}
