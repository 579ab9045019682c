using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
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

        static Regex Wildcards(string patterns)
        {
            string[] alternatives = (patterns ?? string.Empty).Split(';').Select(p => p.Trim()).Where(p => p.Length > 0)
                .Select(p => Regex.Escape(p).Replace(@"\*", ".*").Replace(@"\?", ".")).ToArray();
            return new Regex(alternatives.Length == 0 ? "(?!)" : "^(?:" + string.Join("|", alternatives) + ")$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Writes the package: the document, then every file of RootFolders that
        /// ExcludeFilesPattern does not name.
        /// </summary>
        public void Pack(IUrl package)
        {
            string baseFolder = Path.GetDirectoryName(Source.ToFileSystemPath());
            Regex excluded = Wildcards(ExcludeFilesPattern);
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
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !excluded.IsMatch(Path.GetFileName(f))))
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
            Regex project = Wildcards(ProjectPattern);
            string found = Directory.GetFiles(target).FirstOrDefault(f => project.IsMatch(Path.GetFileName(f)));
            return found == null ? null : new Url(found);
        }
    }
}
