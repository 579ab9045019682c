using TELTATRO.AppKit;
using TELTATRO.CodeEditorKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// Translates a plain text file of a project (no segments, no XLIFF) by editing its target as
    /// text; saving marks an untranslated file as in progress.
    /// </summary>
    public class LingoTextEditor : CodeEditor
    {
        public const string ExtensionList = "txt;css;js;ini;properties;csv";

        readonly LingoProject mProject;

        public LingoTextEditor(LingoProject project)
        {
            mProject = project;
        }

        /// <summary>
        /// An editor for url when it is a text file of project, else null.
        /// </summary>
        public static Editor CreateEditor(IUrl url, LingoProject project)
        {
            if (project == null || url.OpenAs == "text" || !url.HasExtensionIn(ExtensionList) || !project.CanTranslate(url))
            {
                return null;
            }
            return new LingoTextEditor(project);
        }

        protected override void OnSaved()
        {
            if (FileTranslationStatus.Untranslated.Equals(mProject.GetTranslationStatus(CurrentUrl)))
            {
                mProject.SetTranslationStatus(CurrentUrl, FileTranslationStatus.InProgress);
            }
            base.OnSaved();
        }
    }
}
