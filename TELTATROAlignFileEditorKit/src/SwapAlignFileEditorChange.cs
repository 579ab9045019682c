/*
 * Exchanges two cells. Do saves both contents in CellData and then writes each cell's old content
 * into the other, and Undo writes the saved contents back in place.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// Exchanges the contents of two cells.
    /// </summary>
    public class SwapAlignFileEditorChange : AlignFileEditorChange
    {
        readonly DataGridCell mFirst;
        readonly DataGridCell mSecond;

        public SwapAlignFileEditorChange(DataGridViewCell first, DataGridViewCell second)
        {
            // The grid is taken from the first cell, so both cells are expected to belong to the
            // same grid.
            GridView = first.DataGridView as CustomDataGridView;
            mFirst = ComputeAddress(first);
            mSecond = ComputeAddress(second);
        }

        public override void Do()
        {
            // Both cells are read before either is written, because otherwise the second cell
            // would get its own new content back.
            CellData[mFirst] = GetCell(mFirst);
            CellData[mSecond] = GetCell(mSecond);
            SetCell(mFirst, CellData[mSecond]);
            SetCell(mSecond, CellData[mFirst]);
        }

        public override void Undo()
        {
            SetCell(mFirst, CellData[mFirst]);
            SetCell(mSecond, CellData[mSecond]);
        }
    }
}
