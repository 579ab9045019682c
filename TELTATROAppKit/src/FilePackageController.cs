using System.IO;
using System.IO.Compression;
using System.Linq;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Packs a document with the folders beside it into a zip package, and unpacks one. A package
    /// holds the document and RootFolders, relative to the document's folder.
    /// </summary>
    public class FilePackageController : IFilePackageCreator, IFilePackageUnpacker
    {
        readonly StringList mRootFolders = new StringList();

        /// <summary>
        /// The document packed.
        /// </summary>
        public IUrl Source { get; private set; }

        public IUrl SourceUrl
        {
            set { Source = value; }
        }

        public string PackageFileType { get; set; }

        public string PackageExtension { get; set; }

        public StringList RootFolders
        {
            get { return mRootFolders; }
        }

        public string ExcludeFilesPattern { get; set; }

        public string ProjectPattern { get; set; }

        /// <summary>
        /// Writes the package: the document, then every file of RootFolders that
        /// ExcludeFilesPattern does not name.
        /// </summary>
        public void Pack(IUrl package)
        {
            string baseFolder = Path.GetDirectoryName(Source.ToFileSystemPath());
            string path = package.ToFileSystemPath();
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(Source.ToFileSystemPath(), Source.Name);
                foreach (string root in RootFolders)
                {
                    string folder = Path.Combine(baseFolder, root);
                    if (!Directory.Exists(folder))
                    {
                        continue;
                    }
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => string.IsNullOrEmpty(ExcludeFilesPattern) || !new Url(f).DoesFileNameMatchWildCardPatterns(ExcludeFilesPattern)))
                    {
                        zip.CreateEntryFromFile(file, file.Substring(baseFolder.Length + 1).Replace('\\', '/'));
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks package into folder; the document in its top folder that ProjectPattern names,
        /// or null when there is none.
        /// </summary>
        public IUrl Unpack(IUrl package, IUrl folder)
        {
            string target = folder.ToFileSystemPath();
            ZipFile.ExtractToDirectory(package.ToFileSystemPath(), target);
            string found = string.IsNullOrEmpty(ProjectPattern) ? null : Directory.GetFiles(target).FirstOrDefault(f => new Url(f).DoesFileNameMatchWildCardPatterns(ProjectPattern));
            return found == null ? null : new Url(found);
        }
    }
}
