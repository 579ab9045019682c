/*
 * Inserts blank cells below a reference row as an undoable change. Do adds the rows, then for each
 * column except SortOrder snapshots the reference cell and the cells below it into CellData and
 * shifts them down one row. Undo runs the base class's Do to take the blanks back out.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    public class AddBlankAlignFileEditorChange : RemoveBlankAlignFileEditorChange
    {
		protected int ReferenceRow { get; set; }

        public AddBlankAlignFileEditorChange(int count, DataGridViewRow refrow)
        {
			GridView = refrow.DataGridView as CustomDataGridView;
			BlankCount = count;
			ReferenceRow = refrow.Index;
        }

        public override void Do()
        {
			Manipulator.AddBlankRows(BlankCount);
			// Cleared on each run so that CellsToDelete holds only the first shifted cell of each
			// column from this Do.
			CellsToDelete.Clear();

			for (int i = 0; i < GridView.ColumnCount; i++)
			{
				if (i != GridView.Columns["SortOrder"].Index)
				{
					DataGridCell referenceCell = new DataGridCell(ReferenceRow, i);
					CellData[referenceCell] = GridView[i, ReferenceRow].Tag ?? GridView[i, ReferenceRow].Value ?? string.Empty;
					CellsToShift = LowerNeighbors(referenceCell, 1);

					if ((CellsToShift != null) && (CellsToShift.Count != 0))
					{
						CellsToDelete.Add(CellsToShift[0]);

						foreach (DataGridCell dc in CellsToShift)
						{
							DataGridViewCell currentcell = GridView[dc.ColumnNumber, dc.RowNumber];
							CellData[dc] = currentcell.Tag ?? currentcell.Value ?? string.Empty;
						}

						DoShift(1, false);
					}
				}
			}
		}

        public override void Undo()
        {
			base.Do();
        }

	}
}
