/*
 * Grid pane for the language database editor, with fixed row heights, full-row selection and no
 * row headers, whose clipboard data is the XLIFF text of the selected rows.
 */
using System.Text;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.GridViewEditorKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public class LingoDatabaseGridViewPaneView : GridViewPaneView
    {
        public LingoDatabaseGridViewPaneView()
        {
            AllowUserToResizeRows = false;
            AllowUserToResizeColumns = true;
            AllowUserToDeleteRows = true;
            AllowUserToAddRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            RowHeadersVisible = false;
        }

        public override object ProvideData(string format)
        {
            var sb = new StringBuilder();
            // The format argument is not consulted. Each selected row that implements
            // ITokenizedString adds its XliffString on its own line, other rows are skipped, and
            // an empty selection gives an empty string.
            foreach (object o in Selection.Rows)
            {
                if (o is ITokenizedString)
                    sb.AppendLine(((ITokenizedString) o).XliffString);
            }

            return sb.ToString();
        }
    }
}
