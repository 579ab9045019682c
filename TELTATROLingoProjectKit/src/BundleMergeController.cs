/*
 * Each XLIFF entry of the zip is mapped back to a target file by dropping its last extension and
 * resolving the rest under the project's base folder. Every entry the project can translate is
 * extracted into a private temporary folder, read as XLIFF and passed to Merge. Merge copies
 * matching translated units into the project's own XLIFF of that target. The temporary folder is
 * removed at the end, even when the run is aborted or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Merges a bundle that translators return (a zip as BundleCreatorController writes it) into
    /// its project: each XLIFF of the bundle that belongs to a file of the project gives its
    /// translated units to the project's XLIFF, where the unit's source is still the same; the
    /// target file is then written again.
    /// </summary>
    public class BundleMergeController : Controller
    {
        readonly LingoProject mProject;
        readonly IUrl mBundle;

        public BundleMergeController(LingoProject project, IUrl bundle)
        {
            mProject = project;
            mBundle = bundle;
        }

        /// <summary>The target files that took translations from the bundle.</summary>
        public UrlList MergedFiles { get; private set; }

        public void Process()
        {
            MergedFiles = new UrlList();
            // A new GUID-named folder keeps repeated or concurrent merges from sharing extracted
            // files.
            string folder = Path.Combine(Path.GetTempPath(), "LingoBundle-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(mBundle.ToFileSystemPath()))
                {
                    // Entries are picked only by the extension of their file name.
                    List<ZipArchiveEntry> entries = zip.Entries.Where(e => new Url(e.Name).HasExtensionIn(XliffFile.ExtensionList)).ToList();
                    for (int i = 0; i < entries.Count; i++)
                    {
                        ThrowOnAborted();
                        SetProgress(i, entries.Count);
                        // The last extension is dropped and zip separators become the platform's.
                        // For example, the entry "docs/a.html.xlf" maps to docs\a.html under the
                        // project's base folder on Windows.
                        string path = entries[i].FullName.Substring(0, entries[i].FullName.LastIndexOf('.')).Replace('/', Path.DirectorySeparatorChar);
                        IUrl target = new Url(Path.Combine(mProject.BaseUrl.ToFileSystemPath(), path));
                        // An entry that names a file the project doesn't translate is skipped
                        // without an error.
                        if (!mProject.CanTranslate(target))
                            continue;
                        ExecContext.SetStatus("Merging " + mProject.GetDisplayName(target));
                        string copy = Path.Combine(folder, path);
                        Directory.CreateDirectory(Path.GetDirectoryName(copy));
                        // The copy is written as the stripped path plus the entry's own extension,
                        // overwriting any earlier copy. GetXliff is then given the stripped path,
                        // just as Merge gives it the project's target.
                        entries[i].ExtractToFile(copy + Path.GetExtension(entries[i].Name), true);
                        if (Merge(XliffFile.GetXliff(new Url(copy), mProject.SourceLanguage, mProject.Language), target))
                            MergedFiles.Add(target);
                    }
                }
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            // The logged count is of targets that changed, not of entries read.
            ExecContext.LogStandard("Merged {0} files from {1}", MergedFiles.Count, mBundle.ToUIString());
        }

        bool Merge(XliffFile bundled, IUrl target)
        {
            XliffFile xliff = XliffFile.GetXliff(target, mProject.SourceLanguage, mProject.Language);
            if (xliff == null)
                return false;
            // Only units whose state is past InitialTranslation count as translated. ToDictionary
            // throws when two such units share an Id, and that aborts the whole merge.
            Dictionary<string, TranslationUnit> translated = bundled.TranslationUnits
                .Where(u => u.Target.State != TargetState.InitialTranslation).ToDictionary(u => u.Id);
            int merged = 0;
            foreach (TranslationUnit unit in xliff.TranslationUnits)
            {
                TranslationUnit translation;
                // A unit is taken only when the bundle has it and its source segments match the
                // project's in number, order and XLIFF text. A source that was edited after the
                // bundle was made therefore keeps its own target.
                if (!translated.TryGetValue(unit.Id, out translation) || Sources(translation).SequenceEqual(Sources(unit)) == false)
                    continue;
                List<Segment> segments = unit.Target.AtSegmentElements().ToList();
                List<Segment> translations = translation.Target.AtSegmentElements().ToList();
                // Target segments are copied in pairs by position, so a unit whose segment counts
                // differ is skipped rather than partly filled.
                if (segments.Count != translations.Count)
                    continue;
                for (int i = 0; i < segments.Count; i++)
                    segments[i].TokenizedString = translations[i].TokenizedString;
                // The bundled state travels with the copied text.
                unit.Target.State = translation.Target.State;
                merged++;
            }
            // An XLIFF in which no unit was merged is not saved, and its target is not added to
            // MergedFiles.
            if (merged == 0)
                return false;
            xliff.Save();
            xliff.Restore();
            return true;
        }

        static IEnumerable<string> Sources(TranslationUnit unit)
        {
            return unit.Source.AtSegmentElements().Select(s => s.TokenizedString.XliffString);
        }
    }
}
