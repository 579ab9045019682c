using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// A translation memory in a Lingo database on SQL Server. Look-ups and uploads share one
    /// connection, one at a time (they may come from several worker threads); editors get a
    /// wrapper with a connection of its own.
    /// </summary>
    public class LingoTranslationMemoryController : TranslationMemoryController
    {
        readonly object mStoreLock = new object();
        LingoTranslationMemoryDatabaseWrapper mStore;
        LingoTranslationMemoryDatabaseWrapper mEditorWrapper;

        /// <summary>
        /// A memory whose connection RunConnectionDialog asks for.
        /// </summary>
        public LingoTranslationMemoryController()
        {
        }

        public LingoTranslationMemoryController(IUrl connectionUrl)
        {
            ConnectionUrl = connectionUrl;
        }

        /// <summary>
        /// A wrapper of the database for an editor (not connected yet); null without a connection URL.
        /// </summary>
        public override IDatabaseWrapper DatabaseWrapper
        {
            get
            {
                if (mEditorWrapper == null && ConnectionUrl != null)
                    mEditorWrapper = LingoTranslationMemoryDatabaseWrapper.Create(ConnectionUrl);
                return mEditorWrapper;
            }
        }

        /// <summary>
        /// The language pairs of the stored segment pairs.
        /// </summary>
        public IEnumerable<LanguagePair> GetLanguagePairs()
        {
            return Run(store => store.GetLanguagePairs());
        }

        /// <summary>
        /// Asks for server, database and login with a NewDatabaseDialog and connects: OK when
        /// connected, Cancel when the user gave up, Abort when the database could not be read
        /// (LastException tells why).
        /// </summary>
        public override DialogResult RunConnectionDialog(Control owner)
        {
            using (var dialog = new NewDatabaseDialog())
            {
                dialog.Text = "Connect to a Lingo Translation Memory";
                if (ConnectionUrl != null)
                {
                    dialog.ServerName = ServerName;
                    dialog.DatabaseName = DatabaseName;
                    dialog.TrustedAuthentication = string.IsNullOrEmpty(Username);
                    dialog.Username = Username;
                }
                if (dialog.Run(owner) != DialogResult.OK)
                    return DialogResult.Cancel;
                IUrl url = new Url(string.Format("{0}:{1}/{2}", ConnectionUrlExtensions.Scheme,
                    dialog.ServerName.Replace(@"\", "/"), dialog.DatabaseName));
                if (!dialog.TrustedAuthentication)
                {
                    url.SetArgument("user", dialog.Username);
                    url.SetArgument("password", dialog.Password);
                }
                Close();
                ConnectionUrl = url;
            }
            try
            {
                LastException = null;
                // Reading the language pairs shows that the database is there and holds the tables.
                GetLanguagePairs();
            }
            catch (Exception e)
            {
                LastException = e;
                return DialogResult.Abort;
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// The stored translations into targetLanguage of sources like segment, ranked by
        /// FuzzyMatcher and kept from SuggestionThreshold on; best first, the later stored first
        /// among equal ranks, each source and target once.
        /// </summary>
        public override List<ITranslationSuggestion> FindSuggestions(string sourceLanguage, ITokenizedString segment, string targetLanguage)
        {
            var suggestions = new List<ITranslationSuggestion>();
            if (segment == null || segment.IsEmpty || sourceLanguage == null || targetLanguage == null)
                return suggestions;
            string text = TmxSegments.ToPlainText(segment.TmxString);
            int threshold = Math.Min(Math.Max(SuggestionThreshold, 1), 100);
            // A pair can reach the threshold only when its source length is within this window.
            int minLength = (text.Length * threshold + 99) / 100;
            int maxLength = (int)Math.Min(int.MaxValue, text.Length * 100L / threshold);
            List<StoredUnit> candidates = Run(store => store.FindBySourceLength(
                new TranslationMemoryLanguage(sourceLanguage).Code, new TranslationMemoryLanguage(targetLanguage).Code, minLength, maxLength));
            var ranked = candidates
                .Select(unit => new { Unit = unit, Rank = FuzzyMatcher.Rank(text, unit.SourceText) })
                .Where(match => match.Rank >= threshold)
                .OrderByDescending(match => match.Rank).ThenByDescending(match => match.Unit.Id);
            var seen = new HashSet<string>();
            foreach (var match in ranked)
                if (seen.Add(match.Unit.SourceSegment + "\u0000" + match.Unit.TargetSegment))
                    suggestions.Add(new TranslationSuggestion(TmxSegments.ToTokenizedString(match.Unit.SourceSegment),
                        TmxSegments.ToTokenizedString(match.Unit.TargetSegment), match.Rank));
            return suggestions;
        }

        /// <summary>
        /// Removes every stored pair with the source and target segment of a translation, in any languages.
        /// </summary>
        public override void Delete(IEnumerable<ITranslationSuggestion> translations)
        {
            List<ITranslationSuggestion> list = translations.ToList();
            InTransaction(() =>
            {
                foreach (ITranslationSuggestion translation in list)
                    foreach (StoredUnit unit in mStore.FindBySegments(translation.SourceSegment.TmxString, translation.TargetSegment.TmxString))
                        mStore.Delete(unit.Id);
            });
        }

        /// <summary>
        /// Stores one segment pair as mode says (see OverwriteMode), matching stored pairs by exact
        /// source text: an identical pair is Cancelled; a pair with the same target text gets the
        /// new segments (Updated); another target is Replaced (Always, UploadTargetSegments), added
        /// beside the stored ones (None, Status) or left as a Conflict (Never, NoChange, Prompt).
        /// Run it inside InTransaction.
        /// </summary>
        internal IUploadInfo Upload(StoredUnit unit, OverwriteMode mode)
        {
            unit = LingoTranslationMemoryDatabaseWrapper.Normalized(unit);
            List<StoredUnit> stored = mStore.FindBySourceText(unit.SourceLanguage, unit.TargetLanguage, unit.SourceText);
            if (stored.Any(s => s.SourceSegment == unit.SourceSegment && s.TargetSegment == unit.TargetSegment))
                return new UploadInfo(UploadStatus.Cancelled, null);
            StoredUnit sameText = stored.FirstOrDefault(s => s.TargetText == unit.TargetText);
            if (sameText != null)
            {
                unit.Id = sameText.Id;
                mStore.Update(unit);
                return new UploadInfo(UploadStatus.Updated, null);
            }
            if (stored.Count == 0 || mode == OverwriteMode.None || mode == OverwriteMode.Status)
            {
                mStore.Insert(unit);
                return new UploadInfo(UploadStatus.Added, null);
            }
            ITokenizedString kept = TmxSegments.ToTokenizedString(stored[0].TargetSegment);
            if (mode != OverwriteMode.Always && mode != OverwriteMode.UploadTargetSegments)
                return new UploadInfo(UploadStatus.Conflict, kept);
            unit.Id = stored[0].Id;
            mStore.Update(unit);
            foreach (StoredUnit other in stored.Skip(1))
                mStore.Delete(other.Id);
            return new UploadInfo(UploadStatus.Replaced, kept);
        }

        /// <summary>
        /// The number of stored segment pairs.
        /// </summary>
        internal int CountUnits()
        {
            return Run(store => store.CountUnits());
        }

        /// <summary>
        /// Calls action with every stored pair, in the order they were stored.
        /// </summary>
        internal void ForEachUnit(Action<StoredUnit> action)
        {
            Run(store =>
            {
                store.ForEach(action);
                return 0;
            });
        }

        /// <summary>
        /// Runs body in one transaction of the look-up connection, rolled back when body throws.
        /// </summary>
        internal void InTransaction(Action body)
        {
            Run(store =>
            {
                store.BeginTransaction();
                try
                {
                    body();
                    store.CommitTransaction();
                }
                catch
                {
                    // Reconnecting drops the open transaction, rolling it back.
                    store.Connect();
                    throw;
                }
                return 0;
            });
        }

        /// <summary>
        /// Runs a database action on the look-up connection, one caller at a time.
        /// </summary>
        T Run<T>(Func<LingoTranslationMemoryDatabaseWrapper, T> action)
        {
            if (ConnectionUrl == null)
                throw new InvalidOperationException("No translation memory is chosen: run the connection dialog first.");
            lock (mStoreLock)
            {
                if (mStore == null)
                    mStore = LingoTranslationMemoryDatabaseWrapper.Create(ConnectionUrl);
                mStore.ConnectIfNeeded();
                return action(mStore);
            }
        }

        void Close()
        {
            lock (mStoreLock)
            {
                if (mStore != null)
                    mStore.Dispose();
                mStore = null;
            }
            if (mEditorWrapper != null)
                mEditorWrapper.Dispose();
            mEditorWrapper = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
        }
    }
}
