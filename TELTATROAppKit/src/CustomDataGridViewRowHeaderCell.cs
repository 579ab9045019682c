/*
 * Makes a row header cell display its row's number counted from 1, ignoring the stored value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A row header cell that shows its row's number.
    /// </summary>
    public class CustomDataGridViewRowHeaderCell : DataGridViewRowHeaderCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // A negative row index shows nothing, and row 0 shows "1".
            return rowIndex < 0 ? string.Empty : (rowIndex + 1).ToString();
        }
    }
}
