/*
 * Records which selected cells to join, grouped by column and sorted by row. Do saves each cell's
 * content in CellData, writes the joined text into the top cell, blanks the others and lists them
 * in CellsToDelete. Undo writes every saved content back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// Joins the selected cells of each column into the topmost of them, a space between two
    /// texts; the others become blank and are listed in CellsToDelete for a
    /// RemoveBlankAlignFileEditorChange of the same operation.
    /// </summary>
    public class JoinAlignFileEditorChange : AlignFileEditorChange
    {
        readonly List<List<DataGridCell>> mColumns;
        readonly AlignCellList mCellsToDelete = new AlignCellList();

        public JoinAlignFileEditorChange(DataGridViewSelectedCellCollection cells)
        {
            List<DataGridViewCell> selected = cells.Cast<DataGridViewCell>().ToList();
            // GridView comes from the first selected cell, so an empty selection leaves it unset
            // and leaves mColumns empty.
            if (selected.Count > 0)
                GridView = selected[0].DataGridView as CustomDataGridView;
            mCellsToDelete.GridView = GridView;
            // Columns with a single selected cell are dropped. For example, rows 3 and 5 of column
            // 1 plus row 2 of column 2 give one group, rows 3 then 5 of column 1.
            mColumns = selected.GroupBy(c => c.ColumnIndex).Where(g => g.Count() > 1)
                .Select(g => g.OrderBy(c => c.RowIndex).Select(ComputeAddress).ToList()).ToList();
        }

        public AlignCellList CellsToDelete
        {
            get { return mCellsToDelete; }
        }

        public override void Do()
        {
            // Emptied first, so running Do again for a redo doesn't list the same cells twice.
            mCellsToDelete.Clear();
            foreach (List<DataGridCell> column in mColumns)
            {
                ITokenizedString joined = TokenizedString.Empty;
                foreach (DataGridCell cell in column)
                {
                    // The content is saved before it is overwritten, so Undo can restore it.
                    CellData[cell] = GetCell(cell);
                    // Content that isn't tokenized is turned into text first, so every kind of
                    // cell content can be joined.
                    joined = Join(joined, CellData[cell] as ITokenizedString ?? new TokenizedString(Convert.ToString(CellData[cell])));
                }
                // Only the selected cells change, and unselected rows lying between them keep
                // their text.
                SetCell(column[0], joined);
                foreach (DataGridCell cell in column.Skip(1))
                {
                    SetCell(cell, string.Empty);
                    mCellsToDelete.Add(cell);
                }
            }
        }

        /// <summary>
        /// An empty side returns the other side unchanged, and a space is added only when neither
        /// side has whitespace at the seam. For example, "Hello" and "world" give "Hello world",
        /// while "Hello " and "world" get no extra space.
        /// </summary>
        static ITokenizedString Join(ITokenizedString first, ITokenizedString second)
        {
            if (first.IsEmpty)
                return second;
            if (second.IsEmpty)
                return first;
            if (!char.IsWhiteSpace(first.ComparisonString[first.ComparisonString.Length - 1]) && !char.IsWhiteSpace(second.ComparisonString[0]))
                first = first.Append(new TokenizedString(" "));
            return first.Append(second);
        }

        /// <summary>
        /// Restores every cell of each column, the top cell included, from the contents saved by
        /// Do.
        /// </summary>
        public override void Undo()
        {
            foreach (List<DataGridCell> column in mColumns)
            {
                foreach (DataGridCell cell in column)
                    SetCell(cell, CellData[cell]);
            }
        }
    }
}
