/*
 * Builds the shift as a list of selected cell addresses plus an offset. For each column, Do
 * snapshots every row in the affected span into CellData and rewrites the span, recording each
 * written cell in mAffected, then selects the moved cells at their new rows. Undo writes the
 * snapshots back and selects the original cells.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// Moves the selected cells of each column offset rows (-1 up, +1 down); the cells they pass
    /// take the places they leave, in order. The selection moves with the cells.
    /// </summary>
    public class ShiftAlignFileEditorChange : AlignFileEditorChange
    {
        readonly List<DataGridCell> mCells;
        readonly int mOffset;
        readonly Displayer mDisplayer;
        /// <summary>
        /// Lists every cell written by the last Do, which are exactly the cells Undo restores.
        /// </summary>
        readonly List<DataGridCell> mAffected = new List<DataGridCell>();

        public ShiftAlignFileEditorChange(DataGridViewSelectedCellCollection cells, int offset, Displayer displayer)
        {
            List<DataGridViewCell> selected = cells.Cast<DataGridViewCell>().ToList();
            if (selected.Count > 0)
                GridView = selected[0].DataGridView as CustomDataGridView;
            mCells = selected.Select(ComputeAddress).ToList();
            mOffset = offset;
            mDisplayer = displayer;
        }

        public override void Do()
        {
            mAffected.Clear();
            foreach (IGrouping<int, DataGridCell> column in mCells.GroupBy(c => c.ColumnNumber))
            {
                List<int> moved = column.Select(c => c.RowNumber).OrderBy(r => r).ToList();
                // The span runs from the first moved row to the last, widened by the offset on the
                // side the cells move toward. For example, rows 2 and 3 moving up by -1 give the
                // span 1 to 3.
                int first = moved[0] + System.Math.Min(mOffset, 0);
                int last = moved[moved.Count - 1] + System.Math.Max(mOffset, 0);
                // Maps each destination row to the row it comes from, so in the example above row
                // 1 takes row 2 and row 2 takes row 3.
                Dictionary<int, int> from = moved.ToDictionary(r => r + mOffset);
                // The rows that are passed over, in ascending order, fill the slots the moved
                // cells leave. In the example, row 1 goes to row 3.
                Queue<int> passed = new Queue<int>(Enumerable.Range(first, last - first + 1).Where(r => !moved.Contains(r)));
                // Every row in the span is read before any is written, so the copies below always
                // take old contents.
                for (int row = first; row <= last; row++)
                    CellData[new DataGridCell(row, column.Key)] = GetCell(new DataGridCell(row, column.Key));
                for (int row = first; row <= last; row++)
                {
                    DataGridCell cell = new DataGridCell(row, column.Key);
                    int source = from.ContainsKey(row) ? from[row] : passed.Dequeue();
                    SetCell(cell, CellData[new DataGridCell(source, column.Key)], mDisplayer);
                    mAffected.Add(cell);
                }
            }
            // The selection follows the cells, each moved by the offset.
            Select(mCells.Select(c => new DataGridCell(c.RowNumber + mOffset, c.ColumnNumber)));
        }

        public override void Undo()
        {
            // Writes back every cell that Do changed, then restores the original selection.
            foreach (DataGridCell cell in mAffected)
                SetCell(cell, CellData[cell], mDisplayer);
            Select(mCells);
        }

        void Select(IEnumerable<DataGridCell> cells)
        {
            GridView.ClearSelection();
            foreach (DataGridCell cell in cells)
                GridView[cell.ColumnNumber, cell.RowNumber].Selected = true;
        }
    }
}
