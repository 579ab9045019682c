using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// File operations on locations (IUrl); "resources:" and "app:" locations are read from the
    /// files they name.
    /// </summary>
    public class FileSystem
    {
        static readonly FileSystem smSharedFileSystem = new FileSystem();

        public static FileSystem Shared { get { return smSharedFileSystem; } }

        /// <summary>
        /// Adds to into the files in folder (sorted by path, ignoring case) whose names match one of the
        /// ';'-separated wildcard patterns ("*.litdb;*.xml"); null patterns match every file.
        /// A missing folder adds nothing.
        /// </summary>
        public void CollectFiles(IUrl folder, UrlList into, string patterns, FileTreeOperation operation)
        {
            string path = folder.ToFileSystemPath();
            if (!Directory.Exists(path))
                return;
            SearchOption depth = operation == FileTreeOperation.AllChildrenOnly ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            Regex match = WildcardRegex(patterns);
            foreach (string file in Directory.GetFiles(path, "*", depth).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                if (match.IsMatch(Path.GetFileName(file)))
                    into.Add(new Url(file));
        }

        public UrlList CollectFiles(IUrl folder, string patterns, FileTreeOperation operation)
        {
            UrlList files = new UrlList();
            CollectFiles(folder, files, patterns, operation);
            return files;
        }

        /// <summary>Every file of the folder tree part.</summary>
        public static UrlList CollectFiles(IUrl folder, FileTreeOperation operation)
        {
            return Shared.CollectFiles(folder, null, operation);
        }

        internal static Regex WildcardRegex(string patterns)
        {
            if (string.IsNullOrEmpty(patterns))
                patterns = "*";
            string[] alternatives = patterns.Split(';').Select(p => p.Trim()).Where(p => p.Length > 0)
                .Select(p => Regex.Escape(p).Replace(@"\*", ".*").Replace(@"\?", ".")).ToArray();
            return new Regex("^(?:" + string.Join("|", alternatives) + ")$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// url itself when nothing exists there, else url with " 2", " 3", ... added to its name
        /// (before the extension) until nothing exists there.
        /// </summary>
        public IUrl GenerateUniqueUrl(IUrl url)
        {
            IUrl candidate = url;
            for (int i = 2; File.Exists(candidate.ToFileSystemPath()) || Directory.Exists(candidate.ToFileSystemPath()); i++)
            {
                string name = url.NameWithoutExtension + " " + i + (url.Extension.Length == 0 ? "" : "." + url.Extension);
                candidate = url.ToFolder().AddFolder(name);
            }
            return candidate;
        }

        public bool IsReadOnly(IUrl url)
        {
            string path = url.ToFileSystemPath();
            return File.Exists(path) && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
        }

        public void SetReadOnly(IUrl url, bool readOnly)
        {
            string path = url.ToFileSystemPath();
            FileAttributes attributes = File.GetAttributes(path);
            File.SetAttributes(path, readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// The file beside file that holds its properties (the properties of a Capture image): file.props.
        /// </summary>
        public IUrl GetFilePropertyFile(IUrl file)
        {
            return file.AddExtension("props");
        }

        /// <summary>
        /// Copies a file, creating the destination folder; an existing destination is not
        /// overwritten (IOException).
        /// </summary>
        public void CopyFile(IUrl source, IUrl destination)
        {
            string target = destination.ToFileSystemPath();
            string folder = Path.GetDirectoryName(target);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            File.Copy(source.ToFileSystemPath(), target, false);
        }

        /// <summary>Deletes a file if it exists; force clears its read-only attribute first.</summary>
        public void DeleteFile(IUrl url, bool force)
        {
            string path = url.ToFileSystemPath();
            if (!File.Exists(path))
                return;
            if (force)
                File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
            File.Delete(path);
        }

        /// <summary>
        /// Moves a file to the Recycle Bin. A missing file is ignored.
        /// </summary>
        public void Recycle(IUrl url)
        {
            string path = url.ToFileSystemPath();
            if (File.Exists(path))
                Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
        }
    }
}
