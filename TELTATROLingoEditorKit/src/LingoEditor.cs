/*
 * Abstract translation editor that shows a file's source segments and their translations in two
 * side-by-side grids, one page of RowsPerPage rows at a time. Init builds the pane view and wires
 * selection events; OnOpened resolves the project and segment count, and page commands call
 * GoToPage only after ShouldNavigateAfterCheckChanges has saved or discarded pending edits.
 * Segment text and status live in cell Tags, read and written through GetRowColumn and
 * SetRowColumn. Selection in one grid is mirrored to the other under the InSelection flag, and
 * background workers fill TranslationCache and propose row statuses. CreateEditor picks the
 * concrete subclass from a URL's extension or OpenAs value.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.AlignFileEditorKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.ControlsKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.LexiconKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoProjectUserInterfaceKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.SpellCheckKit;
using TELTATRO.XmlKit;
using System.Xml.Linq;
using System.Xml.XPath;
using System.ComponentModel;
using TELTATRO.XliffKit;
using System.Linq;
#endregion

namespace TELTATRO.LingoEditorKit
{
    public abstract class LingoEditor : GridViewEditor, IUIUpdateConsumer, ISegmentManipulator, IFindAndReplaceable
    {
        /// <summary>
        /// Created once in Init by CreatePaneView; until then PaneView is null, so members that
        /// dereference it directly (NewTranslation, Original, the spell-check setter) must not run
        /// before Init.
        /// </summary>
        private BaseLingoEditorPaneView mLingoEditorPaneView;
        /// <summary>
        /// Lazily computed result of CanSpellCheck; null means not computed yet. Nothing in this
        /// class resets it once set.
        /// </summary>
        private bool? mCanSpellCheck;
        /// <summary>
        /// Passed by ref into ReportTagProblem from both selection handlers: true until the first
        /// tag warning is shown, then false, so later tag problems still block the selection change
        /// but without another message box.
        /// </summary>
        private bool mHaveNotWarnedAboutTags;

        /// <summary>
        /// Only stores the project and an empty suggestion cache keyed by source segment; the pane
        /// view and both grids exist only after Init runs.
        /// </summary>
        public LingoEditor(LingoProject proj)
        {
            this.Project = proj;
            EnableInfoBar = true;
            HelpSystemCSHID = "Translation_Editor";
            mHaveNotWarnedAboutTags = true;
            TranslationCache = new Dictionary<ITokenizedString, IList<ITranslationSuggestion>>();
        }

        #region TorbeTra-specific members and accessors

        public abstract IEnumerable<ITranslationSuggestion> Translations { get; }

        protected abstract void LoadNodes();

        /// <summary>
        /// Throws when no XML document is loaded. A file whose status code is "untranslated" is
        /// moved to InProgress when there are unsaved changes (Modified &gt; 0), so the first save
        /// after an edit marks the file as in progress before the base writes it.
        /// </summary>
        public override MemoryStream SaveToMemory(IUrl url)
        {
            if (Document == null)
            {
                throw new ApplicationException();
            }

            FileTranslationStatus status = Project.GetTranslationStatus(url);

            if (status.Code == "untranslated"
                && Modified > 0)
            {
                Project.SetTranslationStatus(url, FileTranslationStatus.InProgress);
            }

            return base.SaveToMemory(url);
        }

        /// <summary>
        /// Total number of segments in the file, set by InitCount from the project; PageCount and
        /// all page commands derive from it rather than from the rows currently loaded.
        /// </summary>
        protected virtual int Count { get; set; }

        public int RowsPerPage { get; protected set; }

        /// <summary>
        /// Position of the current page's first segment in the whole file: e.g. page index 2 with
        /// 100 rows per page gives offset 200. SpawnNewRow adds this to number rows across pages.
        /// </summary>
        public int Offset { get { return CurrentPage * RowsPerPage; } }

        /// <summary>
        /// Rounds up so a partial last page counts: 250 segments at 100 per page gives ceiling(2.5)
        /// = 3 pages, and 0 segments gives 0 pages. Decimal division avoids integer truncation;
        /// RowsPerPage must be non-zero, which Init sets to 100.
        /// </summary>
        public int PageCount
        {
            get
            {
                return (int) Math.Ceiling((decimal) Count/RowsPerPage);
            }
        }

        /// <summary>
        /// Zero-based; the page-index box shows it plus one.
        /// </summary>
        public int CurrentPage { get; protected set; }

        /// <summary>
        /// Like the other page commands, this runs in two modes: during the UI update pass
        /// (cc.InUpdate) it only sets Enabled; on execution it navigates. Aborting when the user
        /// cancels the save prompt leaves the current page loaded and untouched.
        /// </summary>
        protected bool OnNavigateFirstPageCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = PaneView.Visible && CurrentPage > 0;
            }
            else
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    cc.Aborted = true;
                    return true;
                }
                GoToPage(0);
            }
            return true;
        }

        /// <summary>
        /// Enabled only with more than one page; jumps to the zero-based last index PageCount - 1,
        /// e.g. index 2 when there are 3 pages.
        /// </summary>
        protected bool OnNavigateLastPageCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = PaneView.Visible && PageCount > 1;
            }
            else
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    cc.Aborted = true;
                    return true;
                }
                GoToPage(PageCount - 1);
            }
            return true;
        }

        /// <summary>
        /// Drives a numeric up/down box. On update it shows the one-based page and limits the box
        /// to 1..PageCount, or 0..0 when disabled. On execution the argument is a one-based page
        /// number.
        /// </summary>
        protected bool OnNavigatePageIndexCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                INumericUpDown nud = cc.Sender as INumericUpDown;

                cc.Enabled = PaneView.Visible && PageCount > 0;
                if (nud != null)
                {
                    if (cc.Enabled)
                    {
                        if (PageCount > 0)
                        {
                            cc.Value = CurrentPage + 1;
                        }

                        nud.Minimum = 1;
                        nud.Maximum = PageCount;
                    }
                    else
                    {
                        nud.Minimum = 0;
                        nud.Maximum = 0;
                    }
                }
            }
            else
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    cc.Aborted = true;
                    return true;
                }
                // 0 is the default handed to GetIntValue; a result of 0 or above PageCount marks
                // the command failed without navigating. E.g. typing 3 with 3 pages loads page
                // index 2, typing 4 fails.
                int newPage = Value.GetIntValue(cc.Argument, 0);

                if (newPage == 0 || newPage > PageCount)
                {
                    cc.Failed = true;
                    return true;
                }

                GoToPage(newPage - 1);
            }
            return true;
        }

        /// <summary>
        /// Background workers are stopped first so suggestion results computed for the old page are
        /// not applied to rows of the new one. CurrentPage is set before LoadData, so any use of
        /// Offset during loading sees the new page.
        /// </summary>
        protected virtual void GoToPage(int p)
        {
            // abort file list update first
            AbortBackgroundWorkers();

            CurrentPage = p;
            LoadData();

            //select the first row of the target table
            UpdateUI();

            // When the new page is shorter than the remembered selection index, both remembered
            // indexes are clamped to the last row so the tag check on the next selection change
            // stays inside the grid: e.g. a 37-row last page after row 80 was selected gives 36.
            // On an empty page they become -1, which ReportTagProblem treats as no row.
            if (SourceSegmentTable.RowCount <= SourceSegmentTable.PreviouslySelectedIndex ||
                TargetSegmentTable.RowCount <= TargetSegmentTable.PreviouslySelectedIndex)
            {
                int initial = SourceSegmentTable.RowCount - 1;
                TargetSegmentTable.PreviouslySelectedIndex = initial;
                SourceSegmentTable.PreviouslySelectedIndex = initial;
            }
            // Selecting row 0 raises SelectionChanged, which loads the row into the editor
            // controls and mirrors the selection to the other grid.
            if (SourceSegmentTable.Rows.Count > 0)
            {
                SourceSegmentTable.Rows[0].Selected = true;
            }
            if (TargetSegmentTable.Rows.Count > 0)
            {
                TargetSegmentTable.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Only a label beside the page box: the caption reads like "of 3"; there is nothing to
        /// execute.
        /// </summary>
        protected bool OnNavigatePageCountCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = PaneView.Visible;
                cc.Caption = String.Format("of {0}", PageCount);
            }
            return true;
        }

        protected bool OnNavigatePreviousPageCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = PaneView.Visible && CurrentPage > 0;
            }
            else
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    cc.Aborted = true;
                    return true;
                }
                GoToPage(CurrentPage - 1);
            }
            return true;
        }

        /// <summary>
        /// Enabled while CurrentPage is below the last index PageCount - 1; with zero pages that
        /// bound is -1, so the command stays disabled.
        /// </summary>
        protected bool OnNavigateNextPageCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = PaneView.Visible && CurrentPage < PageCount - 1;
            }
            else
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    cc.Aborted = true;
                    return true;
                }
                GoToPage(CurrentPage + 1);
            }
            return true;
        }

        /// <summary>
        /// Gate for every page change, including Find and ReplaceAll walking pages. With no pending
        /// changes it returns true at once. Otherwise Yes saves and proceeds only if Save succeeds,
        /// No zeroes Modified so the page reload drops the edits, and Cancel returns false so the
        /// caller aborts.
        /// </summary>
        private bool ShouldNavigateAfterCheckChanges()
        {
            if (OperationManager.Owner.Modified != 0)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine("You need to save or discard changes before navigating away from the current page.");
                message.AppendLine("Select 'Yes' to save changes to database and proceed to the page.");
                message.AppendLine("Select 'No' to discard changes and proceed to the page.");

                UA.Format(message.ToString());

                DialogResult result = UA.ConfirmYesNoCancel();
                if (result == DialogResult.Cancel)
                {
                    return false;
                }
                else if (result == DialogResult.Yes)
                {
                    if (!Save())
                    {
                        return false;
                    }
                }
                else if (result == DialogResult.No)
                {
                    // Clearing the counter is what lets the caller reload the page without the
                    // edits being saved later.
                    Modified = 0;
                }
            }
            return true;
        }

        protected BaseLingoEditorPaneView PaneView { get { return mLingoEditorPaneView; } }

        public LingoProject Project { get; protected set; }

        /// <summary>
        /// Proxies the target segment editor's ignored-word list; reads return null and writes are
        /// dropped while the pane view or its editor does not exist.
        /// </summary>
        public IgnoredWordsDictionary IgnoredWords
        {
            get
            {
                if ((PaneView == null) || (PaneView.TargetSegmentEditor == null))
                {
                    return null;
                }
                return PaneView.TargetSegmentEditor.IgnoredWords;
            }
            protected set
            {
                if ((PaneView == null) || (PaneView.TargetSegmentEditor == null))
                {
                    return;
                }
                PaneView.TargetSegmentEditor.IgnoredWords = value;
            }
        }

        /// <summary>
        /// Reads the persisted registry flag, defaulting to true. Writing applies it to the target
        /// segment editor and persists it, so the setter requires PaneView to exist.
        /// </summary>
        public bool TorbeTraSpellCheckEnabled
        {
            get
            {
                return Registry.GetBool("SpellCheck", true);
            }
            set
            {
                PaneView.TargetSegmentEditor.SpellCheckEnabled = value;
                Registry.Set("SpellCheck", value);
            }
        }

        /// <summary>
        /// Computed once and cached. A target language unknown to XmlLanguageManager gives false;
        /// otherwise its own dictionary paths or a managed dictionary for its code give true;
        /// failing both, neutral parent dictionaries give true. Throws ArgumentNullException when
        /// there is no target language.
        /// </summary>
        public bool CanSpellCheck
        {
            get
            {
                if (mCanSpellCheck.HasValue)
                {
                    return mCanSpellCheck.Value;
                }

                if (TargetLanguage != null)
                {
                    XmlLanguage xmlLang = XmlLanguageManager.Shared[TargetLanguage];
                    if (xmlLang == null)
                    {
                        mCanSpellCheck = false;
                    }
                    else
                    {
                        DictionaryController dictController = DictionaryController.GetInstance();

                        bool hasDictPaths = xmlLang.SSCEDictionaries != null && xmlLang.SSCEDictionaries.Count > 0;
                        bool hasManagedDictionary = dictController.GetDictionary(xmlLang.Code) != null;
                        bool hasSpellCheckDictionaries = hasDictPaths || hasManagedDictionary;

                        /* if no dictionaries were found, try "neutral parent" dictionaries
                         * Example: for language code "pt-BR", the neutral parent is "pt"
                         * 
                         * If we have no dictionaries for "pt-BR" and we also don't have any
                         * dictionaries for "pt", this is our second chance to 'assign' the
                         * dictionaries for "pt" to language "pt-BR"
                         */
                        if (!hasSpellCheckDictionaries)
                        {
                            IList<XmlLanguageDictionary> neutralParents = xmlLang.NeutralParentDictionaries;
                            if (neutralParents != null && neutralParents.Count > 0)
                            {
                                foreach (XmlLanguageDictionary dictionary in neutralParents)
                                {
                                    // Appends into the language object's own SSCEDictionaries
                                    // list, so later reads of that list on this object include the
                                    // parent's dictionaries.
                                    xmlLang.SSCEDictionaries.Add(dictionary);
                                }
                                mCanSpellCheck = true;
                            }
                            else
                            {
                                mCanSpellCheck = false;
                            }
                        }
                        else
                        {
                            mCanSpellCheck = true;
                        }
                    }
                    // A false result also switches spell checking off in the target editor, so the
                    // setting cannot stay on for a language without dictionaries.
                    if (!mCanSpellCheck.Value)
                    {
                        PaneView.TargetSegmentEditor.SpellCheckEnabled = false;
                    }
                }
                else
                {
                    throw new ArgumentNullException("TargetLanguage");
                }
                return mCanSpellCheck.Value;
            }
        }
        
        /// <summary>
        /// Defaults to the project's languages; these feed the column headers, the spell-check
        /// lookup and the translation-memory workers.
        /// </summary>
        public virtual string SourceLanguage
        {
            get
            {
                return Project.SourceLanguage;
            }
        }

        public virtual string TargetLanguage
        {
            get
            {
                return Project.Language;
            }
        }

        /// <summary>
        /// Null-conditional, so these read as null before Init creates the pane view; Dispose and
        /// bw_RunWorkerCompleted test for that null.
        /// </summary>
        public LingoGridViewPaneView SourceSegmentTable
        {
            get
            {
                return PaneView?.SourceSegmentTable;
            }
        }

        public LingoGridViewPaneView TargetSegmentTable
        {
            get
            {
                return PaneView?.TargetSegmentTable;
            }
        }

        /// <summary>
        /// Segment shown in the translation editor control; the target selection handler and
        /// SetRowColumn keep it in step with the selected target row.
        /// </summary>
        protected ITokenizedString NewTranslation
        {
            get { return PaneView.NewTranslation; }
            set { PaneView.NewTranslation = value; }
        }

        /// <summary>
        /// Source segment of the selected row, set by the source selection handler and blanked when
        /// nothing is selected.
        /// </summary>
        protected ITokenizedString Original
        {
            get { return PaneView.Original; }
            set { PaneView.Original = value; }
        }

        /// <summary>
        /// Minimum first-suggestion rank for automatically filling an untouched row in
        /// bw_RunWorkerCompleted; without a project it is 100, so only ranks of 100 or more
        /// qualify.
        /// </summary>
        protected int AcceptFuzzyThreshold
        {
            get
            {
                if (Project == null) return 100;
                return Project.AcceptFuzzyThreshold;
            }
        }

        /// <summary>
        /// Suggestions per source segment: merged across lookups by bw_RunWorkerCompleted,
        /// preloaded into new workers by CacheSuggestions and pruned by DeleteTranslations. Keys
        /// use ITokenizedString equality, so rows with equal source text share one entry.
        /// </summary>
        internal IDictionary<ITokenizedString, IList<ITranslationSuggestion>> TranslationCache { get; set; }
        
        public override string RegistryRoot
        {
            get
            {
                return "LingoEditor";
            }
        }

        public override string TypeLabel
        {
            get
            {
                return "Translation Editor";
            }
        }

        /// <summary>
        /// Pairs each source row with the tokenized string in its Source cell Tag. The query is
        /// lazy and reruns on every enumeration, so it reflects the grid at that moment; a Tag that
        /// is not a tokenized string yields null.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> SourceSegments
        {
            get
            {
                return from DataGridViewRow row in SourceSegmentTable.Rows
                       select new KeyValuePair<DataGridViewRow, ITokenizedString>(row, row.Cells["Source"].Tag as ITokenizedString);
            }
        }

        public virtual IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> TargetSegments
        {
            get
            {
                return from DataGridViewRow row in TargetSegmentTable.Rows
                       select new KeyValuePair<DataGridViewRow, ITokenizedString>(row, row.Cells["Translation"].Tag as ITokenizedString);
            }
        }

        /// <summary>
        /// Exposes the one-time tag warning flag so callers can re-arm it by setting it true.
        /// </summary>
        public bool HaveNotWarnedAboutTags
        {
            get
            {
                return mHaveNotWarnedAboutTags;
            }
            set
            {
                mHaveNotWarnedAboutTags = value;
            }
        }

        protected override void InitInfoBar()
        {
            InfoBar.InfoText = "Note 1: Background colors: White=Not Translated; Gray=Translated/Accepted; Red=Match Exists From TM (darker the shade, higher the match percentage).\nNote 2: Although index keywords and concepts may appear in topics, they are not translated in those same files. For example, to translate all index keywords, open the Index.liindexmap file from the File List window pane.";
        }

        /// <summary>
        /// Raises DisableUIUpdates and stops background workers before detaching the selection
        /// handlers and disposing the pane view, so neither UI updates nor later selection events
        /// reach grids that are being torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisableUIUpdates++;
                AbortBackgroundWorkers();

                if (SourceSegmentTable != null)
                {
                    SourceSegmentTable.SelectionChanged -=SourceSegments_SelectionChanged;
                }
                if (TargetSegmentTable != null)
                {
                    TargetSegmentTable.SelectionChanged -= TargetSegments_SelectionChanged;
                }

                if (PaneView != null)
                {
                    PaneView.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Deletes the suggestions from the translation memory, then removes each one from every
        /// cached list so later suggestion loads no longer include them. Remove matches by equality
        /// and does nothing for a list that lacks the suggestion.
        /// </summary>
        internal void DeleteTranslations(IEnumerable<ITranslationSuggestion> translations)
        {
            TranslationMemory.Delete(translations);

            foreach (ITranslationSuggestion s in translations)
            {
                foreach (ITokenizedString key in TranslationCache.Keys)
                {
                    TranslationCache[key].Remove(s);
                }
            }
        }

        /// <summary>
        /// Uses the project's auto-propagate setting, or no propagation when there is no project.
        /// </summary>
        public Dictionary<int, SegmentStatus> InsertTranslation()
        {
            if (Project == null)
            {
                return InsertTranslation(false);
            }

            return InsertTranslation(Project.AutoPropagateCurrent);
        }

        /// <summary>
        /// Writes NewTranslation into the selected target row and returns the rows whose status
        /// should change, without changing any status itself; AcceptTranslation applies them.
        /// Nothing happens unless exactly one row is selected in each grid. Row indexes are shared
        /// between grids, so both must keep the same row order.
        /// </summary>
        public virtual Dictionary<int, SegmentStatus> InsertTranslation(bool propagate)
        {
            Dictionary<int, SegmentStatus> updated = new Dictionary<int, SegmentStatus>();
            if (SourceSegmentTable.SelectedRows.Count != 1 || 
                TargetSegmentTable.SelectedRows.Count != 1)
            {
                return updated;
            }

            DataGridViewRow row = TargetSegmentTable.SelectedRows[0];
            int idx = row.Index;

            ITokenizedString old = GetRowColumn(idx, "Translation") as ITokenizedString;

            var operation = StartOperation("Translation");
            // The cell is written only when the text changed, so re-inserting an unchanged
            // translation adds no set step; the row is still reported as Correct unless it already
            // is.
            if (!NewTranslation.Equals(old))
            {
                TargetSegmentTable.RunSetOperation(idx, "Translation", NewTranslation);
            }

            SegmentStatus current = (SegmentStatus) GetRowColumn(idx, "SegmentStatus");
            if (current != SegmentStatus.Correct)
            {
                updated.Add(idx, SegmentStatus.Correct);
            }
            
            // Propagation targets every other row whose source equals this row's source and whose
            // translation still equals that source. E.g. rows 3 and 7 both read "Save" with
            // translation "Save": translating row 3 also fills row 7 and the result is {3:
            // Correct, 7: Accepted}.
            if (propagate)
            {
                ITokenizedString original = (from o in SourceSegments
                                             where o.Key.Index == idx
                                             select o.Value).FirstOrDefault();

                var matched = from kvp in SourceSegments
                              let mi = kvp.Key.Index
                              where
                                   mi != idx &&
                                   kvp.Value.Equals(original)
                              let matchTrans = GetRowColumn(mi, "Translation") as ITokenizedString
                              where
                                   original.Equals(matchTrans)
                              let matchStatus = (SegmentStatus) GetRowColumn(mi, "SegmentStatus")
                              select new { Index = mi, Translation = matchTrans, Status = matchStatus };

                foreach (var a in matched)
                {
                    // ApplyTokensTo keeps the target row's own tokens while taking the new text;
                    // rows already Correct or Accepted get the text but no status entry.
                    TargetSegmentTable.RunSetOperation(a.Index, "Translation", a.Translation.ApplyTokensTo(NewTranslation));
                    if (a.Status != SegmentStatus.Correct 
                       && a.Status != SegmentStatus.Accepted)
                    {
                        updated[a.Index] = SegmentStatus.Accepted;
                    }
                }
            }
            operation.Run();
            return updated;
        }

        /// <summary>
        /// Applies the statuses returned by InsertTranslation as one operation; keys are row
        /// indexes on the current page.
        /// </summary>
        public virtual void AcceptTranslation(IEnumerable<KeyValuePair<int, SegmentStatus>> updated)
        {
            Operation operation = StartOperation("Accept");
            foreach (KeyValuePair<int, SegmentStatus> kvp in updated)
            {
                TargetSegmentTable.RunSetOperation(kvp.Key, "SegmentStatus", kvp.Value);
            }
            operation.Run();
        }

        /// <summary>
        /// Converts the source (data) row index to its display index, which differs once the grid
        /// is sorted, before highlighting.
        /// </summary>
        protected virtual void SetSourceRowStatus(int sourceRow, SegmentStatus status)
        {
            PaneView.HighlightRowStatus(TargetSegmentTable.SourceIndex2DisplayIndex(sourceRow), status);
        }

        /// <summary>
        /// When a menu strip cannot be used, the editor's label heads the toolbar. Page commands
        /// come last: first/previous/next/last arrows, then the page box and its "of N" label.
        /// </summary>
        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            if (!CanUseMenuStrip)
            {
                if (TypeLabel != null)
                {
                    Command.AddLabelTo(strip, TypeLabel);
                    Command.AddSeparatorTo(strip);
                }
            }

            if (EnableInfoBar)
            {
                new ViewToggleShowInfoBarCommand().AddTo(this, strip);
                Command.AddSeparatorTo(strip);
            }
            new ToolsUploadStringsCommand().AddTo(this, strip);
            new ToolsUploadAllStringsCommand().AddTo(this, strip);
            if (SupportsTermbase)
            {
                new ToolsUploadTermbaseTermCommand().AddTo(this, strip);
                Command.AddSeparatorTo(strip);
            }
            new MenuTranslationStatusCommand().AddTo(this, strip);
            Command.AddSeparatorTo(strip);
            new NavigateFirstPageCommand().AddTo(this, strip);
            new NavigatePreviousPageCommand().AddTo(this, strip);
            new NavigateNextPageCommand().AddTo(this, strip);
            new NavigateLastPageCommand().AddTo(this, strip);
            Command.AddSeparatorTo(strip);
            new NavigatePageIndexCommand().AddTo(this, strip);
            new NavigatePageCountCommand().AddTo(this, strip);
        }

        /// <summary>
        /// The main pane reuses the PaneView created in Init instead of building a new one; the
        /// Suggestions pane gets a fresh SuggestionsPaneView with its title set.
        /// </summary>
        protected override IPaneView NewPaneView(Pane pane)
        {
            if (pane.Name == "_MainView")
            {
                return PaneView;
            }

            if (pane.Name == "Suggestions")
            {
                pane.Title = "Suggestions";
                return new SuggestionsPaneView();
            }

            return base.NewPaneView(pane);
        }

        /// <summary>
        /// Order matters: RowsPerPage is set first so PageCount has a non-zero divisor; non-worker
        /// instances build their chrome; then the pane view is created and initialised, and only
        /// after that is GridView pointed at the target grid and events wired. Worker instances
        /// skip all chrome and event wiring but still get a pane view and grids, so row reads and
        /// writes work.
        /// </summary>
        public override void Init()
        {
            RowsPerPage = 100;

            if (!IsWorker)
            {
                if (SupportsTranslationMemory)
                {
                    LoadLingoAdminController();
                }

                if (SupportsTermbase)
                {
                    LoadTermbaseAdminController();
                }

                if (SupportsHyphenation)
                {
                    LoadHyphenationController();
                }

                BuildDocks();
                BuildInfoBar();
                BuildStatusBar();
                BuildToolStrips();
                BuildMenu();
                BuildAcceleratorTable();

                if (!SkipLoadSettings)
                {
                    LoadSettings();
                    LoadSizeSettings();
                }

                if (CanUseNotifyIcon && !Modal && TopLevel)
                {
                    BuildNotifyIcon();
                }

                ReloadToolStrips();
            }

            mLingoEditorPaneView = CreatePaneView();
            PaneView.Dock = DockStyle.Fill;
            PaneView.Visible = true;
            PaneView.Init(this);

            // Without docking panes the view is added directly; child index 0 makes it docked
            // last, so Dock Fill takes only the space the other docked controls leave.
            if (!this.CanUsePanes)
            {
                this.EditorBody.Controls.Add(PaneView);
                this.EditorBody.Controls.SetChildIndex(PaneView, 0);
            }

            this.SuspendLayout();

            this.GridView = PaneView.TargetSegmentTable;

            if (!IsWorker)
            {
                PaneView.ContextMenuStrip = Command.NewContextMenuStrip(this);
                BuildContextMenu(PaneView.ContextMenuStrip);
                SourceSegmentTable.ContextMenuStrip = PaneView.ContextMenuStrip;
                TargetSegmentTable.ContextMenuStrip = PaneView.ContextMenuStrip;
                // The target grid gets both handlers, so a target selection change also runs the
                // source handler's tag check, Original reload and mirroring. The click handlers
                // reset find state to start in the clicked grid.
                TargetSegmentTable.SelectionChanged += TargetSegments_SelectionChanged;
                TargetSegmentTable.SelectionChanged += SourceSegments_SelectionChanged;
                SourceSegmentTable.SelectionChanged += SourceSegments_SelectionChanged;
                SourceSegmentTable.Click += SourceSegmentTable_Click;
                TargetSegmentTable.Click += TargetSegmentTable_Click;
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// Clicking a grid restarts find from that grid: the stored find selection is dropped and
        /// InFirstFindGrid is set, so FindNextInCurrentPage still moves on to the other grid once
        /// this one yields nothing.
        /// </summary>
        protected virtual void SourceSegmentTable_Click(object sender, EventArgs e)
        {
            ClearCurrentFindSelection();
            CurrentFindGrid = SourceSegmentTable;
            InFirstFindGrid = true;

            //this also has a find selection, so make sure we clear it
            SourceSegmentTable.FindAndReplaceStartSelection = null;
            TargetSegmentTable.FindAndReplaceStartSelection = null;
        }

        protected virtual void TargetSegmentTable_Click(object sender, EventArgs e)
        {
            ClearCurrentFindSelection();
            CurrentFindGrid = TargetSegmentTable;
            InFirstFindGrid = true;

            //this also has a find selection, so make sure we clear it
            SourceSegmentTable.FindAndReplaceStartSelection = null;
            TargetSegmentTable.FindAndReplaceStartSelection = null;
        }

        protected override GridViewPaneView CreateGridView()
        {
            return PaneView.TargetSegmentTable;
        }

        protected virtual BaseLingoEditorPaneView CreatePaneView()
        {
            return new LingoEditorPaneView();
        }

        /// <summary>
        /// Checks the editor controls' pair Original/NewTranslation with a local flag that starts
        /// true, so this variant always shows its message and never consumes the shared one-time
        /// flag.
        /// </summary>
        internal virtual bool ReportTagProblem()
        {
            bool hnw = true;
            return ReportTagProblem(Original, NewTranslation, ref hnw);
        }

        /// <summary>
        /// Checks the stored row at index. A negative index (no previous selection) is reported as
        /// no problem; an index past the rows reads empty strings through GetRowColumn.
        /// </summary>
        internal virtual bool ReportTagProblem(int index, ref bool haveNotWarned)
        {
            if (index < 0)
            {
                return false;
            }

            ITokenizedString s = (ITokenizedString) GetRowColumn(index, "Source");
            ITokenizedString t = (ITokenizedString) GetRowColumn(index, "Translation");

            return ReportTagProblem(s, t, ref haveNotWarned);
        }

        /// <summary>
        /// Returns true when the translation must not be left: its tags differ from the source's
        /// (reported as an error), or they match but the translation is not well formed while the
        /// source is (reported as out of order). A message shows only while haveNotWarned is true,
        /// and showing it sets the flag false. A badly formed source with a badly formed
        /// translation is accepted.
        /// </summary>
        protected bool ReportTagProblem(ITokenizedString s, ITokenizedString t, ref bool haveNotWarned)
        {
            if (s.MatchesTagsWith(t))
            {
                if (!t.IsWellFormed && s.IsWellFormed)
                {
                    if (haveNotWarned)
                    {
                        UA.ReportWarning("The tags in the translation are out of order.");
                        haveNotWarned = false;
                    }
                    return true;
                }
                return false;
            }
            if (haveNotWarned)
            {
                UA.ReportException("The tags in the translation and in the original do not match.");
                haveNotWarned = false;
            }

            return true;
        }

        public virtual void InitiateUpdate()
        {
        }

        /// <summary>
        /// Unlike the toolbar, the context menu adds the termbase upload command regardless of
        /// SupportsTermbase.
        /// </summary>
        protected override void BuildContextMenu(ToolStrip strip)
        {
            new EditCopySourceCommand().AddTo(this, strip);
            new EditRetrieveTagCommand().AddTo(this, strip);
            new ToolsUploadTermbaseTermCommand().AddTo(this, strip);
            Command.AddSeparatorTo(strip);
            new ToolsUploadStringsCommand().AddTo(this, strip);
            new ToolsUploadAllStringsCommand().AddTo(this, strip);
        }

        public int RemoveBlankRows()
        {
            throw new NotSupportedException();
        }

        public void AddBlankRows(int rowCount)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// True only while SelectSameRowsInOtherGrid is changing the other grid's selection; the
        /// selection handlers read it so they neither mirror the change back, which would bounce
        /// between the grids, nor blank the editor controls mid-update.
        /// </summary>
        internal bool InSelection
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Ctrl+G toggles focus between the translation text box and the target grid, highlighting
        /// when moving into the text box.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.G | Keys.Control))
            {
                if (PaneView.TargetSegmentEditor.TextBox.IsKeyboardFocused)
                {
                    PaneView.TargetSegmentTable.Focus();
                }
                else
                {
                    PaneView.TargetSegmentEditor.TextBox.Focus();
                    PaneView.Highlight();
                }

                return true;
            }

            // Return keeps its normal meaning while a toolbar has focus, e.g. the page-index box;
            // otherwise it goes to its accelerator command. The key is swallowed when no
            // accelerator is bound or the command runs, and falls through to the base when
            // TryInvoke returns false.
            if (keyData == Keys.Return)
            {
                if (ToolStrips != null)
                {
                    foreach (CustomToolStrip strip in ToolStrips.Values)
                    {
                        if (strip.ContainsFocus)
                        {
                            return base.ProcessCmdKey(ref msg, keyData);
                        }
                    }
                }

                Command command = LookupAccelerator(keyData);
                if (command == null || CommandRouter.TryInvoke(this, this, command))
                {
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region TorbeTra-specific code


        /// <summary>
        /// Three steps: refuse to leave a row whose translation has a tag problem, load a single
        /// newly selected row into the editor, then mirror the selection to the target grid. With
        /// several rows selected Original keeps its value.
        /// </summary>
        protected virtual void SourceSegments_SelectionChanged(object sender, EventArgs e)
        {
            /* If there is a tag problem in the last selected index of
             * the other grid, we cannot make the selection change.
             */
            if (ReportTagProblem(SourceSegmentTable.PreviouslySelectedIndex, ref mHaveNotWarnedAboutTags) == false)
            {
                /* If nothing is selected, blank the content of the translation
                 * edit control.
                 */
                if (SourceSegmentTable.SelectedRows.Count == 0)
                {
                    if (!InSelection)
                    {
                        Original = TokenizedString.Empty;
                    }
                }

                /* If one row is selected, make that the new row, load the translation
                 * suggestions, and make the translation editor control displays the
                 * content of the selected row.
                 */
                else if (SourceSegmentTable.SelectedRows.Count == 1)
                {
                    // Recorded before loading, so the next selection change checks this row's
                    // tags.
                    SourceSegmentTable.PreviouslySelectedIndex = SourceSegmentTable.SelectedRows[0].Index;

                    int selectedRowIndex = SourceSegmentTable.SelectedRows[0].Index;

                    try
                    {
                        // If there is a DataGridViewImageColumn in the DataGridView, when the value
                        // returned by DataGridViewCell.Value is set to the editing control in this 
                        // method, it will throw an exception thus removing the image from the column 
                        // of every row following the selected one.
                        SourceSegmentTable.DisableOperations++;

                        Original = (ITokenizedString)GetRowColumn(selectedRowIndex, "Source");
                    }
                    finally
                    {
                        SourceSegmentTable.DisableOperations--;
                    }

                    // Runs after Original changes, so the suggestions pane follows the new row.
                    PaneView.LoadSuggestions();
                }
            }

            /*This code will cause an endless loop when the GridView got multiple
             * selects because its ow selection changeed event will trigger the 
             other's change.*/
            else if (SourceSegmentTable.SelectedRows.Count > 0 &&
                     !SourceSegmentTable.Rows[SourceSegmentTable.PreviouslySelectedIndex].Selected)
            {
                // the newly selected row is disallowed because there is a tag problem
                /* Change the selection to the row before the rectification.  
                 * First clear all the selected rows, then re-make the row corrected
                 * in the last set selected row the new selection.
                 */
                SourceSegmentTable.ClearSelection();
                // Reselecting raises SelectionChanged again; the previous row is then selected, so
                // this branch is skipped and only the silent tag check repeats.
                SourceSegmentTable.Rows[SourceSegmentTable.PreviouslySelectedIndex].Selected = true;
                
            }

            // During mirroring the handler stops here so the grids do not hand the selection back
            // and forth.
            if (InSelection)
            {
                return;
            }

            SelectSameRowsInOtherGrid(SourceSegmentTable, TargetSegmentTable);
        }

        /// <summary>
        /// Same three steps as the source handler, but it loads NewTranslation only for a single
        /// selection, records the first selected row even when several are selected, and scrolls
        /// that row into view.
        /// </summary>
        protected virtual void TargetSegments_SelectionChanged(object sender, EventArgs e)
        {
            /* If there is a tag problem in the last selected index of
             * the other grid, we cannot make the selection change.
             */
            if (ReportTagProblem(TargetSegmentTable.PreviouslySelectedIndex, ref mHaveNotWarnedAboutTags) == false) 
            {
                /* If nothing is selected, blank the content of the translation
                 * edit control.
                 */
                if (TargetSegmentTable.SelectedRows.Count == 0) 
                {
                    if (!InSelection)
                    {
                        NewTranslation = TokenizedString.Empty;
                    }
                }

                /* If one row is selected, make that the new row, load the translation
                 * suggestions, and make the translation editor control displays the
                 * content of the selected row.
                 */
                else
                {
                    // Also the row checked for tag problems on the next change.
                    TargetSegmentTable.PreviouslySelectedIndex = TargetSegmentTable.SelectedRows[0].Index;

                    int selectedRowIndex = TargetSegmentTable.SelectedRows[0].Index;

                    if (TargetSegmentTable.SelectedRows.Count == 1)
                    {
                        NewTranslation = (ITokenizedString)GetRowColumn(selectedRowIndex, "Translation");
                    }
                    // scroll until the selected row is displayed,
                    // but only if the control is displayed
                    while (TargetSegmentTable.Size.Height > 0 && TargetSegmentTable.Visible
                        && !TargetSegmentTable.Rows[selectedRowIndex].Displayed)
                    {
                        // Scrolls one row per pass: up when the first shown row is below the
                        // target, down otherwise, stopping once the last row is at the top; a
                        // first-displayed index of -1 is reset to 0. E.g. target row 40 with rows
                        // 10-25 shown moves the top to 11, 12 and so on until row 40 is displayed.
                        // An ArgumentOutOfRangeException from the grid ends the loop.
                        try
                        {
                            if (TargetSegmentTable.FirstDisplayedScrollingRowIndex > selectedRowIndex)
                            {
                                TargetSegmentTable.FirstDisplayedScrollingRowIndex -= 1;
                            }
                            else if (TargetSegmentTable.RowCount - 1 == TargetSegmentTable.FirstDisplayedScrollingRowIndex)
                            {
                                break;
                            }
                            else
                            {
                                if(TargetSegmentTable.FirstDisplayedScrollingRowIndex < 0)
                                {
                                    TargetSegmentTable.FirstDisplayedScrollingRowIndex = 0;
                                }
                                else
                                {
                                    TargetSegmentTable.FirstDisplayedScrollingRowIndex += 1;
                                }
                                
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            break;
                        }
                    }
                }

            }
            /*This code will cause an endless loop when the GridView got multiple
             * selects because its ow selection changeed event will trigger the 
             other's change.*/
            else if (TargetSegmentTable.SelectedRows.Count > 0
                && !TargetSegmentTable.Rows[TargetSegmentTable.PreviouslySelectedIndex].Selected)
            {
                // the newly selected row is disallowed because there is a tag problem
                // Change the selection to the row before the rectification.  
                // First clear all the selected rows, then re-make the row corrected
                // in the last set selected row the new selection.
                TargetSegmentTable.ClearSelection();
                TargetSegmentTable.Rows[TargetSegmentTable.PreviouslySelectedIndex].Selected = true;
            }

            if (InSelection)
            {
                return;
            }

            SelectSameRowsInOtherGrid(TargetSegmentTable, SourceSegmentTable);
        }

        /// <summary>
        /// Makes toGrid's selected row indexes equal fromGrid's by changing only the difference.
        /// E.g. fromGrid {2,3} and toGrid {3,5}: row 5 is deselected and row 2 selected, row 3
        /// untouched. InSelection stays true throughout and is reset in finally even if a row index
        /// is invalid.
        /// </summary>
        public void SelectSameRowsInOtherGrid(LingoGridViewPaneView fromGrid, LingoGridViewPaneView toGrid)
        {
            try
            {
                InSelection = true;

                IEnumerable<int> selectedRows = from DataGridViewRow x in toGrid.SelectedRows 
                                              select x.Index;
                IEnumerable<int> otherSelectedRows = from DataGridViewRow x in fromGrid.SelectedRows
                                                     select x.Index;

                IEnumerable<int> rowsOfOtherTableToSelect = otherSelectedRows.Except(selectedRows);
                IEnumerable<int> rowsOfOtherTableToDeSelect = selectedRows.Except(otherSelectedRows);

                foreach (int rowIndex in rowsOfOtherTableToDeSelect)
                {
                    toGrid.Rows[rowIndex].Selected = false;
                }

                foreach (int rowIndex in rowsOfOtherTableToSelect)
                {
                    toGrid.Rows[rowIndex].Selected = true;
                }

                fromGrid.Invalidate();
                toGrid.Invalidate();
            }
            finally
            {
                InSelection = false;
            }

        }

        /// <summary>
        /// Dispatches by command type to this editor's handlers; each handler serves both the
        /// UI-update pass and execution. Any other command goes to the base editor.
        /// </summary>
        public override bool OnCommand(CommandContext cc)
        {
            if (cc.Command is MenuTranslationStatusCommand)
            {
                return OnMenuTranslationStatusCommand(cc);
            }

            if (cc.Command is NavigateFirstPageCommand)
            {
                return OnNavigateFirstPageCommand(cc);
            }

            if (cc.Command is NavigateLastPageCommand)
            {
                return OnNavigateLastPageCommand(cc);
            }

            if (cc.Command is NavigatePageCountCommand)
            {
                return OnNavigatePageCountCommand(cc);
            }

            if (cc.Command is NavigatePageIndexCommand)
            {
                return OnNavigatePageIndexCommand(cc);
            }

            if (cc.Command is NavigateNextPageCommand)
            {
                return OnNavigateNextPageCommand(cc);
            }

            if (cc.Command is NavigatePreviousPageCommand)
            {
                return OnNavigatePreviousPageCommand(cc);
            }

            if (cc.Command is EditJoinSegmentsCommand)
            {
                return OnEditJoinSegmentsCommand(cc);
            }

            if (cc.Command is EditSplitSegmentCommand)
            {
                return OnEditSplitSegmentCommand(cc);
            }

            if (cc.Command is ToolsSpellCheckIgnoredWordsDialogCommand)
            {
                return OnToolsSpellCheckIgnoredWordsDialogCommand(cc);
            }

            if (cc.Command is ToolsSpellCheckWhileTypingCommand)
            {
                return OnToolsSpellCheckWhileTypingCommand(cc);
            }

            if (cc.Command is ViewOpenSuggestionsPaneCommand)
            {
                return OnViewOpenSuggestionsPaneCommand(cc);
            }

            if (cc.Command is ToolsSuggestStringsCommand)
            {
                return OnToolsSuggestStringsCommand(cc);
            }

            return base.OnCommand(cc);
        }

        /// <summary>
        /// Opens the suggestions pane where the root editor docks its panes, showing the selected
        /// segment's suggestions.
        /// </summary>
        protected virtual bool OnViewOpenSuggestionsPaneCommand(CommandContext cc)
        {
            // Without an MDI root the command is reported as not handled. OnViewOpenPaneCommand
            // receives both update and execute calls; suggestions are loaded only on execution.
            MdiEditor root = RootEditor as MdiEditor;
            if (root == null)
            {
                return false;
            }
            root.OnViewOpenPaneCommand(cc, "Suggestions", DockStyle.Right, true);
            if (!cc.InUpdate)
            {
                PaneView.LoadSuggestions();
            }
            return true;
        }

        /// <summary>
        /// Looks the rows of the page up in the translation memory again; enabled while there is one.
        /// </summary>
        protected virtual bool OnToolsSuggestStringsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = TranslationMemory != null;
                return true;
            }
            // Starts one background lookup per row of the current page; results arrive in
            // bw_RunWorkerCompleted.
            CacheSuggestions();
            return true;
        }

        #region OnToolsSpellCheckWhileTypingCommand

        /// <summary>
        /// Disabled without a target language; the short-circuit matters because CanSpellCheck
        /// throws when TargetLanguage is null. Checked shows the persisted setting only when
        /// enabled, and execution flips and persists it.
        /// </summary>
        protected virtual bool OnToolsSpellCheckWhileTypingCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = TargetLanguage != null && CanSpellCheck;
                cc.Checked = cc.Enabled && TorbeTraSpellCheckEnabled;
            }
            else
            {
                TorbeTraSpellCheckEnabled = !TorbeTraSpellCheckEnabled;
            }
            return true;
        }

        #endregion
        #region OnToolsSpellCheckIgnoredWordsDialogCommand

        /// <summary>
        /// The dialog edits a copy built from the current list's string form; it is assigned back
        /// only on OK, so Cancel leaves the live list untouched.
        /// </summary>
        protected virtual bool OnToolsSpellCheckIgnoredWordsDialogCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
            }
            else
            {
                using (IgnoredWordsDialog ignoredWordsDialog = new IgnoredWordsDialog())
                {
                    IgnoredWordsDictionary ignoreWordsDictionary = new IgnoredWordsDictionary(IgnoredWords.ToString());

                    ignoredWordsDialog.IgnoredWordsDictionary = ignoreWordsDictionary;
                    DialogResult result = ignoredWordsDialog.Run(this);

                    if (result == DialogResult.OK)
                    {
                        IgnoredWords = ignoreWordsDictionary;
                    }
                }
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Joins the selected cells in both grids within one operation, target first, then source.
        /// Each RemoveBlank change is built from the CellsToDelete of the join change before it, so
        /// the rows emptied by a join are removed in the same operation.
        /// </summary>
        protected virtual bool OnEditJoinSegmentsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = TargetSegmentTable.SelectedRows.Count > 1 ||
                       SourceSegmentTable.SelectedRows.Count > 1;
            }
            else
            {
                Operation operation = StartOperation(cc.OperationName);

                JoinAlignFileEditorChange targetJoin = new JoinAlignFileEditorChange(TargetSegmentTable.SelectedCells);
                operation.AddChange(targetJoin);

                RemoveBlankAlignFileEditorChange targetRemoveBlank = new RemoveBlankAlignFileEditorChange(targetJoin.CellsToDelete);
                operation.AddChange(targetRemoveBlank);

                JoinAlignFileEditorChange sourceJoin = new JoinAlignFileEditorChange(SourceSegmentTable.SelectedCells);
                operation.AddChange(sourceJoin);

                RemoveBlankAlignFileEditorChange sourceRemoveBlank = new RemoveBlankAlignFileEditorChange(sourceJoin.CellsToDelete);
                operation.AddChange(sourceRemoveBlank);

                operation.Run();
            }
            return true;
        }

        protected virtual bool OnEditSplitSegmentCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = TargetSegmentTable.SelectedRows.Count == 1 ||
                             SourceSegmentTable.SelectedRows.Count == 1;
            }
            else
            {
                throw new NotSupportedException();
            }
            return true;
        }

        /// <summary>
        /// The argument is the status a menu item stands for, Untranslated when null. On update
        /// each item is checked when it equals the file's current status, all are disabled while
        /// the file is SentForTranslation, and the item list is built from the
        /// TranslationProperties codes when requested. Execution records the status and saves at
        /// once; with no current URL nothing happens.
        /// </summary>
        protected virtual bool OnMenuTranslationStatusCommand(CommandContext cc)
        {
            if (CurrentUrl == null)
            {
                return true;
            }

            FileTranslationStatus newStatus = (FileTranslationStatus) cc.Argument 
                                              ?? FileTranslationStatus.Untranslated;
            FileTranslationStatus currentStatus = Project.GetTranslationStatus(CurrentUrl) 
                                                  ?? FileTranslationStatus.Untranslated;

            if (cc.InUpdate)
            {
                cc.Enabled = !FileTranslationStatus.SentForTranslation.Equals(currentStatus);
                cc.Checked = newStatus.Equals(currentStatus);
                cc.Value = currentStatus;

                if (cc.LoadNewItems)
                {
                    DialogItemList items = new DialogItemList();
                    foreach (KeyValuePair<string, string> kvp in TranslationPropertiesDialogPage.TranslationProperties)
                    {
                        items.Add(new DialogItem(
                                      FileTranslationStatus.StatusWithCode(kvp.Key),
                                      kvp.Value));
                    }
                    cc.Items = items;
                }
            }
            else
            {
                Project.SetTranslationStatus(CurrentUrl, newStatus);
                Save();
            }
            return true;
        }

        /// <summary>
        /// Picks the editor for a URL by precedence: office and rtf extensions; an OpenAs of "text"
        /// (no editor); for .xml with no OpenAs, the sniffed XML type or a neighbouring XLIFF file;
        /// topic OpenAs values and topic, snippet or master-page extensions; other OpenAs values;
        /// XLIFF and string-file extensions; frame files; images; index and concept maps. Null
        /// means no translation editor applies, and the first matching rule wins.
        /// </summary>
        public static Editor CreateEditor(IUrl url, LingoProject project)
        {
            if (url.HasExtensionIn(LingoProject.OfficeDocumentExtensionList))
            {
                return new LingoOfficeFrameEditor(project);
            }

            if(url.HasExtensionIn("rtf"))
            {
                return new LingoOfficeFrameEditor(project);
            }

            if(url.OpenAs == "text")
            {
                return null;
            }

            KnownXmlFileType fileType;
            
            // Only .xml files without an OpenAs value are sniffed; an undefined type ends the
            // search with null instead of trying later rules.
            if(url.OpenAs == null
                 && url.HasExtensionIn("xml"))
            {
                fileType = XmlDocumentWrapper.GetFileType(url);

                if (fileType == KnownXmlFileType.Undefined)
                {
                    return null;
                }

                if (fileType == KnownXmlFileType.XhtmlFile)
                {
                    return new LingoTopicEditor(project);
                }
                
                if (fileType == KnownXmlFileType.HtmlFile)
                {
                    return new LingoTopicEditor(project);
                }

                if (fileType == KnownXmlFileType.OfficeDocumentMHtml)
                {
                    return new LingoOfficeFrameEditor(project);
                }

                if (fileType == KnownXmlFileType.OfficeDocumentXml)
                {
                    return new LingoOfficeFrameEditor(project);
                }

                // For other XML types, a file at this URL with the XLIFF extension added selects
                // the XLIFF editor; otherwise selection continues below.
                if(url.AddExtension(XliffFile.Extension).DoesFileExist())
                {
                    return new LingoXliffEditor(project);
                }
            }

            string openAs = url.OpenAs;
            if (!string.IsNullOrEmpty(openAs))
            {
                if (new StringList(CatapultTopicFile.ExtensionList, ';').Contains(openAs))
                {
                    return new LingoTopicEditor(project);
                }
            }
            if (url.HasExtensionIn(CatapultTopicFile.ExtensionList)
                || url.HasExtensionIn(CatapultSnippetFile.ExtensionList)
                || url.HasExtensionIn(CatapultMasterPageFile.ExtensionList))
            {
                return new LingoTopicEditor(project);
            }

            // OpenAs values naming string-based file types open in the XLIFF editor; the lists are
            // tested in order, so a value in the first list never reaches the second.
            if (!string.IsNullOrEmpty(openAs))
            {
                if(openAs == CatapultTargetFile.Extension
                    || openAs == CatapultSkinFile.Extension
                    || openAs == CatapultVariableSetFile.Extension
                    || openAs == CatapultSearchFilterSetFile.Extension
                    || openAs == CatapultTocFile.Extension
                    || openAs == CatapultBrowseSequenceFile.Extension
                    || openAs == CatapultGlossaryFile.Extension
                    || openAs == CatapultAutoIndexFile.Extension
                    || openAs == CatapultSynonymFile.Extension
                    || openAs == CatapultIndexLinkFile.Extension
                    || openAs == "mimov"
                    || openAs == "mcnews"
                    || openAs == "mcdraw"
                    || openAs == "mcstrings"
                    || openAs == "miprj"
                    || openAs == "resx"
                    || openAs == "txt"
                    || openAs == "rtf"
                    || openAs == CatapultCssFile.Extension
                    || openAs == XliffFile.Extension)
                {
                    return new LingoXliffEditor(project);
                }

                // these override the OpenAs setting and open in Word
                if (openAs == "doc"
                    || openAs == "docx"
                    || openAs == "rtf"
                    || openAs == "ppt"
                    || openAs == "pptx"
                    || openAs == "mif"
                    || openAs == "fm"
                    || openAs == "book")
                {
                    return new LingoOfficeFrameEditor(project);
                }

                if (openAs == CatapultPageLayoutFile.Extension)
                {
                    return new LingoXliffEditor(project);
                }
            }

            if (url.HasExtensionIn(XliffFile.ExtensionList))
            {
                return new LingoXliffEditor(project);
            }
            if (url.HasExtensionIn("txt;resx;flbrs;blbrs;fltar;bltar;flvar;blvar;flsfs;blsfs;fltoc;bltoc;flbrs;blbrs;flglo;blglo;flaix;blaix;miprj;mimov")
                || url.HasExtensionIn(CatapultAutoIndexFile.ExtensionList)
                || url.HasExtensionIn(CatapultSynonymFile.ExtensionList)
                || url.HasExtensionIn(CatapultIndexLinkFile.ExtensionList)
                || url.HasExtensionIn(CatapultSkinFile.ExtensionList)
                || url.HasExtensionIn(CatapultCssFile.ExtensionList)
                || url.HasExtensionIn(CatapultPageLayoutFile.ExtensionList))
            {
                return new LingoXliffEditor(project);
            }
            if (url.HasExtensionIn("mif;fm;book"))
            {
                return new LingoOfficeFrameEditor(project);
            }

            // Images qualify only when a file-property file exists for them; with no segments
            // counted by the project the result is null rather than trying later rules.
            if (url.HasExtensionIn(LingoProject.ImageExtensionList)
                && FileSystem.Shared.GetFilePropertyFile(url).DoesFileExist())
            {
                if (project.LookupSegmentCount(url) != 0)
                {
                    return new LingoPictureEditor(project);
                }
                else
                {
                    return null;
                }
            }
            if (openAs == LingoIndexStringMap.Extension
                || url.HasExtensionIn(LingoIndexStringMap.ExtensionList))
            {
                return new LingoIndexEditor(project);
            }
            if (openAs == LingoConceptStringMap.Extension
                 || url.HasExtensionIn(LingoConceptStringMap.ExtensionList))
            {
                return new LingoConceptEditor(project);
            }
            return null;
        }

        #region Loading data

        /// <summary>
        /// Columns are added only when missing, so later loads keep existing columns and their
        /// widths. The source grid gets a visible SortOrder and a read-only Source column; the
        /// target grid a hidden SortOrder, an editable Translation column and a SegmentStatus
        /// column that find skips. Both text columns share one wrapping style with the view's font.
        /// </summary>
        protected override void LoadColumns(GridViewPaneView view)
        {
            LoadSortOrderColumn(SourceSegmentTable, true);
            LoadSortOrderColumn(TargetSegmentTable);

            DataGridViewCellStyle wrapStyle = new DataGridViewCellStyle
            {
                WrapMode = DataGridViewTriState.True,
                Font = view.DefaultCellStyle.Font
            };

            if (SourceSegmentTable.Columns["Source"] == null)
            {
                var column = new DataGridViewTextBoxColumn
                                 {
                                     DefaultCellStyle = wrapStyle,
                                     HeaderText = XmlLanguageManager.Shared.GetName(SourceLanguage),
                                     Name = "Source",
                                     Resizable = DataGridViewTriState.True,
                                     AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                     ReadOnly = true,
                                     SortMode = DataGridViewColumnSortMode.Automatic,
                                     
                                 };

                (SourceSegmentTable).SetSearchable(column, true);
                SourceSegmentTable.Columns.Add(column);
            }

            if (TargetSegmentTable.Columns["Translation"] == null)
            {
                var column = new DataGridViewTextBoxColumn
                                 {
                                     DefaultCellStyle = wrapStyle,
                                     HeaderText = XmlLanguageManager.Shared.GetName(TargetLanguage),
                                     Width = TargetSegmentTable.Width - 100,
                                     Name = "Translation",
                                     Resizable = DataGridViewTriState.True,
                                     AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                                     SortMode = DataGridViewColumnSortMode.Automatic,

                                 };

                (TargetSegmentTable).SetSearchable(column, true);
                TargetSegmentTable.Columns.Add(column);
            }

            if (TargetSegmentTable.Columns["SegmentStatus"] == null)
            {
                var column = new DataGridViewTextBoxColumn
                                 {
                                     DefaultCellStyle = wrapStyle,
                                     HeaderText = "Status",
                                     Name = "SegmentStatus",
                                     Width = 100,
                                     ValueType = typeof (SegmentStatus),
                                     Resizable = DataGridViewTriState.False,
                                     AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                                     SortMode = DataGridViewColumnSortMode.Automatic,
                                 };

                (TargetSegmentTable).SetSearchable(column, false);
                TargetSegmentTable.Columns.Add(column);
            }
        }

        /// <summary>
        /// Rows whose XML node carries any diff status are shown as Untranslated; the display index
        /// is converted to a source index here, which SetSourceRowStatus converts back for
        /// highlighting.
        /// </summary>
        protected virtual void LoadDiff(XmlNode node, DataGridViewRow row)
        {
            XmlDiffStatus diffStatus = XmlNodeWrapper.GetDiffStatus(node);

            if(diffStatus != XmlDiffStatus.None)
            {
                this.SetSourceRowStatus(
                    TargetSegmentTable.DisplayIndex2SrcIndex(row.Index),
                    SegmentStatus.Untranslated);
            }
        }

        protected void LoadSortOrderColumn(GridViewPaneView view)
        {
            LoadSortOrderColumn(view, false);
        }

        /// <summary>
        /// SortOrder holds each row's position in the whole file (see SpawnNewRow), is excluded
        /// from find, and is registered as a unique key column; SortOnOpened sorts both grids by
        /// it.
        /// </summary>
        protected void LoadSortOrderColumn(GridViewPaneView view, bool visible)
        {
            DataGridViewCellStyle styleNum = new DataGridViewCellStyle
                                                 {Alignment = DataGridViewContentAlignment.MiddleRight};

            if (view.Columns["SortOrder"] == null)
            {
                var column = new DataGridViewTextBoxColumn
                                 {
                                     DefaultCellStyle = styleNum,
                                     HeaderText = "",
                                     Name = "SortOrder",
                                     Resizable = DataGridViewTriState.True,
                                     AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
                                     ReadOnly = true,
                                     Visible = visible,
                                     Width = 40,
                                     SortMode = DataGridViewColumnSortMode.Automatic,
                                     ValueType = typeof(int),
                                 };

                (view).SetSearchable(column, false);

                view.UniqueKeyColumns.Add(column.Name);

                view.Columns.Add(column);
            }
        }

        #endregion

        #region Translation memory methods

        /// <summary>
        /// Starts one suggestion lookup for a row. Cached suggestions for an equal segment are
        /// preloaded into the worker's Results, and the completion handler is subscribed before the
        /// worker starts.
        /// </summary>
        protected void CacheSuggestions(int rowIndex, ITokenizedString segment)
        {
            var bw = new SuggestionBackgroundWorker(
                this.TranslationMemory,
                rowIndex, SourceLanguage, segment, TargetLanguage);
            
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;

            IList<ITranslationSuggestion> suggestions;
            if (TranslationCache.TryGetValue(segment, out suggestions)
                && suggestions.Count > 0)
            {
                bw.Results.AddRange(suggestions);
            }

            base.StartBackgroundWorker(bw);
        }

        /// <summary>
        /// Does nothing without a translation memory; otherwise one worker per row of the current
        /// page, which GoToPage aborts on a page change.
        /// </summary>
        protected void CacheSuggestions()
        {
            if (TranslationMemory == null)
            {
                return;
            }

            foreach (var kvp in this.SourceSegments)
            {
                ITokenizedString segment = kvp.Value;
                int rowIndex = kvp.Key.Index;

                CacheSuggestions(rowIndex, segment);
            }
        }

        /// <summary>
        /// Per finished lookup: results are ignored when the grids are gone or the row index no
        /// longer exists, then merged into TranslationCache without duplicates. The first
        /// suggestion decides the proposed status: rank 100 or more gives Accepted, less gives
        /// Incomplete, and no suggestions gives Untranslated. Rows marked Correct keep their text
        /// and status.
        /// </summary>
        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (TargetSegmentTable == null)
            {
                return;
            }

            SuggestionBackgroundWorker bw = (SuggestionBackgroundWorker) sender;
            if (bw.RowIndex >= TargetSegmentTable.RowCount)
            {
                return;
            }

            IList<ITranslationSuggestion> suggestions = bw.Results;
            SegmentStatus originalStatus = (SegmentStatus?) GetRowColumn(bw.RowIndex, "SegmentStatus")
                                           ?? SegmentStatus.Untranslated;

            if (suggestions != null)
            {
                if (TranslationCache.ContainsKey(bw.Segment))
                {
                    suggestions =
                        TranslationCache[bw.Segment].Union(suggestions).ToList();
                }
                TranslationCache[bw.Segment] = suggestions;

                if (suggestions.Count > 0)
                {
                    ITranslationSuggestion ts = suggestions[0];

                    SegmentStatus newStatus = (ts.Rank >= 100)
                        ? SegmentStatus.Accepted
                        : SegmentStatus.Incomplete;

                    if (originalStatus != SegmentStatus.Correct)
                    {
                        // Auto-fill needs the rank to reach AcceptFuzzyThreshold and the row's
                        // translation to still equal its source, so typed translations are not
                        // overwritten. E.g. threshold 95 and a first suggestion ranked 97 on an
                        // untouched row: the suggestion fills it and the status becomes
                        // Incomplete, since 97 is below 100.
                        if ((ts.Rank >= AcceptFuzzyThreshold)
                            &&
                            GetRowColumn(bw.RowIndex, "Source").Equals(GetRowColumn(bw.RowIndex, "Translation")))
                        {
                            SetAcceptableTranslation(bw.RowIndex, ts);
                        }

                        this.SetProposedStatus(bw.RowIndex, originalStatus, newStatus);
                    }
                }
                else
                {
                    this.SetProposedStatus(bw.RowIndex, originalStatus, SegmentStatus.Untranslated);
                }
            }
            else
            {
                this.SetProposedStatus(bw.RowIndex, originalStatus, SegmentStatus.Untranslated);
            }

            // Refreshes the suggestions pane when the finished row is selected.
            if (TargetSegmentTable.Rows[bw.RowIndex].Selected)
            {
                PaneView.LoadSuggestions();
            }
        }


        /// <summary>
        /// Writes the suggestion's target text, with the row's current tokens applied, while the
        /// target grid's DisableOperations counter is raised. SetRowColumn returns the trimmed
        /// display string, which SetPath applies to the row's Translation cell; the counter is
        /// lowered in finally even if a step throws.
        /// </summary>
        protected virtual void SetAcceptableTranslation(int rowIndex, ITranslationSuggestion suggestion)
        {
            try
            {
                TargetSegmentTable.DisableOperations++;

                object o = SetRowColumn(
                    rowIndex,
                    "Translation",
                    (GetRowColumn(rowIndex, "Translation") as TokenizedString)
                    .ApplyTokensTo(suggestion.TargetSegment));

                TargetSegmentTable.SetPath(
                    new PropertyPath("row", rowIndex, "attribute", "Translation"),
                    o);
            }
            finally
            {
                TargetSegmentTable.DisableOperations--;
            }
        }

        /// <summary>
        /// Never changes a Correct row and skips unchanged statuses; stale row indexes beyond the
        /// grid are ignored. The write goes through SetRowColumn with DisableOperations raised, the
        /// same way as the auto-fill.
        /// </summary>
        protected virtual void SetProposedStatus(int rowIndex, SegmentStatus currentStatus, SegmentStatus newStatus)
        {
            if (rowIndex >= TargetSegmentTable.RowCount)
            {
                return;
            }

            if (currentStatus == SegmentStatus.Correct || currentStatus == newStatus)
            {
                // Don't update.
                return;
            }

            try
            {
                TargetSegmentTable.DisableOperations++;
                SetRowColumn(rowIndex, "SegmentStatus", newStatus);
            }
            finally
            {
                TargetSegmentTable.DisableOperations--;
            }
        }

        #endregion

        /// <summary>
        /// Falls back to the root editor's current project and computes Count before calling the
        /// base OnOpened, so PageCount is known by then.
        /// </summary>
        protected override void OnOpened()
        {
            if (Project == null)
            {
                Project = (LingoProject) RootEditor.GetCurrentProject();
            }

            InitCount();

            base.OnOpened();
        }

        #region Find and Replace

        /// <summary>
        /// Becoming active makes this editor the target of the shared find-and-replace panes;
        /// closing clears that target.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            FindAndReplacePaneViews.CurrentFindAndReplaceable = this;
            base.OnEnter(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            FindAndReplacePaneViews.CurrentFindAndReplaceable = null;
            base.OnClosed(e);
        }

        /// <summary>
        /// A URL tagged with a database wrapper shares that wrapper without owning it; otherwise
        /// the file is loaded through LINQ to XML and its root's XML text is passed with the URL to
        /// XmlDocumentWrapper.Load to fill Document.
        /// </summary>
        protected override void OpenDocument(IUrl url)
        {
            if (url.Tag is IDatabaseWrapper)
            {
                DatabaseWrapper = url.Tag as IDatabaseWrapper;
                OwnsDatabaseWrapper = false;
            }
            else
            {
                XDocument searchDocument = XmlKit.ExtensionMethods.Load(new XDocument(), url);
                Document = new XmlDocument();
                XmlDocumentWrapper.Load(Document, url, searchDocument.Root.ToString());
            }
        }

        /// <summary>
        /// Numbers each new row by its position in the whole file: e.g. on page index 2 (offset
        /// 200) with 5 rows already in the grid, the new row gets SortOrder 205.
        /// </summary>
        protected override DataGridViewRow SpawnNewRow()
        {
            DataGridViewRow newRow = base.SpawnNewRow();
            newRow.Cells["SortOrder"].Value = Offset + GridView.RowCount;
            return newRow;
        }

        /// <summary>
        /// Temporarily points GridView at another grid so the base row factory and the numbering
        /// use that grid's rows; finally restores GridView even if spawning throws.
        /// </summary>
        protected DataGridViewRow SpawnNewRow(GridViewPaneView pv)
        {
            GridViewPaneView tmp = GridView;
            try
            {
                GridView = pv;
                return SpawnNewRow();
            }
            finally
            {
                GridView = tmp;
            }
        }

        /// <summary>
        /// Sorting both grids ascending by SortOrder puts source and target rows at matching
        /// indexes, which the index-based pairing of rows throughout this class depends on.
        /// </summary>
        protected override void SortOnOpened()
        {
            SourceSegmentTable.Sort(SourceSegmentTable.Columns["SortOrder"], ListSortDirection.Ascending);
            TargetSegmentTable.Sort(TargetSegmentTable.Columns["SortOrder"], ListSortDirection.Ascending);
        }

        ///<summary>
        ///Computes the count of the number of segments 
        ///that are to be displayed in a file.
        ///</summary>
        protected virtual void InitCount()
        {
            if (Project == null)
            {
                return;
            }
            Count = Project.LookupSegmentCount(CurrentUrl);
        }

        public override string ComputeTitleFile()
        {
            return Project.GetDisplayName(CurrentUrl);
        }

        public override void SetColumn(XmlNode root, string attribute, string value)
        {
            base.SetColumn(root, attribute, value);
        }

        /// <summary>
        /// Status and translation live in the target grid's cells. SegmentStatus sets both Value
        /// and Tag, with null becoming Untranslated. Translation stores the tokenized string (plain
        /// strings are wrapped) in Tag and returns its trimmed display text; writing the selected
        /// row also updates the editor control. Other attributes go to the base.
        /// </summary>
        protected override object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
        {
            if (attribute == "SegmentStatus")
            {
                SegmentStatus status = (SegmentStatus?) value ?? SegmentStatus.Untranslated;
                TargetSegmentTable[attribute, index].Value = status;
                TargetSegmentTable[attribute, index].Tag = status;
                return status;
            }
            if (attribute == "Translation")
            {
                ITokenizedString tstring;
                if (value is ITokenizedString)
                {
                    tstring = value as ITokenizedString;
                }
                else
                {
                    tstring = new TokenizedString(value as string);
                }

                TargetSegmentTable[attribute, index].Tag = tstring;

                if (TargetSegmentTable.Rows[index].Selected)
                {
                    NewTranslation = tstring;
                }

                return tstring.DisplayString.TrimEnd();
            }
            return base.SetRowColumn(index, attribute, rootpath, value);
        }

        public override object GetColumn(XmlNode root, string attribute)
        {
            return base.GetColumn(root, attribute);
        }

        /// <summary>
        /// Reads what SetRowColumn stored. All three attributes are bounds-checked against the
        /// source grid's row count; outside it, or with no Tag, the result is an empty string or
        /// Untranslated instead of an exception, e.g. index -1, or index 100 on a 100-row page.
        /// </summary>
        protected override object GetRowColumn(int index, string attribute, PropertyPath rootpath)
        {
            bool isOutOfBounds = index >= SourceSegmentTable.RowCount || index < 0;

            if (attribute == "Source")
            {
                if (isOutOfBounds)
                {
                    return TokenizedString.Empty;
                }

                return SourceSegmentTable[attribute, index].Tag as ITokenizedString ?? TokenizedString.Empty;
            }

            if (attribute == "Translation")
            {
                if (isOutOfBounds)
                {
                    return TokenizedString.Empty;
                }
                return TargetSegmentTable[attribute, index].Tag as ITokenizedString ?? TokenizedString.Empty;
            }

            if (attribute == "SegmentStatus")
            {
                if (isOutOfBounds)
                {
                    return SegmentStatus.Untranslated;
                }

                return (SegmentStatus) (TargetSegmentTable[attribute, index].Tag ?? SegmentStatus.Untranslated);
            }

            return base.GetRowColumn(index, attribute, rootpath);
        }

        public override object GetDisplayColumn(XmlNode root, string attribute)
        {
            return base.GetDisplayColumn(root, attribute);
        }

        public bool SupportsReplace
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Resets both counts; with a database wrapper it runs the registry filter (default "*")
        /// and takes SearchResultCount from the wrapper's full count, while SearchResultFullCount
        /// stays 0.
        /// </summary>
        protected override void Search()
        {
            SearchResultFullCount = 0;
            SearchResultCount = 0;
            if (DatabaseWrapper != null)
            {
                string filter = Registry.GetString("Filter", "*");

                DatabaseDocument = DatabaseWrapper.Search(filter);
                SearchResultCount = DatabaseWrapper.LastFullCount;
            }
        }

        /// <summary>
        /// Opens the file, then searches the source grid against the project's source URL and the
        /// target grid against the file's own URL. FindingInFiles is set on both grids for the
        /// duration and reset in finally.
        /// </summary>
        public override void FindInFile(Url url, FindAndReplaceContext context)
        {
            try
            {
                SourceSegmentTable.FindingInFiles = true;
                TargetSegmentTable.FindingInFiles = true;

                Open(url);

                SourceSegmentTable.FindAll(Project.GetSourceUrl(url), context);
                TargetSegmentTable.FindAll(url , context);
            }
            finally
            {
                SourceSegmentTable.FindingInFiles = false;
                TargetSegmentTable.FindingInFiles = false;
            }
        }

        /// <summary>
        /// The first element of the find selection's path names the grid: 1 for source, 2 for
        /// target.
        /// </summary>
        protected override void SelectFromUrl(IUrl url)
        {
            if (url.Tag is FindSelection)
            {
                FindSelection fs = url.Tag as FindSelection;

                int gridViewNum = fs.NodeRange.FromPath[0];
                LingoGridViewPaneView grid = null;
                if(gridViewNum == 1)
                {
                    grid = SourceSegmentTable;
                }
                else if (gridViewNum == 2)
                {
                    grid = TargetSegmentTable;
                }

                DataGridViewCell cell = grid.CellFromSelection(fs);

                grid.HighlightFindSelection(cell, fs);
            }
            else
            {
                base.SelectFromUrl(url);
            }
        }

        #region IFindAndReplaceable Members

        private FindSelection mCurrentFindSelection;

        /// <summary>
        /// Stores a clone of the given selection and marks it replaceable only when the current
        /// grid's selected segment control supports replace, so setting a non-null value requires
        /// CurrentFindGrid.
        /// </summary>
        private FindSelection CurrentFindSelection
        {
            get
            {
                return mCurrentFindSelection;
            }
            set
            {
                if (value == null)
                {
                    mCurrentFindSelection = null;
                }
                else
                {
                    mCurrentFindSelection = value.Clone();
                    mCurrentFindSelection.CanReplace = CurrentFindGrid.SelectedSegmentControl.SupportsReplace;
                }
            }
        }

        public override IFindAndReplaceable GetFindAndReplaceable()
        {
            return this;
        }

        /* Helper members in case we don't want to use the selected 
         * segment control to do the find and replace operation.  
         * This comes in handy for Find Next/Find Prev.
         */

        private LingoGridViewPaneView CurrentFindGrid { get; set; }

        /// <summary>
        /// Set when a search starts in a grid; cleared once FindNextInCurrentPage moves to the
        /// other grid, so each page is searched in at most two grids.
        /// </summary>
        private bool InFirstFindGrid { get; set; }

        /// <summary>
        /// Anything other than the source grid, including null, switches to the source grid.
        /// </summary>
        public void SwapCurrentFindGrids()
        {
            if (CurrentFindGrid == SourceSegmentTable)
            {
                CurrentFindGrid = TargetSegmentTable;
            }
            else
            {
                CurrentFindGrid = SourceSegmentTable;
            }
        }

        public void ClearCurrentFindSelection()
        {
            CurrentFindSelection = null;
            SourceSegmentTable.ClearCurrentFindSelection();
            TargetSegmentTable.ClearCurrentFindSelection();
        }

        public IFindAndReplaceable NextFindAndReplaceable
        {
            get
            {
                return null;
            }
            set
            {
                // Find and replace should not have a next one
            }
        }

        public FindSelection GetCurrentFindSelection()
        {
            FindSelection fs = new FindSelection();

            fs.Phrase = mLingoEditorPaneView.TargetSegmentEditor.TextBox.Selection.Text;
            fs.Length = fs.Phrase.Length;

            return fs;
        }

        /// <summary>
        /// Track a multi-page find: set on the first Find call and cleared when the search returns
        /// to its starting page, so the next Find starts a fresh cycle.
        /// </summary>
        private int? StartingFindPage { get; set; }
        private int? CurrentFindPage { get; set; }

        /// <summary>
        /// Searches the current page first (source grid, then target), then the following pages in
        /// order, wrapping from the last to page 0, until a hit or the starting page. E.g. starting
        /// on page index 1 of 3 it tries 1, 2, 0 and stops before 1 again. Declining the save
        /// prompt ends the search; a miss everywhere resets the page tracking and returns null.
        /// </summary>
        public FindSelection Find(FindAndReplaceContext fc)
        {
            FindSelection fs;

            if (!StartingFindPage.HasValue)
            {
                StartingFindPage = CurrentPage;
                CurrentFindPage = CurrentPage;
            }

            fs = FindNextInCurrentPage(fc);
            if (fs != null)
            {
                return CurrentFindSelection;
            }

            // Otherwise, move to the next page, after checking for changes on the current page. A
            // file without segments has no pages and counts as one, so the search ends here.
            CurrentFindPage = (CurrentFindPage.Value + 1) % Math.Max(PageCount, 1);

            while (CurrentFindPage != StartingFindPage)
            {
                if (!ShouldNavigateAfterCheckChanges())
                {
                    return CurrentFindSelection;
                }

                GoToPage(CurrentFindPage.Value);
                // Clearing the grid makes the search on the new page start in the source grid.
                CurrentFindGrid = null;
                fs = FindNextInCurrentPage(fc);
                if (fs != null)
                {
                    return CurrentFindSelection;
                }
                CurrentFindPage = (CurrentFindPage + 1) % PageCount;
            }

            StartingFindPage = null;
            CurrentFindPage = null;
            return CurrentFindSelection;
        }

        /// <summary>
        /// On a miss in the first grid it swaps to the other grid once and retries; InFirstFindGrid
        /// prevents a second swap. A hit also advances the selected segment control's own find, and
        /// the result becomes CurrentFindSelection.
        /// </summary>
        private FindSelection FindNextInCurrentPage(FindAndReplaceContext fc)
        {
            if (CurrentFindGrid == null)
            {
                CurrentFindGrid = SourceSegmentTable;
                InFirstFindGrid = true;
            }

            FindSelection fs = CurrentFindGrid.Find(fc);
            if (fs == null && InFirstFindGrid)
            {
                SwapCurrentFindGrids();
                InFirstFindGrid = false;
                return FindNextInCurrentPage(fc);
            }

            if (fs != null)
            {
                CurrentFindGrid.SelectedSegmentControl.Find(fc);
            }

            CurrentFindSelection = fs;
            return CurrentFindSelection;
        }

        /// <summary>
        /// Replaces in the current grid's selected segment control inside one named operation, then
        /// clears that grid's find selection; a current find grid must already be set by a find or
        /// a click.
        /// </summary>
        public void Replace(FindAndReplaceContext fc)
        {
            Operation op = StartOperation(String.Format("Replace \"{0}\"", fc.Phrase));

            CurrentFindGrid.SelectedSegmentControl.Replace(fc);
            CurrentFindGrid.ClearCurrentFindSelection();

            op.TryRunWithUI();
        }

        /// <summary>
        /// Replaces on the current page inside one operation. With more than one page,
        /// find-in-files always continues through all pages; otherwise the user picks all pages
        /// (Yes), this page only (No) or nothing (Cancel, which returns 0). The all-page pass
        /// visits every other page once, wrapping from last to first, and returns the total count
        /// over the pages visited.
        /// </summary>
        public int ReplaceAll(FindAndReplaceContext fc)
        {
            // First, handle all the replacements in the current page

            // If we have multiple pages, make sure we want to continue.
            bool replaceAllInAllRows = false;
            if (PageCount > 1 )
            {
                if (fc.FindingInFiles)
                {
                    replaceAllInAllRows = true;
                }
                else
                {
                    // First, ask if the user wants to go through all the pages
                    StringBuilder msgbldr = new StringBuilder();
                    msgbldr.AppendLine("There are multiple pages in the editor. If you want to replace all " +
                          "occurences in every page, the file will be automatically saved after they " +
                          "are replaced and you will not be able to undo the changes.");
                    msgbldr.AppendLine();

                    msgbldr.AppendLine("Select 'Yes' to replace all occurences in all pages.");
                    msgbldr.AppendLine("Select 'No' to replace all occurences in the current page only.");
                    msgbldr.AppendLine("Otherwise select 'Cancel'.");

                    string msg = msgbldr.ToString();

                    DialogResult result = UA.ConfirmYesNoCancel(msg);
                    if (result == DialogResult.Cancel)
                    {
                        // the user didn't want to replace in the current page
                        return 0;
                    }
                    else if (result == DialogResult.Yes)
                    {
                        replaceAllInAllRows = true;
                    }
                }
            }

            int replacementCount = 0;

            // Do replacements on the current page.
            ClearCurrentFindSelection();
            Operation op = StartOperation(String.Format("Replace All \"{0}\"", fc.Phrase));

            replacementCount += this.SourceSegmentTable.ReplaceAll(fc);
            replacementCount += this.TargetSegmentTable.ReplaceAll(fc);

            op.TryRunWithUI();


            if (replaceAllInAllRows)
            {
                // Loop through all the pages and replace all the occurences

                int startingPage = CurrentPage;
                int nextPage = (startingPage + 1) % PageCount;
                // Counts only the page just processed: e.g. 3 replacements on page 1 force a save
                // before moving to page 2, a page with none moves on without saving, and a failed
                // save stops the pass.
                int localReplacementCount = replacementCount;

                while (nextPage != startingPage)
                {
                    if (localReplacementCount > 0)
                    {
                        if (!Save())
                        {
                            break;
                        }
                    }

                    GoToPage(nextPage);
                    CurrentFindGrid = null;

                    // reset the replacement count
                    localReplacementCount = 0;

                    localReplacementCount += this.SourceSegmentTable.ReplaceAll(fc);
                    localReplacementCount += this.TargetSegmentTable.ReplaceAll(fc);

                    replacementCount += localReplacementCount;

                    //goto next page
                    nextPage = (nextPage + 1) % PageCount;
                }
            }

            return replacementCount;
        }

        public bool OpenForFullTextSearch()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Forgets only the stored find selection; the page tracking used by Find is left as it is.
        /// </summary>
        public void SetStartFindSelection()
        {
            CurrentFindSelection = null;
        }

        #endregion
        #endregion
        #endregion
    }
}
