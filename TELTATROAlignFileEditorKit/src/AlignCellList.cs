using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// Addresses of cells of one grid, which one change fills for another to use.
    /// </summary>
    public class AlignCellList : List<DataGridCell>
    {
        public CustomDataGridView GridView { get; set; }
    }
}
