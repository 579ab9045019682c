using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoControlsKit
{
    /// <summary>
    /// A progress dialog whose Do runs on a worker thread, its status from ExecContext; titled
    /// ReportTitle, it logs LogDescription when Do completes. Made with the New Project wizard's
    /// choices, Do generates the project: the source files (or the files of a Flare project) are
    /// copied into its source folder and each topic (XHTML, HTML or XML) gets its target and
    /// XLIFF, filled from TranslationMemory when one is given. NewProjectUrl is the new project file.
    /// </summary>
    public class GenerateDialog : ThreadProgressDialog
    {
        /// <summary>Files that get an XLIFF; the rest are copied to the target folder as they are.</summary>
        const string TopicExtensions = LingoProject.TranslationCandidateExtensions + ";" + DitaLingoProject.TranslationCandidateExtensions;

        readonly ProjectJob mJob;
        readonly string mSourceLanguage;
        readonly string mTargetLanguage;
        readonly UrlList mSourceFiles;
        readonly string mFolder;
        readonly string mName;

        public GenerateDialog()
        {
            mJob = new ProjectJob(job =>
            {
                Do();
                ExecContext.LogStandard(LogDescription);
            });
            Controller = mJob;
        }

        /// <summary>
        /// The generator of a project called name in folder/name from sourceFiles. The wizard's
        /// officeMLFile belongs to Word sources, which this generator does not take.
        /// </summary>
        public GenerateDialog(string sourceLanguage, string targetLanguage, UrlList sourceFiles, string folder, string name, string officeMLFile)
            : this()
        {
            mSourceLanguage = sourceLanguage;
            mTargetLanguage = targetLanguage;
            mSourceFiles = sourceFiles;
            mFolder = folder;
            mName = name;
        }

        public LingoProject Project { get; set; }

        public ITranslationMemoryController TranslationMemory { get; set; }

        /// <summary>
        /// Flare sources: put the values of their variables in the text (see FlareTargetFile). Not
        /// applied yet: topics keep their variables as tags.
        /// </summary>
        public bool ReplaceVariables { get; set; }

        /// <summary>
        /// Flare sources: the target whose variable values ReplaceVariables uses.
        /// </summary>
        public IUrl FlareTargetFile { get; set; }

        /// <summary>
        /// The project file Do generated.
        /// </summary>
        public IUrl NewProjectUrl { get; private set; }

        protected virtual string ReportTitle
        {
            get { return "New Project"; }
        }

        protected virtual string LogDescription
        {
            get { return string.Format("Created project {0}", NewProjectUrl == null ? mName : NewProjectUrl.ToUIString()); }
        }

        /// <summary>
        /// Runs the job over owner. A generator first checks that the programs its sources need
        /// are installed (LackingOffice, LackingFrame report what is missing) and is cancelled
        /// when one is not.
        /// </summary>
        public new DialogResult Run(IWin32Window owner)
        {
            if (mSourceFiles != null && mSourceFiles.Any(f => this.LackingOffice(f) || this.LackingFrame(f)))
                return DialogResult.Cancel;
            return base.Run(owner);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            Text = ReportTitle;
            base.OnDialogInit(e);
        }

        /// <summary>
        /// Generates the project (see the class); on failure the half-made project folder is removed.
        /// </summary>
        public virtual void Do()
        {
            IUrl folder = new Url(mFolder).AddFolder(mName);
            Project = LingoProject.CreateNew(folder.AddFolder(mName + "." + LingoProject.Extension), mSourceLanguage, mTargetLanguage, mSourceFiles);
            try
            {
                List<KeyValuePair<IUrl, string>> files = CollectSourceFiles().ToList();
                for (int i = 0; i < files.Count; i++)
                {
                    mJob.Step(i, files.Count, "Adding " + files[i].Value);
                    AddSourceFile(files[i].Key, new Url(Path.Combine(Project.SourceFolder.ToFileSystemPath(), files[i].Value)));
                }
                Project.Save();
            }
            catch
            {
                if (Directory.Exists(folder.ToFileSystemPath()))
                    Directory.Delete(folder.ToFileSystemPath(), true);
                throw;
            }
            NewProjectUrl = Project.SourceUrl;
            ExecContext.SetStatus("Done.");
        }

        /// <summary>
        /// Each file to copy with its path in the source folder: a Flare project gives the files
        /// of its folder tree, any other source itself.
        /// </summary>
        IEnumerable<KeyValuePair<IUrl, string>> CollectSourceFiles()
        {
            foreach (Url source in mSourceFiles)
            {
                if (!source.HasExtensionIn(CatapultProject.FlareExtensionList))
                {
                    yield return new KeyValuePair<IUrl, string>(source, source.Name);
                    continue;
                }
                string root = source.ToFolder().ToFileSystemPath();
                foreach (Url file in FileSystem.CollectFiles(source.ToFolder(), FileTreeOperation.AllChildrenOnly))
                    yield return new KeyValuePair<IUrl, string>(file, file.ToFileSystemPath().Substring(root.Length).TrimStart('/', '\\'));
            }
        }

        void AddSourceFile(IUrl original, IUrl source)
        {
            FileSystem.Shared.CopyFile(original, source);
            IUrl target = Project.GetTargetUrl(source);
            if (!source.HasExtensionIn(TopicExtensions))
            {
                FileSystem.Shared.CopyFile(source, target);
                return;
            }
            XliffFile xliff = XliffFile.Create(source, target, mSourceLanguage, mTargetLanguage);
            if (TranslationMemory != null)
                Project.ApplyTranslationMemory(xliff, TranslationMemory);
            Project.AddFile(source);
        }
    }
}
