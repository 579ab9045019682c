using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// Looks up the suggestions for one row's source segment on a worker thread. Results may be
    /// filled before the start; the look-up adds the memory's suggestions and sorts them best first.
    /// Cancelling it (Editor.AbortBackgroundWorkers) keeps its results from being reported.
    /// </summary>
    public class SuggestionBackgroundWorker : BackgroundWorker
    {
        readonly ITranslationMemoryController mTranslationMemory;
        readonly string mSourceLanguage;
        readonly string mTargetLanguage;

        public SuggestionBackgroundWorker(ITranslationMemoryController translationMemory, int rowIndex, string sourceLanguage, ITokenizedString segment, string targetLanguage)
        {
            mTranslationMemory = translationMemory;
            RowIndex = rowIndex;
            mSourceLanguage = sourceLanguage;
            Segment = segment;
            mTargetLanguage = targetLanguage;
            Results = new List<ITranslationSuggestion>();
            WorkerSupportsCancellation = true;
        }

        public int RowIndex { get; private set; }

        public ITokenizedString Segment { get; private set; }

        public List<ITranslationSuggestion> Results { get; private set; }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            base.OnDoWork(e);
            if (mTranslationMemory == null || CancellationPending)
                return;
            List<ITranslationSuggestion> found = mTranslationMemory.FindSuggestions(mSourceLanguage, Segment, mTargetLanguage);
            Results = Results.Union(found).OrderByDescending(s => s.Rank).ToList();
        }

        /// <summary>
        /// A worker aborted (CancelAsync) reports nothing: its row may belong to a page no longer shown.
        /// </summary>
        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            if (!CancellationPending)
            {
                base.OnRunWorkerCompleted(e);
            }
        }
    }
}
