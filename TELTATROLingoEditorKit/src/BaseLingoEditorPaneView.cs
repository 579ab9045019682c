/*
 * Provides the shared behaviour of an editor pane that shows source segments and their
 * translations in two side-by-side grids with a text editor for each. The grids are kept in step:
 * sorting one reorders the other by each row's SortOrder cell, vertical scrolling and mouse-wheel
 * moves are mirrored, and paired rows get the same height. The protected Loading counter is the
 * shared guard that stops these handlers from triggering each other. Commands reach the pane
 * through OnCommand, which dispatches by command type to handlers for moving between rows,
 * inserting and copying translations and tags, spell checking, and adding terms to a termbase.
 * Uploads send source/translation pairs to the editor's translation memory and then rewrite the
 * editor's TranslationCache with exact and fuzzy suggestions, marking untranslated rows by colour.
 * Subclasses supply the two grids, Init, GetFirstResponder and HighlightRowStatus.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using TELTATRO.CoreKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.AppKit;
using TELTATRO.LexiconKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.GridViewEditorKit;

namespace TELTATRO.LingoEditorKit
{

    /// <summary>
    /// Abstract pane base. It is also an IComparer that orders grid rows by where rows with the
    /// same SortOrder sit in the opposite grid.
    /// </summary>
    public abstract class BaseLingoEditorPaneView : UserControl, ILingoEditorPaneView, IPaneView, IKeyRouter, IResponder, System.Collections.IComparer, ITokenizedSelectedTextProvider, ISelectedTextProvider, ICurrentWordContext
    {
        #region Data
        #endregion

        #region Constructor
        public BaseLingoEditorPaneView()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Dispose calls Dispose on this grid and clears it through the protected setter, so
        /// subclasses must allow null to be set.
        /// </summary>
        public abstract LingoGridViewPaneView SourceSegmentTable { get; protected set; }
        public abstract LingoGridViewPaneView TargetSegmentTable { get; protected set; }
        #endregion

        #region Methods

        public abstract void HighlightRowStatus(int rowIndex, SegmentStatus status);
        #endregion

        #region ILingoEditorPaneView Members

        /// <summary>
        /// Most members below use Editor without a null check. The pane therefore needs Editor set
        /// before commands, layout or key handling run, and this class gives subclasses only the
        /// protected setter for that.
        /// </summary>
        public abstract void Init(LingoEditor ed);
        #endregion

        #region IKeyRouter Members

        public abstract IResponder GetFirstResponder();

        /// <summary>
        /// Sends the key back through ProcessCmdKey, so the key gets the normal control handling
        /// first and then goes to the owning editor.
        /// </summary>
        public virtual bool PostProcessCmdKey(ref Message msg, Keys keyData)
        {
            return this.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Base key processing runs first. Only a key it leaves unhandled goes on to the editor
        /// that CommandRouter finds for this control. When no editor is found the key stays
        /// unhandled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool handled = base.ProcessCmdKey(ref msg, keyData);
            if (!handled)
            {
                Editor ed = CommandRouter.FindEditor(this);
                if (ed != null)
                    handled = ed.PostProcessCmdKey(ref msg, keyData);
            }
            return handled;
        }
        #endregion


        #region ILingoViewEditorPane Members
        protected LingoEditor Editor { get; set; }
        /// <summary>
        /// The editor also starts operations. Handlers call StartOperation before changing segments
        /// and call Run on the result afterwards.
        /// </summary>
        protected IOperationOriginator OperationOriginator { get { return this.Editor; } }
        protected LingoProject Project { get { return this.Editor == null ? null : this.Editor.Project; } }


        public TokenizedTextBoxView SourceSegmentEditor { get; protected set; }
        public TokenizedTextBoxView TargetSegmentEditor { get; protected set; }

        /// <summary>
        /// Returns null when there is no project. The setter ignores the value, so assignments have
        /// no effect unless a subclass overrides it.
        /// </summary>
        internal virtual string SourceLanguage
        {
            get
            {
                if (this.Project == null) return null;
                return this.Project.SourceLanguage;
            }
            set { }
        }

        /// <summary>
        /// Overwrite mode passed to BatchUploadController on every upload. The base value is
        /// NoChange, and subclasses can override it.
        /// </summary>
        protected virtual OverwriteMode UploadSetting { get { return OverwriteMode.NoChange; } }
        internal virtual string TargetLanguage
        {
            get
            {
                if (this.Project == null) return null;
                return this.Project.Language;
            }
            set { }
        }

        /// <summary>
        /// The getter never returns null and falls back to TokenizedString.Empty when there is no
        /// source editor or it holds no string. The setter turns null into Empty and skips the
        /// write when the ComparisonString already matches. Any other write goes to
        /// SourceSegmentEditor without a null check.
        /// </summary>
        public virtual ITokenizedString Original
        {
            get
            {
                if (this.SourceSegmentEditor == null) return TokenizedString.Empty;
                ITokenizedString value = this.SourceSegmentEditor.TokenizedString;
                if (value == null) return TokenizedString.Empty;
                return value;
            }
            set
            {
                ITokenizedString v = value ?? TokenizedString.Empty;
                if (v.ComparisonString.Equals(this.Original.ComparisonString))
                    return;
                this.SourceSegmentEditor.TokenizedString = v;
            }
        }
        /// <summary>
        /// Yields "x-mif" only when the editor's current URL has one of
        /// FrameLingoProject.TranslationCandidateExtensions; otherwise null. Editor must be set.
        /// </summary>
        protected string Restype
        {
            get
            {
                if (Editor.CurrentUrl.HasExtensionIn(FrameLingoProject.TranslationCandidateExtensions))
                    return "x-mif";
                return null;
            }
        }
        /// <summary>
        /// Cached translation. Once it is non-null, NewTranslation returns it without reading the
        /// target editor again, so changes made directly in the editor are not seen until this
        /// field is replaced.
        /// </summary>
        protected ITokenizedString mTranslation;
        /// <summary>
        /// The getter fills the cache from the target editor on first read. A missing editor or a
        /// null editor string yields Empty, and Empty is not cached. The setter skips the write
        /// only when the cached value equals the new one. Otherwise it stores the value in both the
        /// cache and the target editor, whose null check is not made here.
        /// </summary>
        public virtual ITokenizedString NewTranslation
        {
            get
            {
                if (this.mTranslation != null)
                    return this.mTranslation;
                if (this.TargetSegmentEditor == null) return TokenizedString.Empty;
                this.mTranslation = this.TargetSegmentEditor.TokenizedString;
                if (this.mTranslation == null) return TokenizedString.Empty;
                return this.mTranslation;
            }
            set
            {
                if ((mTranslation != null) && mTranslation.Equals(value))
                    return;
                this.TargetSegmentEditor.TokenizedString = mTranslation = value;
            }
        }

        /// <summary>
        /// Without a project the threshold is 100.
        /// </summary>
        protected int AcceptFuzzyThreshold
        {
            get
            {
                if (this.Project == null) return 100;
                return this.Project.AcceptFuzzyThreshold;
            }
        }
        /// <summary>
        /// Row/segment pairs come from the editor. OnEditCopySourceCommand reads them by position
        /// with ElementAt, and UpdateCache scans them for fuzzy candidates.
        /// </summary>
        protected IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> SourceSegments { get { return Editor.SourceSegments; } }
        protected IEnumerable<KeyValuePair<DataGridViewRow, ITokenizedString>> TargetSegments { get { return Editor.TargetSegments; } }

        /// <summary>
        /// Row status is stored as a cell background colour. RowStatusByColor maps kExactMatchColor
        /// to Translated, kFuzzyMatchColor to Fuzzy, kApprovedColor to Approved, and every other
        /// colour to Untranslated, so these values must stay distinct.
        /// </summary>
        protected readonly System.Drawing.Color kUntranslatedColor = System.Drawing.Color.White;
        protected readonly System.Drawing.Color kExactMatchColor = System.Drawing.Color.FromArgb(255, 255, 88, 88);
        protected readonly System.Drawing.Color kFuzzyMatchColor = System.Drawing.Color.FromArgb(255, 255, 191, 191);
        protected readonly System.Drawing.Color kApprovedColor = System.Drawing.Color.FromArgb(255, 211, 211, 211);
        #endregion
        #region Base Method Overrides
        /// <summary>
        /// Only the source grid is disposed here. For the two text editors and the target grid the
        /// pane only drops its own references.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.SourceSegmentEditor != null)
                {
                    this.SourceSegmentEditor = null;
                }
                if (this.TargetSegmentEditor != null)
                {
                    this.TargetSegmentEditor = null;
                }
                if (this.SourceSegmentTable != null)
                {
                    this.SourceSegmentTable.Dispose();
                    this.SourceSegmentTable = null;
                }
                if (TargetSegmentTable != null)
                {
                    this.TargetSegmentTable = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hook for subclasses. The base adds no menu items.
        /// </summary>
        protected virtual void BuildContextMenu(ContextMenuStrip ms) { }
        #endregion

        /// <summary>
        /// Shows the selected segment's suggestions in the suggestions pane, when it is open.
        /// </summary>
        public virtual void LoadSuggestions()
        {
            // Looks for a pane named "Suggestions" in the root editor's dock. If there is no dock,
            // no such pane, or the pane holds some other view, nothing happens. Otherwise the view
            // gets the cached suggestions for Original, or an empty list when the cache has none.
            IPaneDock dock = this.Editor.RootEditor as IPaneDock;
            Pane pane = dock == null ? null : dock.FindPane("Suggestions");
            SuggestionsPaneView view = pane == null ? null : pane.View as SuggestionsPaneView;
            IList<ITranslationSuggestion> l;
            if (view != null)
                view.Load(this.Editor.TranslationCache.TryGetValue(this.Original, out l) ? l : new List<ITranslationSuggestion>());
        }
        /// <summary>
        /// Status is read from the first visible cell that is not int-typed. Without such a cell it
        /// uses the cell at index min(2, count-1); for example, a row with two cells falls back to
        /// cell 1. Only that cell's own Style.BackColor is compared, not the row's default style.
        /// </summary>
        public SegmentStatus RowStatusByColor(DataGridViewRow row)
        {
            DataGridViewCell cell = row.Cells.Cast<DataGridViewCell>().Where(c => c.Visible && c.ValueType != typeof(int)).FirstOrDefault();
            if (cell == null)
            {
                cell = row.Cells[Math.Min(2, row.Cells.Count - 1)];
            }
            System.Drawing.Color color = cell.Style.BackColor;
            if (color.Equals(kExactMatchColor)) return SegmentStatus.Translated;
            if (color.Equals(kFuzzyMatchColor)) return SegmentStatus.Fuzzy;
            if (color.Equals(kApprovedColor)) return SegmentStatus.Approved;
            return SegmentStatus.Untranslated;
        }

        #region IEditorPaneView Members
        Pane mPane;
        public Pane Pane { get { return this.mPane; } set { this.mPane = value; } }

        /// <summary>
        /// The view is detached from the pane before the pane is asked to close. With no pane,
        /// closing always succeeds.
        /// </summary>
        public bool PerformClose()
        {
            if (this.Pane != null)
            {
                this.Pane.View = null;
                return this.Pane.PerformClose();
            }
            return true;
        }
        public void SelectPrimary() { }
        public void UpdateUI() { }
        /// <summary>
        /// The editor is the next responder after this pane.
        /// </summary>
        public IResponder GetNextResponder() { return this.Editor; }
        #endregion

        #region ICommandReference Members

        /// <summary>
        /// The getter is the current translation.
        /// </summary>
        public ITokenizedString WorkingTokenizedString
        {
            get
            {
                return this.NewTranslation;
            }
            // The setter skips null-to-null and equal assignments. The assignment runs with the
            // text box's IsModifying flag raised. Only a non-null value increments
            // Editor.Modified.
            set
            {
                if (this.NewTranslation == null && value == null)
                    return;
                if (this.NewTranslation != null && this.NewTranslation.Equals(value))
                    return;
                this.TargetSegmentEditor.TextBox.IsModifying = true;
                this.NewTranslation = value;
                this.TargetSegmentEditor.TextBox.IsModifying = false;
                if(value != null)
                    this.Editor.Modified++;
            }
        }

        public ITokenizedString ReferenceTokenizedString
        {
            get
            {
                return this.Original;
            }
        }

        public string ReferenceSegmentText
        {
            get
            {
                return this.Original.DisplayString;
            }
        }

        /// <summary>
        /// The pane always reports itself as editable.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The setter replaces the whole display text through ReplaceText and assigns via
        /// NewTranslation, so unlike WorkingTokenizedString it does not raise IsModifying or
        /// increment Editor.Modified.
        /// </summary>
        public string WorkingSegmentText
        {
            get
            {
                return this.NewTranslation.DisplayString;
            }
            set
            {
                this.NewTranslation = this.NewTranslation.ReplaceText(this.NewTranslation.DisplayString, value);
            }
        }

        /// <summary>
        /// The current word is the target text box's selection. Setting it replaces the selected
        /// text, which is how retrieved termbase terms are inserted.
        /// </summary>
        public string CurrentWord
        {
            get
            {
                return TargetSegmentEditor.TextBox.Selection.Text;
            }
            set
            {
                TargetSegmentEditor.TextBox.Selection.Text = value;
            }
        }

        public string CurrentLanguage
        {
            get
            {
                return this.TargetLanguage;
            }
        }
        #endregion

        /// <summary>
        /// Dispatches on the command's runtime type, and the first matching test wins. Unrecognised
        /// commands return false.
        /// </summary>
        public virtual bool OnCommand(CommandContext cc)
        {
            if (cc.Command is EditSpellingReplaceWithThisTextCommand) return this.OnEditSpellingReplaceWithThisTextCommand(cc);
            if (cc.Command is ToolsSpellCheckIgnoreAllCommand) return this.OnToolsSpellCheckIgnoreAllCommand(cc);

            if (cc.Command is EditInsertTranslationCommand) return this.OnEditInsertTranslationCommand(cc);
            if (cc.Command is EditMoveUpCommand) return this.OnEditMoveUpCommand(cc);
            if (cc.Command is EditMoveDownCommand) return this.OnEditMoveDownCommand(cc);
            if (cc.Command is EditCopySourceCommand) return this.OnEditCopySourceCommand(cc);
            if (cc.Command is EditRetrieveSuggestionCommand) return this.OnEditRetrieveSuggestionCommand(cc);
            if (cc.Command is EditRetrieveTermbaseTermCommand) return this.OnEditRetrieveTermbaseTermCommand(cc);
            // Insert and move: during an update only the insert handler decides Enabled. The move
            // runs only when execution was not aborted, for example by a tag problem.
            if (cc.Command is EditInsertTranslationMoveDownCommand) return this.OnEditInsertTranslationCommand(cc) && (cc.InUpdate || cc.Aborted || this.OnEditMoveDownCommand(cc));
            if (cc.Command is EditInsertTranslationMoveNextCommand) return this.OnEditInsertTranslationMoveNextCommand(cc);
            if (cc.Command is EditInsertTranslationMoveUpCommand) return this.OnEditInsertTranslationCommand(cc) && (cc.InUpdate || cc.Aborted || this.OnEditMoveUpCommand(cc));
            if (cc.Command is EditRetrieveTagCommand) return this.OnEditRetrieveTagCommand(cc);
            if (cc.Command is MenuAvailableTagsCommand) return this.OnMenuAvailableTagsCommand(cc);

            if (cc.Command is ToolsUploadTermbaseTermCommand) return this.OnToolsUploadTermbaseTermCommand(cc);
            if (cc.Command is ToolsUploadStringsCommand) return this.OnToolsUploadStringsCommand(cc);
            if (cc.Command is ToolsUploadAllStringsCommand) return this.OnToolsUploadAllStringsCommand(cc);

            return false;
        }

        #region Event Handlers
        /// <summary>
        /// Re-entrancy counter shared by the sort, scroll, wheel and resize handlers. While it is
        /// above zero they return at once, so a change one of them makes to a grid does not start
        /// the mirror handler.
        /// </summary>
        protected int Loading { get; set; }
        /// <summary>
        /// Button handlers do not act directly. They route a command through CommandRouter with the
        /// clicked control as sender, so they follow the same enable and abort rules as menu
        /// commands.
        /// </summary>
        protected void mAcceptAndMoveDown_Click(object sender, EventArgs e)
        {
            CommandRouter.TryInvoke(this, sender, new EditInsertTranslationMoveDownCommand());
        }

        protected void mDownButton_Click(object sender, EventArgs e)
        {
            CommandRouter.TryInvoke(this, sender, new EditMoveDownCommand());
        }

        protected void mUpButton_Click(object sender, EventArgs e)
        {
            CommandRouter.TryInvoke(this, sender, new EditMoveUpCommand());
        }
        #endregion

        /// <summary>
        /// After the source grid is sorted, reads each row's SortOrder in display order (0 if
        /// unreadable) and reorders the target grid to match. Raising Loading stops the target's
        /// own Sorted handler from sorting the source in return. If any rows were swapped, the
        /// editor selects the matching rows in the target.
        /// </summary>
        internal void SourceSegments_Sorted(object sender, EventArgs e)
        {
            if (this.Loading > 0) return;
            int count = 0;
            try
            {
                this.Loading++;
                List<int> newOrders = this.SourceSegmentTable.Rows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => Value.GetIntValue(r.Cells["SortOrder"].Value, 0)).ToList();
                count = this.SortOtherTable(this.TargetSegmentTable, newOrders);
            }
            finally
            {
                this.Loading--;
            }
            if (count > 0) this.Editor.SelectSameRowsInOtherGrid(this.SourceSegmentTable, this.TargetSegmentTable);
        }

        /// <summary>
        /// Mirror of SourceSegments_Sorted: the target grid's order is applied to the source grid.
        /// </summary>
        internal void TargetSegments_Sorted(object sender, EventArgs e)
        {
            if (this.Loading > 0) return;
            int count = 0;
            try
            {
                Loading++;
                List<int> newOrders = this.TargetSegmentTable.Rows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => Value.GetIntValue(r.Cells["SortOrder"].Value, 0)).ToList();
                count = this.SortOtherTable(this.SourceSegmentTable, newOrders);
            }
            finally
            {
                Loading--;
            }
            if (count > 0) this.Editor.SelectSameRowsInOtherGrid(this.TargetSegmentTable, this.SourceSegmentTable);
        }

        /// <summary>
        /// A resize always forces row heights to be recomputed.
        /// </summary>
        protected void SourceSegmentTable_Resize(object sender, EventArgs e)
        {
            this.ResizeRows(true);
        }

        /// <summary>
        /// Only vertical scrolling is mirrored. The target grid's first displayed row is set to the
        /// source's new scroll value while Loading blocks the target scroll handler.
        /// </summary>
        internal void SourceSegmentTable_Scroll(object sender, ScrollEventArgs e)
        {
            if (this.Loading > 0)
                return;
            if (e.ScrollOrientation != ScrollOrientation.VerticalScroll)
                return;
            try
            {
                this.Loading++;
                this.TargetSegmentTable.FirstDisplayedScrollingRowIndex = e.NewValue;
            }
            finally
            {
                this.Loading--;
            }
        }
        /// <summary>
        /// Scrolls both grids by three rows per wheel event, whatever the delta size; a positive
        /// delta moves toward the top. Nothing happens when the source is already at row 0 and the
        /// wheel moves up. Near the top, the step shrinks to the current first row, so a first row
        /// of 1 scrolls by 1 and reaches 0. Near the bottom it shrinks to the rows left: with 10
        /// rows and first row 8 it is 2.
        /// </summary>
        protected void SourceSegmentTable_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.Loading > 0)
                return;
            try
            {
                this.Loading++;
                if (this.SourceSegmentTable.FirstDisplayedScrollingRowIndex > 0 || e.Delta < 0)
                {
                    if (this.SourceSegmentTable.FirstDisplayedScrollingRowIndex < this.SourceSegmentTable.Rows.Count || e.Delta > 0)
                    {
                        int rowsToScroll = 3;
                        if (this.SourceSegmentTable.FirstDisplayedScrollingRowIndex < 3 && e.Delta > 0)
                        {
                            rowsToScroll = this.SourceSegmentTable.FirstDisplayedScrollingRowIndex;
                        }
                        else if (this.SourceSegmentTable.Rows.Count - this.SourceSegmentTable.FirstDisplayedScrollingRowIndex < 3 && e.Delta < 0)
                        {
                            rowsToScroll = this.SourceSegmentTable.Rows.Count - this.SourceSegmentTable.FirstDisplayedScrollingRowIndex;
                        }

                        TargetSegmentTable.FirstDisplayedScrollingRowIndex = TargetSegmentTable.FirstDisplayedScrollingRowIndex + (e.Delta > 0 ? -rowsToScroll : rowsToScroll);
                        SourceSegmentTable.FirstDisplayedScrollingRowIndex = SourceSegmentTable.FirstDisplayedScrollingRowIndex + (e.Delta > 0 ? -rowsToScroll : rowsToScroll);
                    }
                }
            }
            catch
            {
                // If either assignment throws, the target's first displayed row is copied from the
                // source, so the two grids stay aligned.
                this.TargetSegmentTable.FirstDisplayedScrollingRowIndex = this.SourceSegmentTable.FirstDisplayedScrollingRowIndex;
            }
            finally
            {
                this.Loading--;
            }
        }

        protected void TargetSegmentTable_MouseWheel(object sender, MouseEventArgs e)
        {
            if (this.Loading > 0)
                return;
            try
            {
                this.Loading++;
            }
            finally
            {
                this.Loading--;
            }
        }

        /// <summary>
        /// Mirror of SourceSegmentTable_Scroll, from target to source.
        /// </summary>
        protected void TargetSegmentTable_Scroll(object sender, ScrollEventArgs e)
        {
            if (this.Loading > 0)
                return;
            if (e.ScrollOrientation != ScrollOrientation.VerticalScroll)
                return;
            try
            {
                this.Loading++;
                this.SourceSegmentTable.FirstDisplayedScrollingRowIndex = e.NewValue;

            }
            finally
            {
                this.Loading--;
            }
        }

        protected void Table_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// In design mode, or while the editor's DisableUIUpdates is above zero, the base call is
        /// skipped entirely, so VisibleChanged is not raised and rows are not resized. Editor is
        /// used without a null check.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.DesignMode || this.Editor.DisableUIUpdates > 0)
                return;
            base.OnVisibleChanged(e);
            this.ResizeRows(false);
        }
        /// <summary>
        /// Painting asks for a resize that is not forced, which only does work when the first
        /// source row object has changed since the last sizing.
        /// </summary>
        protected void SourceSegmentTable_Paint(object sender, PaintEventArgs e)
        {
            this.ResizeRows(false);
        }

        #region ICommandReference Methods

        protected void PreviewCopySource(object sender, System.Windows.Input.ExecutedRoutedEventArgs args)
        {

        }
        private void CanCopySource(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {

        }
        #endregion

        #region Base Method Overloads

        /// <summary>
        /// Row heights are recomputed after every layout pass.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            this.ResizeRows(true);
        }

        /// <summary>
        /// Hash code of the first source row as it was at the last sizing. A different first row
        /// tells non-forced calls that the rows were replaced.
        /// </summary>
        private int PrevRowHash { get; set; }
        /// <summary>
        /// Does nothing while Loading is raised or when the source grid is empty. Otherwise, if
        /// forced or the first row changed, it sizes each grid's rows to their content and then
        /// gives each pair of rows the taller of the two heights. For example, source row 3 at 22
        /// px and target row 3 at 40 px both become 40. Layout is suspended on the pane and both
        /// grids and resumed in the finally block.
        /// </summary>
        protected void ResizeRows(bool overrideLayout)
        {
            if (this.Loading > 0) return;
            if (this.SourceSegmentTable.Rows.Count == 0) return;
            if(overrideLayout || PrevRowHash != this.SourceSegmentTable.Rows[0].GetHashCode())
            {
            try
            {
                this.Loading++;
                this.PrevRowHash = this.SourceSegmentTable.Rows[0].GetHashCode();
                this.SuspendLayout();
                this.SourceSegmentTable.SuspendLayout();
                this.TargetSegmentTable.SuspendLayout();
                // Sizes are saved because AutoSize is switched back on later, and restoring the
                // saved values keeps the grids from changing their bounds.
                int sourceWidth = this.SourceSegmentTable.Width;
                int targetWidth = this.TargetSegmentTable.Width; ;
                int sourceHeight = this.SourceSegmentTable.Height;
                int targetHeight = this.TargetSegmentTable.Height;
                this.SourceSegmentTable.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
                this.TargetSegmentTable.AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCells);
                this.SourceSegmentTable.AutoSize = false;
                this.TargetSegmentTable.AutoSize = false;
                // Only indices that exist in both grids are paired. Extra source rows keep their
                // content-based height.
                var rowHeights = this.SourceSegmentTable.Rows.Cast<DataGridViewRow>().Select(r => new { r, i = r.Index }).Where(a => a.i >= 0 && a.i < this.TargetSegmentTable.RowCount).Select(a => new { a, h = this.SourceSegmentTable.Rows[a.i].Height }).Select(a => new { a, h = this.TargetSegmentTable.Rows[a.a.i].Height }).Select(a => new { a.a.a, maxHeight = Math.Max(a.a.h, a.h) });
                foreach (var a in rowHeights)
                {
                    this.TargetSegmentTable.Rows[a.a.i].Height = a.maxHeight;
                    this.SourceSegmentTable.Rows[a.a.i].Height = a.maxHeight;
                }
                this.TargetSegmentTable.AutoSize = true;
                this.SourceSegmentTable.AutoSize = true;
                TargetSegmentTable.Width = targetWidth;
                this.SourceSegmentTable.Width = sourceWidth;
                this.SourceSegmentTable.Height = sourceHeight;
                this.TargetSegmentTable.Height = targetHeight;
                this.SourceSegmentTable.Refresh();
                this.TargetSegmentTable.Refresh();
            }
            finally
            {
                this.TargetSegmentTable.ResumeLayout();
                this.SourceSegmentTable.ResumeLayout();
                this.ResumeLayout();
                this.Loading--;
            }
            }
        }

        #endregion

        #region Sorting
        /// <summary>
        /// Walks the new sort orders by position. Wherever the row in the other grid has a
        /// different SortOrder (-1 if unreadable), it swaps in the row whose SortOrder matches. The
        /// destination comes from SourceIndex2DisplayIndex(SortOrder - Editor.Offset - 1), so with
        /// Offset 0 a SortOrder of 5 maps to source index 4. Returns the number of swaps, or 0 when
        /// the grid's DisableOperations was already raised.
        /// </summary>
        protected int SortOtherTable(GridViewPaneView table, IEnumerable<int> newSortOrders)
        {
            if (table.DisableOperations > 0)
                return 0;
            int count = 0;
            try
            {
                table.DisableOperations++;
                int current = -1;
                foreach (int sortCandidate in newSortOrders)
                {
                    current++;
                    int existingSortOrder = Value.GetIntValue(table["SortOrder", current].Value, -1);
                    if (existingSortOrder != sortCandidate)
                    {
                        int destinationIndex = table.SourceIndex2DisplayIndex(sortCandidate - this.Editor.Offset - 1);
                        this.SwapRows(table.Rows[destinationIndex], table.Rows[current]);
                        count++;
                    }
                }
            }
            finally
            {
                table.DisableOperations--;
            }
            return count;
        }
        /// <summary>
        /// Swaps row contents, not row objects. It exchanges the row Tag and, by column name, each
        /// cell's Value, Tag and background colour. Both rows are copied first, so the second loop
        /// writes back original values. Row height is swapped as well; the last cell's height is
        /// the one applied.
        /// </summary>
        private void SwapRows(DataGridViewRow source, DataGridViewRow destination)
        {
            object sTag = source.Tag;
            System.Drawing.Color sColor = source.DefaultCellStyle.BackColor;
            var sCells = source.Cells.Cast<DataGridViewCell>().Select(c => new { ColumnName = c.OwningColumn.Name, Value = c.Value, Height = c.Size.Height, Tag = c.Tag, BackgroundColor = c.Style.BackColor }).ToList();
            var dCells = destination.Cells.Cast<DataGridViewCell>().Select(c => new { ColumnName = c.OwningColumn.Name, Value = c.Value, Height = c.Size.Height, Tag = c.Tag, BackgroundColor = c.Style.BackColor }).ToList();
            source.Tag = destination.Tag;
            destination.Tag = sTag;
            this.SourceSegmentTable.AutoSize = false;
            this.TargetSegmentTable.AutoSize = false;
            foreach (var c in sCells)
            {
                destination.Cells[c.ColumnName].Value = c.Value;
                destination.Cells[c.ColumnName].Tag = c.Tag;
                destination.Cells[c.ColumnName].Style.BackColor = c.BackgroundColor;
                destination.Height = c.Height;
            }
            foreach (var d in dCells)
            {
                source.Cells[d.ColumnName].Value = d.Value;
                source.Cells[d.ColumnName].Tag = d.Tag;
                source.Cells[d.ColumnName].Style.BackColor = d.BackgroundColor;
                source.Height = d.Height;
            }
            this.SourceSegmentTable.AutoSize = true;
            this.TargetSegmentTable.AutoSize = true;
        }

        /// <summary>
        /// Non-row arguments become null.
        /// </summary>
        public int Compare(object a, object b)
        {
            return Compare(a as DataGridViewRow, b as DataGridViewRow);
        }
        /// <summary>
        /// Orders two rows by the index of the first row with the same SortOrder (default 0) in the
        /// opposite grid. When no row matches, FirstOrDefault yields 0, so such a row sorts as if
        /// it were first. Example: a maps to index 4 and b to index 1, so the result is 1.
        /// </summary>
        private int Compare(DataGridViewRow a, DataGridViewRow b)
        {
            int aso = Value.GetIntValue(a.Cells["SortOrder"].Value, 0);
            int bso = Value.GetIntValue(b.Cells["SortOrder"].Value, 0);
            var dGrid = SourceSegmentTable;
            if (a.DataGridView == SourceSegmentTable) dGrid = TargetSegmentTable;
            int ai = dGrid.Rows.Cast<DataGridViewRow>().Where(r => Value.GetIntValue(r.Cells["SortOrder"].Value, 0) == aso).Select(r => r.Index).FirstOrDefault();
            int bi = dGrid.Rows.Cast<DataGridViewRow>().Where(r => Value.GetIntValue(r.Cells["SortOrder"].Value, 0) == bso).Select(r => r.Index).FirstOrDefault();
            if (ai < bi) return -1;
            if (ai > bi) return 1;
            return 0;
        }

        #endregion
        #region Toolbar
        /// <summary>
        /// Builds one suggestion per selected source row from the editor's "Source" and
        /// "Translation" attributes. Pairs are skipped when either side is null or empty. The row
        /// index is stored as Rank, and UpdateCache later joins upload results to rows by that
        /// Rank. The query is lazy and runs again on every enumeration.
        /// </summary>
        protected IEnumerable<ITranslationSuggestion> SelectedTranslations
        {
            get
            {
                return this.SourceSegmentTable.SelectedRows.Cast<DataGridViewRow>()
                .Select(row => new { row = row, ss = (ITokenizedString)Editor.TryGetProperty(new PropertyPath(new object[] { "row", row.Index, "attribute", "Source" }), SegmentStatus.Untranslated) })
                .Select(a => new { a = a, ts = (ITokenizedString)Editor.TryGetProperty(new PropertyPath(new object[] { "row", a.row.Index, "attribute", "Translation" }), SegmentStatus.Untranslated) })
                .Where(a => a.a.ss != null && a.ts != null && !a.a.ss.IsEmpty && !a.ts.IsEmpty)
                .Select(a => new TranslationSuggestion(a.a.ss, a.ts, a.a.row.Index));
            }
        }

        /// <summary>
        /// Enabled only with a project, at least one selected source row, and a translation memory
        /// provider from AssureTranslationMemoryProvider, which is called during each update.
        /// Execution uploads the selected pairs and shows the summary dialog.
        /// </summary>
        protected virtual bool OnToolsUploadStringsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = !(this.Project == null || this.SourceSegmentTable.SelectedRows.Count <= 0);

                if (cc.Enabled && this.Editor.AssureTranslationMemoryProvider() == null)
                    cc.Enabled = false;

                return true;
            }

            List<ITranslationSuggestion> t = this.SelectedTranslations.ToList();
            this.UploadStrings(t, true);
            return true;
        }


        /// <summary>
        /// Same enable rules but no selection needed. All of the editor's translations are uploaded
        /// with the summary shown.
        /// </summary>
        protected virtual bool OnToolsUploadAllStringsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = !(this.Project == null);
                if (cc.Enabled && this.Editor.AssureTranslationMemoryProvider() == null)
                    cc.Enabled = false;

                return true;
            }

            var t = Editor.Translations.ToList();
            this.UploadStrings(t, true);
            return true;
        }
        /// <summary>
        /// The argument is a zero-based index into the cached suggestions for Original, default 0.
        /// With two cached suggestions, an argument of 2 disables the command. On execution, the
        /// chosen target replaces the translation inside one operation named after the command, and
        /// Editor.Modified goes up.
        /// </summary>
        protected virtual bool OnEditRetrieveSuggestionCommand(CommandContext cc)
        {
            IList<ITranslationSuggestion> l;
            int n = Value.GetIntValue(cc.Argument, 0);
            bool found = this.Editor.TranslationCache.TryGetValue(this.Original, out l) && n < l.Count;
            if (cc.InUpdate) { cc.Enabled = found; return true; }
            if (!found) { cc.Aborted = true; return true; }
            Operation op = this.OperationOriginator.StartOperation(cc.OperationName);
            this.WorkingTokenizedString = l[n].TargetSegment;
            op.Run();
            return true;
        }
        /// <summary>
        /// Looks up the source text in every active termbase and keeps terms in the target
        /// language. The argument gives how many matches to skip (default 0), so 1 picks the second
        /// term. The lookup runs in both update and execute. The chosen term replaces the target
        /// editor's selection.
        /// </summary>
        protected virtual bool OnEditRetrieveTermbaseTermCommand(CommandContext cc)
        {
            ITermbaseAdminController tc = this.Editor.TermbaseAdminController;
            string term = tc == null ? null : tc.Termbases.Where(t => t.IsActive).SelectMany(t => t.Lookup(this.SourceLanguage, this.TargetLanguage, this.Original.DisplayString)).SelectMany(e => e.Value.Terms).Where(t => t.Language == this.TargetLanguage).Select(t => t.Text).Skip(Value.GetIntValue(cc.Argument, 0)).FirstOrDefault();
            if (cc.InUpdate) { cc.Enabled = term != null; return true; }
            if (term == null) { cc.Aborted = true; return true; }
            this.CurrentWord = term;
            return true;
        }
        /// <summary>
        /// Always enabled. An argument that is missing or is not a SpellSuggestion throws
        /// ArgumentNullException.
        /// </summary>
        protected virtual bool OnEditSpellingReplaceWithThisTextCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            SpellSuggestion s = cc.Argument as SpellSuggestion;
            if (s == null) throw new ArgumentNullException();
            s.Apply();
            return true;
        }

        /// <summary>
        /// Like the spelling replacement, but for an IgnoredWordsCandidate. Ignoring a word also
        /// marks the document modified.
        /// </summary>
        protected virtual bool OnToolsSpellCheckIgnoreAllCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            IgnoredWordsCandidate w = cc.Argument as IgnoredWordsCandidate;
            if (w == null) throw new ArgumentNullException();
            w.Ignore();
            this.Editor.Modified++;
            return true;
        }

        /// <summary>
        /// Reverts each selected target row to the source segment at the same position in
        /// SourceSegments and sets its status to Untranslated. All of this runs in one "Revert"
        /// operation with DisableOperations and IsModifying raised, and both are restored in the
        /// finally block before the operation runs.
        /// </summary>
        protected virtual bool OnEditCopySourceCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            Operation o = this.OperationOriginator.StartOperation("Revert");
            TargetSegmentEditor.TextBox.IsModifying = true;
            this.TargetSegmentTable.DisableOperations++;
            try
            {
                for (int i = 0; i < this.TargetSegmentTable.SelectedRows.Count; i++)
                {
                    this.TargetSegmentTable.RunSetOperation(this.TargetSegmentTable.SelectedRows[i].Index, "Translation", this.SourceSegments.ElementAt(this.TargetSegmentTable.SelectedRows[i].Index).Value);
                    this.TargetSegmentTable.RunSetOperation(this.TargetSegmentTable.SelectedRows[i].Index, "SegmentStatus", SegmentStatus.Untranslated);
                }
            }
            finally
            {
                this.TargetSegmentTable.DisableOperations--;
                this.TargetSegmentEditor.TextBox.IsModifying = false;
            }
            o.Run();
            return true;
        }

        /// <summary>
        /// Enabled only when the source segment has tags.
        /// </summary>
        protected virtual bool OnEditRetrieveTagCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = this.Original.Tags.Count > 0;
                return true;
            }

            // Each source tag (only tag N when the argument names one) is inserted into the translation at that tag's own location, as a
            // cloned token. Insert returns a new string, so the result is assigned back once at
            // the end.
            try
            {
                TargetSegmentEditor.TextBox.IsModifying = true;
                var translation = this.NewTranslation;

                // An argument below zero, or one that cannot be read (-1), selects every tag.
                // Otherwise a tag matches when its ID equals the argument, except that ID 10 is
                // compared as 0, the same mapping OnMenuAvailableTagsCommand uses for its menu
                // arguments.
                foreach (ITagToken tag in this.Original.Tags.Where(g => Value.GetIntValue(cc.Argument, -1) < 0 || (g.ID == 10 ? 0 : g.ID) == Value.GetIntValue(cc.Argument, -1)))
                {
                    translation = translation.Insert(tag.Location, new TokenizedString(tag.Marker, (tag.Clone() as ITagToken).ToEnumerable()));
                }
                this.NewTranslation = translation;
            }
            finally
            {
                TargetSegmentEditor.TextBox.IsModifying = false;
            }
            return true;
        }


        /// <summary>
        /// Builds an opening and a closing XLIFF string. Wrapper and info tags are appended to the
        /// opening in order, and closing wrappers are prepended to the closing string so they come
        /// out in reverse. Opens A, B with closes A', B' give "AB" and "B'A'". Other tag types are
        /// dropped.
        /// </summary>
        KeyValuePair<string, string> GenerateTagWrappers(IEnumerable<ITagToken> enumerator)
        {
            System.Text.StringBuilder start = new System.Text.StringBuilder();
            System.Text.StringBuilder end = new System.Text.StringBuilder();
            foreach (ITagToken token in enumerator)
            {
                var xml = token.Xliff;
                switch (token.Type)
                {
                    case TagType.ExtractableElementWrapper:
                    case TagType.UnpairedInfo:
                    case TagType.PairedInfo:
                        start.Append(xml);
                        break;
                    case TagType.ExtractableElementWrapperClose:
                        end.Insert(0, xml);
                        break;
                    default:
                        break;
                }
            }
            return new KeyValuePair<string, string>(start.ToString(), end.ToString());
        }
        /// <summary>
        /// Always enabled. Execution is aborted when the editor reports a tag problem. Otherwise
        /// the translation is inserted without propagation.
        /// </summary>
        protected virtual bool OnEditInsertTranslationCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            if (this.Editor.ReportTagProblem())
            {
                cc.Aborted = true;
                return true;
            }
            this.InsertTranslation(false);
            return true;

        }
        /// <summary>
        /// During an update, for a drop-down button sender, rebuilds the tag entries. Old
        /// EditRetrieveTagCommand items are removed and new ones are inserted at the same place, or
        /// at the end when there were none. There is one "Copy tag N" per unique ID plus "Add All
        /// Tags" with argument -1. The label shows the real ID, but ID 10 is passed as 0. Execution
        /// does nothing.
        /// </summary>
        protected virtual bool OnMenuAvailableTagsCommand(CommandContext cc)
        {
            TokenizedString t = this.Original as TokenizedString;
            if (cc.InUpdate)
            {
                cc.Enabled = t.Tags.Count > 0;
                if (cc.Sender is ToolStripDropDownButton)
                {
                    var button = cc.Sender as ToolStripDropDownButton;
                    if (cc.Enabled)
                    {
                        Type dropDownType = typeof(EditRetrieveTagCommand);
                        int cmdIndex = Command.IndexOfCommand(dropDownType, button.DropDownItems);
                        if (cmdIndex >= 0)
                            Command.RemoveCommand(dropDownType, button.DropDownItems);
                        else cmdIndex = button.DropDownItems.Count;
                        foreach (ITagToken u in this.UniqueById(t.Tags))
                        {
                            TagToken tt = (TagToken)u;
                            int intToken = tt.ID == 10 ? 0 : tt.ID;
                            string s = string.Format("Copy tag {0}", tt.ID);
                            var editRetrieveTagCommand = new EditRetrieveTagCommand();

                            editRetrieveTagCommand.InsertAt(cmdIndex++, this, button.DropDownItems,
                                intToken, s);
                        }

                        new EditRetrieveTagCommand().InsertAt(cmdIndex++, this, button.DropDownItems, -1, "Add All Tags");
                    }
                }
                return true;
            }
            return true;


        }

        /// <summary>
        /// Yields the tags sorted by ID, one per ID.
        /// </summary>
        private IEnumerable<ITagToken> UniqueById(IEnumerable<ITagToken> iList)
        {
            if (iList != null)
            {
                // Sorting uses the tags' own comparison. Duplicates are skipped only when they are
                // adjacent, so the ordering must group equal IDs.
                List<ITagToken> sortedTags = new List<ITagToken>(iList);
                sortedTags.Sort();
                int id = -1;
                foreach (ITagToken t in sortedTags)
                {
                    // Each token is read as an ISubTagToken. The id starts at -1, so the first tag
                    // is always yielded.
                    var subTok = t as ISubTagToken;
                    if (subTok.ID == id)
                        continue;
                    id = subTok.ID;
                    yield return t;
                }
            }
        }



        /// <summary>
        /// Enabled when the source grid has rows. A tag problem aborts the move. After moving, the
        /// target text is fully selected for typing over.
        /// </summary>
        protected virtual bool OnEditMoveDownCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = this.SourceSegmentTable.RowCount > 0;
                return true;
            }
            if (this.Editor.ReportTagProblem())
            {
                cc.Aborted = true;
                return true;
            }
            this.MoveDown();
            this.Highlight();
            return true;
        }
        /// <summary>
        /// Confirms the segment, puts the pair into the translation memory and moves to the next
        /// row that is not Approved.
        /// </summary>
        protected virtual bool OnEditInsertTranslationMoveNextCommand(CommandContext cc)
        {
            // In the update phase the insert handler sets Enabled, and on a tag problem it sets
            // Aborted. In both cases the method stops here, so the upload and move happen only
            // after a successful insert.
            this.OnEditInsertTranslationCommand(cc);
            if (cc.InUpdate || cc.Aborted)
                return true;
            this.UploadString();
            this.MoveNext();
            this.Highlight();
            return true;
        }
        /// <summary>
        /// Mirror of OnEditMoveDownCommand, moving up.
        /// </summary>
        protected virtual bool OnEditMoveUpCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = this.SourceSegmentTable.RowCount > 0;
                return true;
            }
            if (this.Editor.ReportTagProblem())
            {
                cc.Aborted = true;
                return true;
            }
            this.MoveUp();
            this.Highlight();
            return true;
        }

        /// <summary>
        /// Starts from the first selected row, or -1 with no selection, and goes to the next row,
        /// wrapping past the end. With 5 rows, row 4 goes to 0, and no selection goes to 0. Both
        /// grids' current cells move to the same index, in the "Source" and "Translation" columns.
        /// </summary>
        protected virtual void MoveDown()
        {
            int currentIndex = -1;
            if (this.SourceSegmentTable.SelectedRows.Count > 0) currentIndex = this.SourceSegmentTable.SelectedRows[0].Index;
            int rowIndex = currentIndex + 1;
            if (rowIndex >= this.SourceSegmentTable.RowCount)
            {
                rowIndex = 0;
            }
            this.SourceSegmentTable.ClearSelection();
            this.SourceSegmentTable.Rows[rowIndex].Selected = true;
            this.SourceSegmentTable.CurrentCell = this.SourceSegmentTable["Source", rowIndex];
            this.TargetSegmentTable.CurrentCell = this.TargetSegmentTable["Translation", rowIndex];
        }

        /// <summary>
        /// Moves to the previous row, and from the first row wraps to the last. With no selection it
        /// starts at the last row.
        /// </summary>
        protected virtual void MoveUp()
        {
            // The selection count serves as the start value, so with nothing selected currentIndex
            // stays 0 and the -1 branch below picks the last row.
            int currentIndex = this.SourceSegmentTable.SelectedRows.Count;
            if (currentIndex > 0) currentIndex = this.SourceSegmentTable.SelectedRows[0].Index;
            int rowIndex = currentIndex - 1;
            if (rowIndex == -1)
            {
                rowIndex = this.SourceSegmentTable.RowCount - 1;
            }
            this.SourceSegmentTable.ClearSelection();
            this.SourceSegmentTable.Rows[rowIndex].Selected = true;
            this.SourceSegmentTable.CurrentCell = this.SourceSegmentTable["Source", rowIndex];
            this.TargetSegmentTable.CurrentCell = this.TargetSegmentTable["Translation", rowIndex];
        }

        /// <summary>
        /// Needs a selected row. It picks the first later row whose colour status is not Approved.
        /// When there is none, FirstOrDefault gives 0, so it wraps to row 0 even if that row is
        /// Approved. Example: selected 2, rows 3 and 4 Approved, row 5 not, so it picks 5.
        /// </summary>
        protected virtual void MoveNext()
        {
            int idx = -1;
            idx = this.SourceSegmentTable.SelectedRows[0].Index;
            int rowIndex = this.SourceSegmentTable.Rows.Cast<DataGridViewRow>()
                .Select(row => new { row = row, dispIndex = row.Index })
                .Where(a => a.dispIndex > idx && !(SegmentStatus.Approved == RowStatusByColor(a.row)))
                .Select(a => a.dispIndex).FirstOrDefault();
            this.SourceSegmentTable.ClearSelection();
            this.SourceSegmentTable.Rows[rowIndex].Selected = true;
            this.SourceSegmentTable.CurrentCell = this.SourceSegmentTable["Source", rowIndex];
            this.TargetSegmentTable.CurrentCell = this.TargetSegmentTable["Translation", rowIndex];
        }

        /// <summary>
        /// Picks the last earlier row that is not Approved, or 0 when there is none. It wraps to
        /// the last row only when the selection is row 0, since then the result is also 0. From row
        /// 3 with rows 0 to 2 Approved, it lands on row 0.
        /// </summary>
        protected virtual void MovePrevious()
        {
            int idx = this.SourceSegmentTable.SelectedRows.Count;
            idx = this.SourceSegmentTable.SelectedRows[0].Index;
            int rowIndex = this.SourceSegmentTable.Rows.Cast<DataGridViewRow>()
                .Select(row => new { row = row, dispIndex = row.Index })
                .Where(a => a.dispIndex < idx && !(SegmentStatus.Approved == RowStatusByColor(a.row)))
                .Select(a => a.dispIndex).LastOrDefault();

            if (idx == rowIndex && rowIndex == 0)
            {
                rowIndex = this.SourceSegmentTable.RowCount - 1;
            }
            this.SourceSegmentTable.ClearSelection();
            this.SourceSegmentTable.Rows[rowIndex].Selected = true;
            this.SourceSegmentTable.CurrentCell = this.SourceSegmentTable["Source", rowIndex];
            this.TargetSegmentTable.CurrentCell = this.TargetSegmentTable["Translation", rowIndex];
        }
        /// <summary>
        /// Enabled when a termbase controller exists and holds at least one termbase. The dialog is
        /// prefilled with each editor's selected text as a term.
        /// </summary>
        protected bool OnToolsUploadTermbaseTermCommand(CommandContext cc)
        {
            ITermbaseAdminController tac = Editor.TermbaseAdminController;
            if (cc.InUpdate)
            {
                cc.Enabled = tac != null && tac.Count > 0;
                return true;
            }
            StringList sourceTerms = this.SourceSegmentEditor == null ? new StringList() : new StringList(this.SourceSegmentEditor.TextBox.Selection.Text), targetTerms = this.TargetSegmentEditor == null ? new StringList() : new StringList(this.TargetSegmentEditor.TextBox.Selection.Text);
            using (var ctlr = new AddMultipleTermsDialog())
            {
                ctlr.TermbaseAdminController = tac;
                // Context is the segment's display text. For an empty segment, the language code
                // is used as the context text.
                ctlr.SourceContext = this.Original.Length > 0 ? new TokenizedString(this.Original.DisplayString) : new TokenizedString(this.SourceLanguage);
                ctlr.TargetContext = this.NewTranslation.Length > 0 ? new TokenizedString(this.NewTranslation.DisplayString) : new TokenizedString(this.TargetLanguage);
                ctlr.SourceSelection = null;
                ctlr.TargetSelection = null;
                ctlr.SourceTerms = sourceTerms;
                ctlr.TargetTerms = targetTerms;
                ctlr.Language1 = this.SourceLanguage;
                ctlr.Language2 = this.TargetLanguage;
                var result = ctlr.Run(this);
                if (result != System.Windows.Forms.DialogResult.OK)
                    return true;
                // Terms are paired by position up to the shorter list, so three source terms and
                // two target terms add two pairs. Tag markup is removed through CreateFromTagged
                // before storing.
                for (int i = 0; i < ctlr.SourceTerms.Count && i < ctlr.TargetTerms.Count; i++)
                {
                    string sTerm = ctlr.SourceTerms[i];
                    string tTerm = ctlr.TargetTerms[i];
                    ITokenizedString sTermTokenized = TokenizedString.CreateFromTagged(sTerm);
                    ITokenizedString tTermTokenized = TokenizedString.CreateFromTagged(tTerm);

                    ITermbaseTerm newSTerm = new TermbaseTerm(ctlr.Language1, sTermTokenized.DisplayString, ctlr.SourceContext.DisplayString);
                    ITermbaseTerm newTTerm = new TermbaseTerm(ctlr.Language2, tTermTokenized.DisplayString, ctlr.TargetContext.DisplayString);
                    ctlr.DestinationTermbase.Add(newSTerm, newTTerm);
                }
                // An editor that already shows the destination termbase's source is reloaded so it
                // lists the new pairs.
                Editor sourceRedirect = Editor.RootEditor.FindContainedEditor(ctlr.DestinationTermbase.DatabaseWrapper.SourceUrl);
                if (sourceRedirect != null)
                {
                    CommandRouter.TryInvoke(sourceRedirect, this, new FileReloadCommand());
                }
            }
            return true;
        }

        /// <summary>
        /// Selects all target text, so the next typing replaces the whole translation.
        /// </summary>
        public void Highlight()
        {
            if (this.TargetSegmentEditor == null) return;
            this.TargetSegmentEditor.TextBox.SelectAll();
        }
        /// <summary>
        /// The editor works out a map from row to status, applies it with AcceptTranslation, and
        /// the same map is returned.
        /// </summary>
        protected IEnumerable<KeyValuePair<int, SegmentStatus>> InsertTranslation(bool propagate)
        {
            Dictionary<int, SegmentStatus> matches = Editor.InsertTranslation(propagate);
            Editor.AcceptTranslation(matches);
            return matches;
        }
        /// <summary>
        /// Uploads only the current segment, without the summary dialog. A missing translation
        /// memory or an empty side shows a message. A difference in well-formedness between source
        /// and target returns silently. Rank is the selected target row (0 when none), which
        /// UpdateCache uses as the row key.
        /// </summary>
        protected void UploadString()
        {
            if (this.Editor.TranslationMemory == null)
            {
                new UserAssistent().ConfirmOK("There is no translation memory selected");
                return;
            }
            ITokenizedString source = this.Original, target = this.NewTranslation;
            if (target.IsEmpty || source.IsEmpty)
            {
                new UserAssistent().ConfirmOK("Empty translations are not allowed into the translation memory");
                return;
            }
            if (target.IsWellFormed != source.IsWellFormed)
            {
                return;
            }
            int currentRow = this.TargetSegmentTable.SelectedRows.Count == 0 ? 0 : this.TargetSegmentTable.SelectedRows[0].Index;
            ITranslationSuggestion t = new TranslationSuggestion(source, target, currentRow);
            this.UploadStrings(new ITranslationSuggestion[] { t });
        }
        private void UploadStrings(IEnumerable<ITranslationSuggestion> translations)
        {
            this.UploadStrings(translations, false);
        }
        /// <summary>
        /// When the controller reports no UploadInfo, the method returns here: no reload, no cache
        /// update and no status text. Otherwise the status message is taken from UploadInfo.Status.
        /// An open translation memory editor is reloaded unless it is the active one. After the
        /// optional summary the suggestion cache and pane are refreshed.
        /// </summary>
        protected void UploadStrings(IEnumerable<ITranslationSuggestion> translations, bool display)
        {
            var ctlr = new BatchUploadController(this.SourceLanguage, this.TargetLanguage, Editor.TranslationMemory, this.UploadSetting);
            ctlr.TranslationsToUpload = translations;
            ctlr.Upload();
            if (ctlr.UploadInfo == null)
                return;
            string message;
            switch (ctlr.UploadInfo.Status)
            {
                case UploadStatus.Replaced:
                    message = string.Format("Replaced \"{0}\"", ctlr.UploadInfo.TranslationMemorySegment.DisplayString);
                    break;
                case UploadStatus.Added:
                    message = "Added to TM";
                    break;
                case UploadStatus.Updated:
                    message = "Updated segment";
                    break;
                case UploadStatus.Conflict:
                    message = string.Format("Found conflict: \"{0}\"", ctlr.UploadInfo.TranslationMemorySegment);
                    break;
                case UploadStatus.Cancelled:
                    message = "Already in TM";
                    break;
                default:
                    message = ctlr.UploadInfo.Status.ToString();
                    break;
            }
            Editor redirect = Editor.RootEditor.FindContainedEditor(Editor.TranslationMemory.ConnectionUrl);
            if ((redirect != null) && (this.Editor.RootEditor.FindActiveContainedEditor() != redirect))
            {
                CommandRouter.TryInvoke(redirect, this, new FileReloadCommand());
            }
            if (display)
            {
                this.Editor.UA.Format("Uploaded {0} new segments, updated {1} segments.  Left {2} unchanged. {3} corrected from translation memory.", ctlr.NewCount.ToString(), ctlr.UpdatedCount.ToString(), ctlr.UnchangedCount.ToString(), ctlr.CorrectedCount.ToString());
                this.Editor.UA.ConfirmOK();
            }

            UpdateCache(translations, ctlr.Results);

            this.LoadSuggestions();
            this.Editor.ExecContext.SetStatus(message);
        }
        /// <summary>
        /// Keeps Added or Updated results and joins them to the translations by row key equal to
        /// Rank, turning each into a rank-100 exact match. Each exact match is cached for its
        /// source and then offered as a fuzzy suggestion to similar rows. All changes run in one
        /// "Update Matches" operation.
        /// </summary>
        private void UpdateCache(IEnumerable<ITranslationSuggestion> translations, IDictionary<int, IUploadInfo> results)
        {
            var joined = results.Where(ui => ui.Value.Status == UploadStatus.Added || ui.Value.Status == UploadStatus.Updated)
                .Join(translations, ui => ui.Key, trans => trans.Rank, (ui, trans) => new { ExactMatch = new TranslationSuggestion(trans.SourceSegment, trans.TargetSegment, 100), RowIndex = ui.Key });

            // Without a translation memory the similarity threshold is 55.
            int fuzziness = this.Editor.TranslationMemory == null ? 55 : this.Editor.TranslationMemory.SuggestionThreshold;
            FuzzyMatcher fm = new FuzzyMatcher();
            Operation o = this.OperationOriginator.StartOperation("Update Matches");
            foreach (var item in joined)
            {
                IList<ITranslationSuggestion> matches;
                if (this.Editor.TranslationCache.ContainsKey(item.ExactMatch.SourceSegment))
                {
                    matches = this.Editor.TranslationCache[item.ExactMatch.SourceSegment];
                    // Entries with the same source and target text, whatever their rank, are
                    // dropped, so that the new exact match is not listed twice.
                    var inCache = matches.Where(t => t.SourceSegment.Equals(item.ExactMatch.SourceSegment) && t.TargetSegment.Equals(item.ExactMatch.TargetSegment)).ToList();
                    // The remaining entries are sorted by rank, highest first, and the exact match
                    // goes to the front.
                    matches = matches.Except(inCache).OrderByDescending(t => t.Rank).ToList();
                    matches.Insert(0, item.ExactMatch);
                }
                else
                {
                    matches = new List<ITranslationSuggestion>();
                    matches.Add(item.ExactMatch);
                }
                this.Editor.TranslationCache[item.ExactMatch.SourceSegment] = matches;
                // The length window keeps only similar-length sources. With length 20 and
                // threshold 55, min is 11 and max is 29, and candidates need a length over 11 and
                // under 29.
                int textLength = item.ExactMatch.SourceSegment.Length;
                double minLength = textLength * (fuzziness / 100d);
                double maxLength = textLength * 2 - minLength;

                var scoredRows = from src in SourceSegments
                        where src.Key.Index != item.RowIndex
                        select new { src = src, sLen = src.Value.Length }
                    into a
                        where a.sLen > Math.Ceiling(minLength) && a.src.Value.Length < Math.Floor(maxLength)
                        where !a.src.Value.Equals(item.ExactMatch.SourceSegment)
                        select new { a.src, sim = fm.MatchSegment(a.src.Value, item.ExactMatch.SourceSegment) };

                // Similarity must be strictly above the threshold. The suggestion's rank is that
                // similarity, and the row being uploaded and identical sources are left out.
                var fuzzyRows = scoredRows.Where(a => a.sim > fuzziness)
                        .Select(a => new { FuzzyRow = a.src.Key.Index, SourceSegment = a.src.Value, Suggestion = new TranslationSuggestion(item.ExactMatch.SourceSegment, item.ExactMatch.TargetSegment, a.sim) });

                foreach (var a in fuzzyRows)
                {
                    IList<ITranslationSuggestion> l;
                    if (this.Editor.TranslationCache.ContainsKey(a.SourceSegment))
                    {
                        l = this.Editor.TranslationCache[a.SourceSegment];
                        // A suggestion is added only when the row's list has none with the same
                        // source comparison string, so each uploaded source appears once per row.
                        if (!l.Contains(a.Suggestion, (sug, newSug) => sug.SourceSegment.ComparisonString.Equals(newSug.SourceSegment.ComparisonString)))
                            l.Add(a.Suggestion);
                        if (l.Count > 1) l = l.OrderByDescending(t => t.Rank).ToList();
                    }
                    else
                    {
                        l = new List<ITranslationSuggestion>();
                        l.Add(a.Suggestion);
                    }
                    this.Editor.TranslationCache[a.SourceSegment] = l;
                    if (l.Count > 0)
                    {
                        // The top-ranked suggestion decides the status: 100 gives Translated,
                        // anything lower gives Fuzzy. Only rows still coloured Untranslated are
                        // changed, so Approved or existing statuses are kept.
                        var s = l[0].Rank == 100 ? SegmentStatus.Translated : SegmentStatus.Fuzzy;
                        if (this.RowStatusByColor(this.TargetSegmentTable.Rows[a.FuzzyRow]) == SegmentStatus.Untranslated)
                            this.TargetSegmentTable.RunSetOperation(a.FuzzyRow, "SegmentStatus", s);
                    }
                }
            }
            o.Run();
        }
        /// <summary>
        /// Explicit IPaneView members forward to the underlying Control members.
        /// </summary>
        bool IPaneView.Focus() { return base.Focus(); }
        string IPaneView.Name { get { return base.Name; } set { base.Name = value; } }
        bool IPaneView.Visible { get { return base.Visible; } set { base.Visible = value; } }
        bool IPaneView.ContainsFocus { get { return base.ContainsFocus; } }
        #endregion
    }
}
