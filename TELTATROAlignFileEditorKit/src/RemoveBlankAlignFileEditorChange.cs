using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// Deletes cells: the cells below each move up by one in its column, and the blank rows
    /// this leaves at the end of the grid go. Undo brings the rows and the cells back.
    /// </summary>
    public class RemoveBlankAlignFileEditorChange : AlignFileEditorChange
    {
        readonly List<KeyValuePair<DataGridCell, object>> mDeleted = new List<KeyValuePair<DataGridCell, object>>();
        readonly AlignCellList mCellsToDelete;

        protected RemoveBlankAlignFileEditorChange()
        {
            mCellsToDelete = new AlignCellList();
        }

        public RemoveBlankAlignFileEditorChange(DataGridViewSelectedCellCollection cells)
            : this()
        {
            foreach (DataGridViewCell cell in cells)
            {
                GridView = cell.DataGridView as CustomDataGridView;
                mCellsToDelete.Add(ComputeAddress(cell));
            }
        }

        /// <summary>
        /// Deletes the cells in cells as they are when the change is done (another change of
        /// the same operation may fill it first).
        /// </summary>
        public RemoveBlankAlignFileEditorChange(AlignCellList cells)
        {
            mCellsToDelete = cells;
        }

        /// <summary>
        /// Rows added (AddBlank) or the blank rows removed at the end.
        /// </summary>
        protected int BlankCount { get; set; }

        public AlignCellList CellsToDelete
        {
            get { return mCellsToDelete; }
        }

        protected IList<DataGridCell> CellsToShift { get; set; }

        /// <summary>
        /// The cells of cell's column from distance rows below it to the last row.
        /// </summary>
        protected List<DataGridCell> LowerNeighbors(DataGridCell cell, int distance)
        {
            List<DataGridCell> cells = new List<DataGridCell>();
            for (int row = cell.RowNumber + distance; row < GridView.RowCount; row++)
                cells.Add(new DataGridCell(row, cell.ColumnNumber));
            return cells;
        }

        /// <summary>
        /// Moves the contents of CellsToShift (kept in CellData) distance rows up or down; the
        /// cells none moved into become blank, and contents moved past the grid's end are dropped.
        /// </summary>
        protected void DoShift(int distance, bool up)
        {
            HashSet<DataGridCell> filled = new HashSet<DataGridCell>();
            foreach (DataGridCell cell in CellsToShift)
            {
                DataGridCell to = new DataGridCell(cell.RowNumber + (up ? -distance : distance), cell.ColumnNumber);
                if (to.RowNumber < 0 || to.RowNumber >= GridView.RowCount)
                    continue;
                SetCell(to, CellData[cell]);
                filled.Add(to);
            }
            foreach (DataGridCell cell in CellsToShift)
            {
                if (!filled.Contains(cell))
                    SetCell(cell, string.Empty);
            }
        }

        public override void Do()
        {
            if (GridView == null)
                GridView = mCellsToDelete.GridView;
            mDeleted.Clear();
            foreach (DataGridCell cell in mCellsToDelete.OrderByDescending(c => c.RowNumber))
            {
                mDeleted.Add(new KeyValuePair<DataGridCell, object>(cell, GetCell(cell)));
                SetCell(cell, string.Empty);
                CellsToShift = LowerNeighbors(cell, 1);
                foreach (DataGridCell below in CellsToShift)
                    CellData[below] = GetCell(below);
                DoShift(1, true);
            }
            BlankCount = Manipulator.RemoveBlankRows();
        }

        public override void Undo()
        {
            Manipulator.AddBlankRows(BlankCount);
            for (int i = mDeleted.Count - 1; i >= 0; i--)
            {
                DataGridCell cell = mDeleted[i].Key;
                CellsToShift = LowerNeighbors(cell, 0);
                foreach (DataGridCell below in CellsToShift)
                    CellData[below] = GetCell(below);
                DoShift(1, false);
                SetCell(cell, mDeleted[i].Value);
            }
        }
    }
}
