/*
 * Uploads aligned source and target segment files from an align project into a translation memory,
 * then removes the uploaded pairs from the project. Upload gives a batch uploader the lazy
 * sequence from HarvestSegments. After the upload it removes each pair recorded in AddedFilePairs
 * and saves the project. HarvestSegments pairs segments by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.AlignProjectKit
{
    public class AlignUploadSegmentsController : Controller
    {
        private AlignProject mProject;
        private ITranslationMemoryController mTranslationMemory;
        private string mSourceLanguage;
        private string mTargetLanguage;
        /// <summary>
        /// Source-to-target segment files of pairs fully harvested in the current upload; cleared
        /// at the start of each harvest.
        /// </summary>
        private Dictionary<AlignSegmentFile, AlignSegmentFile> mAddedFilePairs;

        protected AlignProject Project { get { return this.mProject; } }
        protected ITranslationMemoryController TranslationMemory { get { return this.mTranslationMemory; } }
        protected string SourceLanguage { get { return this.mSourceLanguage; } }
        protected string TargetLanguage { get { return this.mTargetLanguage; } }
        protected Dictionary<AlignSegmentFile, AlignSegmentFile> AddedFilePairs { get { return this.mAddedFilePairs; } set { this.mAddedFilePairs = value; } }
        
        public AlignUploadSegmentsController(AlignProject ap, ITranslationMemoryController tm, string source, string target)
        {
            this.mProject = ap;
            this.mTranslationMemory = tm;
            this.mSourceLanguage = source;
            this.mTargetLanguage = target;
            this.AddedFilePairs = new Dictionary<AlignSegmentFile, AlignSegmentFile>();
        }

        public Int32 Upload()
        {
            BatchUploadController uploadController =
                new BatchUploadController(
                    this.SourceLanguage,
                    this.TargetLanguage,
                    this.TranslationMemory,
                    OverwriteMode.Status
                );
            // HarvestSegments is an iterator, so nothing is read here; files load and
            // AddedFilePairs fills only while the uploader enumerates the sequence.
            uploadController.TranslationsToUpload = HarvestSegments();
            uploadController.Upload();
            // Must follow the upload because AddedFilePairs is filled during enumeration; a pair
            // whose segments were not all enumerated stays in the project.
            foreach (var p in AddedFilePairs)
            {
                Project.RemovePair(p.Key, p.Value);
            }
            Project.Save();
            return uploadController.NewCount;
        }

        private IEnumerable<ITranslationSuggestion> HarvestSegments()
        {
            AddedFilePairs.Clear();
            foreach (var pair in Project.FilePairs())
            {
                if (null == pair.Key || null == pair.Value)
                {
                    continue;
                }
                AlignSegmentFile sourceSegments = new AlignSegmentFile(pair.Key);
                AlignSegmentFile targetSegments = new AlignSegmentFile(pair.Value);
                // Segments pair by position, so both files need the same non-zero count; 3 source
                // and 4 target segments skip the pair and leave it in the project.
                if (sourceSegments.Count == 0 || sourceSegments.Count != targetSegments.Count)
                {
                    continue;
                }

                this.ExecContext.LogStandard(string.Format("Uploading segments in {0} ({1}) and {2} ({3})...", Project.GetDisplayName(pair.Key), this.SourceLanguage, Project.GetDisplayName(pair.Value), this.TargetLanguage));
                this.ExecContext.SetStatus("Uploading...");
                for (var i = 0; i < sourceSegments.Count; i++)
                {
                    var sourceSegment = sourceSegments[i];
                    var targetSegment = targetSegments[i];
                    // With mismatched tags only the tokenized display strings are uploaded,
                    // without the segments' tags; both kinds use score 100.
                    if (!sourceSegment.MatchesTagsWith(targetSegment))
                    {
                        yield return new TranslationSuggestion(
                            new TextUtilitiesKit.TokenizedString(sourceSegment.DisplayString),
                            new TextUtilitiesKit.TokenizedString(targetSegment.DisplayString), 100);
                        continue;
                    }
                    yield return new TranslationSuggestion(
                            sourceSegment, targetSegment, 100);
                }
                // Reached only after this pair's last segment is yielded, so only fully consumed
                // pairs are marked for removal.
                this.AddedFilePairs[sourceSegments] = targetSegments;
            }
        }
    }
}
