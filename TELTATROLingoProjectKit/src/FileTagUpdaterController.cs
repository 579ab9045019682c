using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Gives files of a provider the tags of a FileTagSettings, run by a ThreadProgressDialog.
    /// A file is completed when its XLIFF has no untranslated unit (files without XLIFF count as
    /// completed); recently completed when its XLIFF was also written after the last update of
    /// the same provider (kept per project, else per program).
    /// </summary>
    public class FileTagUpdaterController : Controller
    {
        const string LastUpdateKey = "FileTags/LastUpdate";

        readonly IFileTagProvider mProvider;
        readonly FileTagSettings mSettings;

        public FileTagUpdaterController(IFileTagProvider provider, FileTagSettings settings)
        {
            mProvider = provider;
            mSettings = settings;
        }

        public override object DoThreadedJob(object arg)
        {
            LingoProject project = mProvider as LingoProject;
            Registry registry = project == null ? Registry.Shared : project.GetProjectRegistry();
            long ticks;
            long.TryParse(registry.GetString(LastUpdateKey, null), out ticks);
            DateTime lastUpdate = new DateTime(ticks, DateTimeKind.Utc);
            DateTime now = DateTime.UtcNow;
            List<Url> files = mProvider.CollectFiles();
            for (int i = 0; i < files.Count; i++)
            {
                ThrowOnAborted();
                SetProgress(i, files.Count);
                if (!Chosen(files[i], project, lastUpdate))
                    continue;
                ExecContext.SetStatus("Tagging " + files[i].Name);
                foreach (KeyValuePair<string, string> tag in mSettings.Tags)
                    mProvider.SetFileTag(files[i], tag.Key, tag.Value);
            }
            registry.Set(LastUpdateKey, now.Ticks);
            return null;
        }

        bool Chosen(IUrl file, LingoProject project, DateTime lastUpdate)
        {
            if (mSettings.Files == FilesToTag.AllFiles)
                return true;
            XliffFile xliff = project == null ? null : XliffFile.GetXliff(file, project.SourceLanguage, project.Language);
            if (xliff != null && xliff.TranslationUnits.Any(u => u.Target.State == TargetState.InitialTranslation))
                return false;
            return mSettings.Files == FilesToTag.AllCompleted || File.GetLastWriteTimeUtc(file.ToFileSystemPath() + "." + XliffFile.Extension) > lastUpdate;
        }
    }
}
