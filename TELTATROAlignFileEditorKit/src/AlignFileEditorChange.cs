using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// A change of the cells of an align grid. A cell's content is its Tag (a tokenized string
    /// for text) or else its Value; CellData keeps contents by cell address for Undo.
    /// </summary>
    public abstract class AlignFileEditorChange : Change
    {
        readonly Dictionary<DataGridCell, object> mCellData = new Dictionary<DataGridCell, object>();

        protected CustomDataGridView GridView { get; set; }

        protected Dictionary<DataGridCell, object> CellData
        {
            get { return mCellData; }
        }

        /// <summary>
        /// The editor of the grid, which adds and removes its blank rows.
        /// </summary>
        protected ISegmentManipulator Manipulator
        {
            get { return CommandRouter.FindEditor(GridView) as ISegmentManipulator; }
        }

        protected DataGridCell ComputeAddress(DataGridViewCell cell)
        {
            return new DataGridCell(cell.RowIndex, cell.ColumnIndex);
        }

        /// <summary>
        /// The content of the cell at address: its Tag, else its Value, else an empty string.
        /// </summary>
        protected object GetCell(DataGridCell address)
        {
            DataGridViewCell cell = GridView[address.ColumnNumber, address.RowNumber];
            return cell.Tag ?? cell.Value ?? string.Empty;
        }

        protected void SetCell(DataGridCell address, object value)
        {
            SetCell(address, value, null);
        }

        /// <summary>
        /// Puts value into the cell at address: text as a tokenized string in the Tag, shown as
        /// display (its display string when null); other values in Value.
        /// </summary>
        protected void SetCell(DataGridCell address, object value, Displayer display)
        {
            DataGridViewCell cell = GridView[address.ColumnNumber, address.RowNumber];
            ITokenizedString text = value as ITokenizedString;
            if (text == null && value is string)
                text = new TokenizedString((string)value);
            cell.Tag = text;
            if (text == null)
                cell.Value = value;
            else
                cell.Value = display == null ? text.DisplayString : display(text);
        }
    }
}
