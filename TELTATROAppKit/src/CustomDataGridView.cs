using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The program's grid: standard columns, row numbers in the row headers, selection on right
    /// click, removal of rows by the Delete key.
    /// </summary>
    public class CustomDataGridView : DataGridView
    {
        readonly HashSet<DataGridViewColumn> mSearchable = new HashSet<DataGridViewColumn>();

        /// <summary>Keeps multi-word column headers on one line.</summary>
        public bool AutoPatchHeaderCellsWithNonBreakingSpaces { get; set; }

        /// <summary>Selects the row under the mouse on a right click, before a context menu shows.</summary>
        public bool AutoSelectOnRightClick { get; set; }

        /// <summary>The colour of the single-line border; empty for the standard border.</summary>
        public Color BorderColor { get; set; }

        /// <summary>Draws each row's number in its header cell.</summary>
        public bool DisplayRowIndeces { get; set; }

        public StringFormat RowIndexFormat { get; set; }

        public int RowIndexFormatRightMargin { get; set; }

        /// <summary>Lets the grid handle cut, copy and paste itself.</summary>
        public bool HandleClipboardCommands { get; set; }

        /// <summary>The column whose value a list selection stands for.</summary>
        public string ListValueColumn { get; set; }

        /// <summary>Removes the current row when Delete is pressed.</summary>
        public bool RemoveRowsOnDelete { get; set; }

        /// <summary>Removes every selected row when Delete is pressed.</summary>
        public bool RemoveSelectedRowsOnDelete { get; set; }

        public bool SupportsFind { get; set; }

        public bool SupportsReplace { get; set; }

        /// <summary>Keeps rows in step with the XML nodes below SyncXmlRoot, one SyncXmlChild each.</summary>
        public bool SyncXml { get; set; }

        public string SyncXmlChild { get; set; }

        public string SyncXmlRoot { get; set; }

        public bool SyncXmlFromChildValues { get; set; }

        /// <summary>Set while the grid is being filled, so its handlers can ignore the changes.</summary>
        public bool WithinInit { get; set; }

        public DataGridViewTextBoxColumn AddStandardTextColumn(string name, string header, bool readonlyFlag)
        {
            return AddStandardColumn(new DataGridViewTextBoxColumn(), name, header, readonlyFlag);
        }

        public DataGridViewComboBoxColumn AddStandardComboBoxColumn(string name, string header, bool readonlyFlag, bool sortable)
        {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat };
            AddStandardColumn(column, name, header, readonlyFlag);
            column.SortMode = sortable ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            return column;
        }

        public DataGridViewColumn AddStandardIntColumn(string name, string header, bool readonlyFlag = true)
        {
            DataGridViewColumn column = AddStandardTextColumn(name, header, readonlyFlag);
            column.ValueType = typeof(int);
            return column;
        }

        /// <summary>
        /// Whether a search of the grid's text looks into column.
        /// </summary>
        public void SetSearchable(DataGridViewColumn column, bool searchable)
        {
            if (searchable)
                mSearchable.Add(column);
            else
                mSearchable.Remove(column);
        }

        /// <summary>
        /// The rows that hold a selected cell, each once, from the bottom up (so a change made
        /// at one of them leaves the places of those still to come as they were).
        /// </summary>
        public IEnumerable<DataGridViewRow> SelectedCellRows
        {
            get
            {
                return SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningRow).Distinct()
                    .OrderByDescending(r => r.Index).ToList();
            }
        }

        /// <summary>
        /// Adds an empty column that takes up the width the other columns leave.
        /// </summary>
        public void AddFillerColumn()
        {
            AddStandardColumn(new DataGridViewTextBoxColumn(), "Filler", string.Empty, true).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        public void RemoveSelectedRows()
        {
            foreach (DataGridViewRow row in SelectedRows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).ToList())
                Rows.Remove(row);
        }

        T AddStandardColumn<T>(T column, string name, string header, bool readonlyFlag) where T : DataGridViewColumn
        {
            column.Name = name;
            column.DataPropertyName = name;
            column.HeaderText = AutoPatchHeaderCellsWithNonBreakingSpaces ? header.Replace(' ', '\u00A0') : header;
            column.ReadOnly = readonlyFlag;
            Columns.Add(column);
            return column;
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            if (AutoSelectOnRightClick && e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                if (!Rows[e.RowIndex].Selected)
                    ClearSelection();
                Rows[e.RowIndex].Selected = true;
                if (e.ColumnIndex >= 0)
                    CurrentCell = Rows[e.RowIndex].Cells[e.ColumnIndex];
            }
            base.OnCellMouseDown(e);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && !IsCurrentCellInEditMode && (RemoveSelectedRowsOnDelete || RemoveRowsOnDelete))
            {
                if (RemoveSelectedRowsOnDelete)
                    RemoveSelectedRows();
                else if (CurrentRow != null && !CurrentRow.IsNewRow)
                    Rows.Remove(CurrentRow);
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!DisplayRowIndeces || !RowHeadersVisible)
                return;
            Rectangle header = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth - RowIndexFormatRightMargin, e.RowBounds.Height);
            e.Graphics.DrawString((e.RowIndex + 1).ToString(), Font, SystemBrushes.ControlText, header, RowIndexFormat ?? StringFormat.GenericDefault);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!BorderColor.IsEmpty && BorderStyle == BorderStyle.FixedSingle)
            {
                using (Pen pen = new Pen(BorderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// Whether a search of the grid's text looks into column.
        /// </summary>
        protected bool IsSearchable(DataGridViewColumn column)
        {
            return mSearchable.Contains(column);
        }
    }
}
