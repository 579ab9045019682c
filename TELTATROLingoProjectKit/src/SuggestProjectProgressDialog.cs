using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Applies the translation memory to the project: in every target file, the untranslated
    /// units' segments whose best suggestion reaches the memory's accept threshold are filled
    /// (LingoProject.ApplyTranslationMemory) and the topic is written again.
    /// </summary>
    public class SuggestProjectProgressDialog : ThreadProgressDialog
    {
        readonly LingoProject mProject;

        public SuggestProjectProgressDialog(LingoProject project)
        {
            mProject = project;
            Text = "Apply Translation Memory";
            Controller = new ProjectJob(Suggest);
        }

        public ITranslationMemoryController TranslationMemory { get; set; }

        void Suggest(ProjectJob job)
        {
            int filled = 0;
            List<Url> files = mProject.CollectFiles();
            for (int i = 0; i < files.Count; i++)
            {
                job.Step(i, files.Count, "Applying the translation memory to " + mProject.GetDisplayName(files[i]));
                XliffFile xliff = XliffFile.GetXliff(files[i], mProject.SourceLanguage, mProject.Language);
                if (xliff != null)
                    filled += mProject.ApplyTranslationMemory(xliff, TranslationMemory);
            }
            job.ExecContext.LogStandard("Filled {0} segments from the translation memory", filled);
        }
    }
}
