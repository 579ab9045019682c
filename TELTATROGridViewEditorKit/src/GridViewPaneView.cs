using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// The grid of a GridViewEditor. It is the editor's first responder: it adds new rows
    /// (EditNewCommand) and deletes the selected ones (Delete key); every change goes through an
    /// undoable operation of the editor.
    /// </summary>
    public class GridViewPaneView : CustomDataGridView, IResponder
    {
        GridViewEditor mEditor;

        /// <summary>
        /// The editor of the grid: the one set, else the grid editor it sits in.
        /// </summary>
        public GridViewEditor Editor
        {
            get { return mEditor ?? CommandRouter.FindEditor(this) as GridViewEditor; }
            set { mEditor = value; }
        }

        /// <summary>
        /// The editor the grid's operations belong to.
        /// </summary>
        protected Editor OperationOriginator { get { return Editor; } }

        public GridViewSelection Selection { get { return new GridViewSelection(this); } }

        /// <summary>
        /// The rows last cut, waiting to be pasted; null for none.
        /// </summary>
        public GridViewSelection CutSelection { get; set; }

        /// <summary>
        /// Data of the selection for the clipboard: the selected rows' visible cells, tab separated.
        /// </summary>
        public virtual object ProvideData(string format)
        {
            return string.Join(Environment.NewLine, SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index)
                .Select(r => string.Join("\t", r.Cells.Cast<DataGridViewCell>().Where(c => c.Visible).Select(c => c.FormattedValue))));
        }

        /// <summary>
        /// The display index of the row at source index srcrow (its place in Editor.Rows).
        /// </summary>
        public virtual int SourceIndex2DisplayIndex(int srcrow)
        {
            object node = Editor.GetNodeAt(srcrow);
            DataGridViewRow row = Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == node);
            return row == null ? -1 : row.Index;
        }

        public virtual int DisplayIndex2SrcIndex(int displayrow)
        {
            return Editor.Rows.IndexOf(Rows[displayrow].Tag as System.Xml.XmlNode);
        }

        /// <summary>
        /// Sets attribute of the row at source index srcIndex to value, as a change of the open
        /// operation or as an operation of its own; with DisableOperations above zero and no
        /// operation open, directly, outside the undo history.
        /// </summary>
        public void RunSetOperation(int srcIndex, string attribute, object value)
        {
            if (DisableOperations > 0 && !OperationOriginator.OperationManager.IsOperationOpen)
            {
                Editor.SetRowValue(srcIndex, attribute, value);
                return;
            }
            Operation op = OperationOriginator.StartOperation(attribute);
            op.AddChange(new SetGridViewEditorChange(Editor, srcIndex, attribute, value));
            InOperation++;
            try
            {
                op.Run();
            }
            finally
            {
                InOperation--;
            }
        }

        /// <summary>
        /// Above zero while the grid's values are set directly, without undoable operations.
        /// </summary>
        public int DisableOperations { get; set; }

        /// <summary>
        /// Above zero while an operation of the grid runs.
        /// </summary>
        public int InOperation { get; set; }

        /// <summary>
        /// Above zero while code, not the user, changes the selection.
        /// </summary>
        public int InSetSelection { get; set; }

        /// <summary>
        /// The marks of rows cut, waiting to be pasted.
        /// </summary>
        public System.Drawing.Image CutNodeImage { get; set; }

        public System.Drawing.Image CutNodeAltImage { get; set; }

        /// <summary>
        /// The pane the grid shows in; null for none.
        /// </summary>
        public Pane Pane { get; set; }

        /// <summary>
        /// The columns whose values together tell rows apart.
        /// </summary>
        public List<string> UniqueKeyColumns { get; } = new List<string>();

        /// <summary>
        /// The index of the topmost selected row; -1 for none.
        /// </summary>
        public int FirstSelectedRowIndex
        {
            get { return SelectedRows.Count == 0 ? -1 : SelectedRows.Cast<DataGridViewRow>().Min(r => r.Index); }
        }

        /// <summary>
        /// Grid behaviours the designer sets: check boxes committed on click and updated together
        /// for the selection, column order and widths kept in the settings, a column header menu,
        /// the column a double click opens, values being loaded.
        /// </summary>
        public bool AutoCommitCheckBoxes { get; set; }

        public bool UpdateSelectedCheckBoxesInBulk { get; set; }

        public bool AutoSaveSettings { get; set; }

        public bool SaveColumnOrder { get; set; }

        public bool SaveUniqueColumnOrder { get; set; }

        public bool ShowColumnHeaderContextMenu { get; set; }

        public string DoubleClickedColumn { get; set; }

        public int InLoadValue { get; set; }

        /// <summary>
        /// Shows val at path ("row", display index, "attribute", name) in the column of that name.
        /// </summary>
        public virtual void SetPath(PropertyPath path, object val)
        {
            if (path.TryGetAt(0) != "row" || path.TryGetAt(2) != "attribute")
            {
                throw new ArgumentException("No cell at this path.", "path");
            }
            string column = Editor.MapPropertyToColumn(path.TryGetAt(3));
            if (Columns.Contains(column))
            {
                this[column, int.Parse(path.TryGetAt(1))].Value = val;
            }
        }

        #region Commands

        public virtual bool OnCommand(CommandContext cc)
        {
            if (cc.Command is EditNewCommand)
                return OnEditNewCommand(cc);
            if (cc.Command is EditCopyCommand)
                return OnEditCopyCommand(cc);
            if (cc.Command is EditCutCommand)
                return OnEditCutCommand(cc);
            if (cc.Command is EditDeleteCommand)
                return OnEditDeleteCommand(cc);
            if (cc.Command is EditPasteCommand)
                return OnEditPasteCommand(cc);
            return false;
        }

        /// <summary>
        /// Copies the selected rows (ProvideData) to the clipboard.
        /// </summary>
        protected virtual bool OnEditCopyCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SelectedRows.Count > 0;
                return true;
            }
            Clipboard.SetText(Convert.ToString(ProvideData(DataFormats.Text)));
            return true;
        }

        /// <summary>
        /// Copies the selected rows, then deletes them.
        /// </summary>
        protected virtual bool OnEditCutCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SelectedRows.Count > 0 && Editor.CanDelete;
                return true;
            }
            OnEditCopyCommand(cc);
            Delete();
            return true;
        }

        protected virtual bool OnEditDeleteCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SelectedRows.Count > 0 && Editor.CanDelete;
                return true;
            }
            Delete();
            return true;
        }

        /// <summary>
        /// Adds the rows of the XML on the clipboard in one operation.
        /// </summary>
        protected virtual bool OnEditPasteCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = Editor.CanPaste && Clipboard.ContainsText();
                return true;
            }
            System.Xml.XmlDocumentFragment fragment;
            try
            {
                fragment = Editor.Parse(Clipboard.GetText());
            }
            catch (System.Xml.XmlException)
            {
                cc.Aborted = true;
                return true;
            }
            Operation op = OperationOriginator.StartOperation(cc.Command.OperationName);
            op.AddChange(new InsertGridViewEditorChange(fragment));
            op.Run();
            return true;
        }

        public IResponder GetFirstResponder()
        {
            return this;
        }

        /// <summary>
        /// The nearest responder holding the grid (the view it is part of, else its editor).
        /// </summary>
        public IResponder GetNextResponder()
        {
            return (Parent == null ? null : CommandRouter.FindResponder(Parent)) ?? Editor;
        }

        /// <summary>
        /// Adds the editor's new item (CreateNewItemSource) as a row.
        /// </summary>
        protected virtual bool OnEditNewCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = Editor.CanAdd;
                return true;
            }
            string itemSource = Editor.CreateNewItemSource();
            if (itemSource == null)
            {
                cc.Aborted = true;
                return true;
            }
            CutSelection = null;
            Operation op = OperationOriginator.StartOperation(cc.Command.OperationName);
            op.AddChange(new InsertGridViewEditorChange(Editor.Parse(itemSource)));
            op.Run();
            Editor.OnAfterNewAdded(cc);
            return true;
        }

        #endregion

        /// <summary>
        /// Deletes the selected rows in one operation.
        /// </summary>
        protected void Delete()
        {
            List<int> rows = SelectedRows.Cast<DataGridViewRow>().Select(r => DisplayIndex2SrcIndex(r.Index)).ToList();
            if (rows.Count == 0)
                return;
            Operation op = OperationOriginator.StartOperation("Delete");
            foreach (int srcIndex in rows)
                op.AddChange(new DeleteGridViewEditorChange(Editor, srcIndex));
            op.Run();
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && AllowUserToDeleteRows && Editor != null && Editor.CanDelete && !IsCurrentCellInEditMode)
            {
                Delete();
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }

        #region Find and replace

        int mFindRow;
        int mFindColumn;
        int mFindOffset;

        /// <summary>
        /// The first step of the paths of this grid's hits, telling the grids of an editor apart.
        /// </summary>
        public int FindPathRoot { get; set; } = 1;

        /// <summary>
        /// Where the current search started; null for the top of the grid.
        /// </summary>
        public FindSelection FindAndReplaceStartSelection { get; set; }

        public bool SupportsReplace { get; set; }

        /// <summary>
        /// The columns a search looks into: the searchable ones, else all visible ones.
        /// </summary>
        List<DataGridViewColumn> SearchColumns
        {
            get
            {
                List<DataGridViewColumn> columns = Columns.Cast<DataGridViewColumn>().Where(c => IsSearchable(c)).ToList();
                return columns.Count > 0 ? columns : Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ToList();
            }
        }

        /// <summary>
        /// The hits of the phrase in the grid from (row, column, offset) on, in reading order.
        /// </summary>
        IEnumerable<FindSelection> Hits(FindAndReplaceContext fc, int fromRow, int fromColumn, int fromOffset)
        {
            List<DataGridViewColumn> columns = SearchColumns;
            for (int row = fromRow; row < Rows.Count; row++)
            {
                foreach (DataGridViewColumn column in columns.Where(c => row > fromRow || c.Index >= fromColumn))
                {
                    string text = Convert.ToString(this[column.Index, row].Value);
                    foreach (System.Text.RegularExpressions.Match match in fc.Matches(text))
                    {
                        if (row == fromRow && column.Index == fromColumn && match.Index < fromOffset)
                        {
                            continue;
                        }
                        yield return new FindSelection
                        {
                            Phrase = match.Value,
                            Length = match.Length,
                            CanReplace = SupportsReplace && !column.ReadOnly,
                            NodeRange = new TELTATRO.XmlTextApi.XmlNodeRange(string.Join("/", FindPathRoot, row, column.Index, match.Index)),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Selects the next hit after the last one; null when the grid holds no more.
        /// </summary>
        public virtual FindSelection Find(FindAndReplaceContext fc)
        {
            FindSelection fs = Hits(fc, mFindRow, mFindColumn, mFindOffset).FirstOrDefault();
            if (fs == null)
            {
                ClearCurrentFindSelection();
                return null;
            }
            HighlightFindSelection(CellFromSelection(fs), fs);
            return fs;
        }

        /// <summary>
        /// Every hit of the grid, as url with the hit in its Tag, into context's Results.
        /// </summary>
        public void FindAll(IUrl url, FindAndReplaceContext context)
        {
            foreach (FindSelection fs in Hits(context, 0, 0, 0))
            {
                context.Results.Add(new Url(url.ToString()) { Tag = fs });
            }
        }

        /// <summary>
        /// The cell a hit lies in.
        /// </summary>
        public DataGridViewCell CellFromSelection(FindSelection fs)
        {
            return this[fs.NodeRange.FromPath[2], fs.NodeRange.FromPath[1]];
        }

        /// <summary>
        /// Selects the row of the hit; the next Find goes on after it.
        /// </summary>
        public void HighlightFindSelection(DataGridViewCell cell, FindSelection fs)
        {
            InSetSelection++;
            try
            {
                ClearSelection();
            }
            finally
            {
                InSetSelection--;
            }
            Rows[cell.RowIndex].Selected = true;
            if (cell.Visible)
            {
                CurrentCell = cell;
            }
            mFindRow = cell.RowIndex;
            mFindColumn = cell.ColumnIndex;
            mFindOffset = fs.NodeRange.FromPath[3] + fs.Length;
        }

        /// <summary>
        /// Emptied (a new page or search is loading), the grid's next search starts at its top.
        /// </summary>
        protected override void OnRowsRemoved(DataGridViewRowsRemovedEventArgs e)
        {
            base.OnRowsRemoved(e);
            if (Rows.Count == 0)
            {
                ClearCurrentFindSelection();
            }
        }

        /// <summary>
        /// The next search starts at the top of the grid.
        /// </summary>
        public void ClearCurrentFindSelection()
        {
            mFindRow = mFindColumn = mFindOffset = 0;
        }

        /// <summary>
        /// Replaces every hit in the grid's cells, in one operation; returns how many.
        /// </summary>
        public virtual int ReplaceAll(FindAndReplaceContext fc)
        {
            int count = 0;
            Operation op = OperationOriginator.StartOperation(string.Format("Replace All \"{0}\"", fc.Phrase));
            foreach (IGrouping<DataGridViewCell, FindSelection> cell in Hits(fc, 0, 0, 0).Where(h => h.CanReplace).GroupBy(CellFromSelection).ToList())
            {
                string text = Convert.ToString(cell.Key.Value);
                count += cell.Count();
                string replaced = text;
                foreach (System.Text.RegularExpressions.Match match in fc.Matches(text).Cast<System.Text.RegularExpressions.Match>().Reverse())
                {
                    replaced = replaced.Remove(match.Index, match.Length).Insert(match.Index, fc.ReplaceWith ?? string.Empty);
                }
                op.AddChange(new SetGridViewEditorChange(Editor, DisplayIndex2SrcIndex(cell.Key.RowIndex), cell.Key.OwningColumn.Name, replaced));
            }
            op.Run();
            ClearCurrentFindSelection();
            return count;
        }

        #endregion
    }
}
