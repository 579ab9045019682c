using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Bundles a project for third-party translation: Process writes a zip to the project's
    /// NewBundleUrl holding the project file and, for each gathered file, its source, its target
    /// and the target's XLIFF and skeleton, at their paths below the project's folder. The
    /// translation memory stays behind: the bundle carries no connection to it.
    /// </summary>
    public class BundleCreatorController : Controller
    {
        readonly LingoProject mProject;

        public BundleCreatorController(LingoProject project, ITranslationMemoryController translationMemory)
        {
            mProject = project;
            GatheredFiles = project.TargetProjectFiles;
        }

        /// <summary>The files to bundle (source or target); all the project's files at first.</summary>
        public IEnumerable<IUrl> GatheredFiles { get; set; }

        public void Process()
        {
            string bundle = mProject.NewBundleUrl.ToFileSystemPath();
            Directory.CreateDirectory(Path.GetDirectoryName(bundle));
            List<IUrl> files = GatheredFiles.ToList();
            using (ZipArchive zip = new ZipArchive(new FileStream(bundle, FileMode.Create), ZipArchiveMode.Create))
            {
                Add(zip, mProject.SourceUrl);
                for (int i = 0; i < files.Count; i++)
                {
                    ThrowOnAborted();
                    SetProgress(i, files.Count);
                    IUrl target = mProject.GetTargetUrl(files[i]);
                    ExecContext.SetStatus("Bundling " + mProject.GetDisplayName(target));
                    Add(zip, mProject.GetSourceUrl(target));
                    Add(zip, target);
                    XliffFile xliff = XliffFile.GetXliff(target, mProject.SourceLanguage, mProject.Language);
                    if (xliff == null)
                        continue;
                    Add(zip, target.AddExtension(XliffFile.Extension));
                    if (xliff.Skeleton != null)
                        Add(zip, xliff.Skeleton);
                }
            }
        }

        /// <summary>Adds an existing file under its path below the project's folder.</summary>
        void Add(ZipArchive zip, IUrl file)
        {
            string path = file.ToFileSystemPath();
            if (!File.Exists(path))
                return;
            string folder = mProject.BaseUrl.ToFileSystemPath().TrimEnd('/', '\\');
            string name = mProject.BaseUrl.IsPrefixOf(file) ? path.Substring(folder.Length + 1) : Path.GetFileName(path);
            using (Stream input = File.OpenRead(path))
            using (Stream output = zip.CreateEntry(name.Replace('\\', '/')).Open())
                input.CopyTo(output);
        }
    }
}
