using System;
using System.Collections.Generic;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Uploads segment pairs of one language pair to a Lingo translation memory in one transaction,
    /// counting what became of them. Pairs with an empty side are passed over.
    /// </summary>
    public class BatchUploadController
    {
        readonly string mSourceLanguage;
        readonly string mTargetLanguage;
        readonly ITranslationMemoryController mTranslationMemory;
        readonly OverwriteMode mMode;
        readonly Dictionary<int, IUploadInfo> mResults = new Dictionary<int, IUploadInfo>();

        public BatchUploadController(string sourceLanguage, string targetLanguage, ITranslationMemoryController translationMemory, OverwriteMode mode)
        {
            mSourceLanguage = sourceLanguage;
            mTargetLanguage = targetLanguage;
            mTranslationMemory = translationMemory;
            mMode = mode;
        }

        /// <summary>
        /// The pairs to upload, read once by Upload; each Rank is the key of its result.
        /// </summary>
        public IEnumerable<ITranslationSuggestion> TranslationsToUpload { get; set; }

        /// <summary>
        /// What became of each pair, by the pair's Rank (a later pair of the same Rank wins).
        /// </summary>
        public IDictionary<int, IUploadInfo> Results { get { return mResults; } }

        /// <summary>
        /// What became of the last pair uploaded; null when none was.
        /// </summary>
        public IUploadInfo UploadInfo { get; private set; }

        /// <summary>Pairs added.</summary>
        public int NewCount { get; private set; }

        /// <summary>Pairs that replaced a stored translation or updated its segments.</summary>
        public int UpdatedCount { get; private set; }

        /// <summary>Pairs the memory held already.</summary>
        public int UnchangedCount { get; private set; }

        /// <summary>Pairs in conflict, whose stored translation the memory kept.</summary>
        public int CorrectedCount { get; private set; }

        /// <summary>
        /// Uploads TranslationsToUpload; nothing is stored when reading them or writing fails.
        /// </summary>
        public void Upload()
        {
            var memory = mTranslationMemory as LingoTranslationMemoryController;
            if (memory == null)
                throw new InvalidOperationException("Segments can be uploaded to a Lingo translation memory only.");
            if (string.IsNullOrEmpty(mSourceLanguage) || string.IsNullOrEmpty(mTargetLanguage))
                throw new InvalidOperationException("Segments can't be uploaded without a source and a target language.");
            mResults.Clear();
            UploadInfo = null;
            NewCount = UpdatedCount = UnchangedCount = CorrectedCount = 0;
            if (TranslationsToUpload == null)
                return;
            memory.InTransaction(() =>
            {
                foreach (ITranslationSuggestion translation in TranslationsToUpload)
                {
                    ITokenizedString source = translation.SourceSegment;
                    ITokenizedString target = translation.TargetSegment;
                    if (source == null || target == null || source.IsEmpty || target.IsEmpty)
                        continue;
                    IUploadInfo info = memory.Upload(new StoredUnit
                    {
                        SourceLanguage = mSourceLanguage,
                        TargetLanguage = mTargetLanguage,
                        SourceSegment = source.TmxString,
                        SourceText = TmxSegments.ToPlainText(source.TmxString),
                        TargetSegment = target.TmxString,
                        TargetText = TmxSegments.ToPlainText(target.TmxString)
                    }, mMode);
                    Count(info.Status);
                    mResults[translation.Rank] = info;
                    UploadInfo = info;
                }
            });
        }

        void Count(UploadStatus status)
        {
            switch (status)
            {
                case UploadStatus.Added:
                    NewCount++;
                    break;
                case UploadStatus.Updated:
                case UploadStatus.Replaced:
                    UpdatedCount++;
                    break;
                case UploadStatus.Conflict:
                    CorrectedCount++;
                    break;
                default:
                    UnchangedCount++;
                    break;
            }
        }
    }
}
