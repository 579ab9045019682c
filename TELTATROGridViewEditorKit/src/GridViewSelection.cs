using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// The selected rows of a GridViewPaneView.
    /// </summary>
    public class GridViewSelection
    {
        readonly GridViewPaneView mView;

        internal GridViewSelection(GridViewPaneView view)
        {
            mView = view;
        }

        /// <summary>
        /// The selected rows in display order: their nodes when the editor UseRowNodes, else the
        /// grid rows.
        /// </summary>
        public IEnumerable Rows
        {
            get
            {
                return mView.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index)
                    .Select(r => mView.Editor.UseRowNodes ? mView.Editor.GetNodeAt(mView.DisplayIndex2SrcIndex(r.Index)) : (object)r);
            }
        }
    }
}
