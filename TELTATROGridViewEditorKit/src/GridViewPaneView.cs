using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.GridViewEditorKit {
    /// <summary>
    /// The grid of a GridViewEditor. It is the editor's first responder: it adds new rows
    /// (EditNewCommand) and deletes the selected ones (Delete key); every change goes through an
    /// undoable operation of the editor.
    /// </summary>
    public class GridViewPaneView : CustomDataGridView, IResponder {
        public GridViewEditor Editor { get; set; }

        /// <summary>
        /// The editor the grid's operations belong to.
        /// </summary>
        protected Editor OperationOriginator { get { return Editor; } }

        public GridViewSelection Selection { get { return new GridViewSelection(this); } }

        /// <summary>
        /// The rows last cut, waiting to be pasted; null for none.
        /// </summary>
        public GridViewSelection CutSelection { get; set; }

        /// <summary>
        /// Data of the selection for the clipboard: the selected rows' visible cells, tab separated.
        /// </summary>
        public virtual object ProvideData(string format) {
            return string.Join(Environment.NewLine, SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index)
                .Select(r => string.Join("\t", r.Cells.Cast<DataGridViewCell>().Where(c => c.Visible).Select(c => c.FormattedValue))));
        }

        /// <summary>
        /// The display index of the row at source index srcrow (its place in Editor.Rows).
        /// </summary>
        public virtual int SourceIndex2DisplayIndex(int srcrow) {
            object node = Editor.GetNodeAt(srcrow);
            DataGridViewRow row = Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == node);
            return row == null ? -1 : row.Index;
        }

        public virtual int DisplayIndex2SrcIndex(int displayrow) {
            return Editor.Rows.IndexOf(Rows[displayrow].Tag as System.Xml.XmlNode);
        }

        /// <summary>
        /// Sets attribute of the row at source index srcIndex to value, as a change of the open
        /// operation or as an operation of its own.
        /// </summary>
        public void RunSetOperation(int srcIndex, string attribute, object value) {
            Operation op = OperationOriginator.StartOperation(attribute);
            op.AddChange(new SetGridViewEditorChange(Editor, srcIndex, attribute, value));
            op.Run();
        }

        #region Commands

        public virtual bool OnCommand(CommandContext cc) {
            if (cc.Command is EditNewCommand)
                return OnEditNewCommand(cc);
            return false;
        }

        public IResponder GetFirstResponder() {
            return this;
        }

        public IResponder GetNextResponder() {
            return Editor;
        }

        /// <summary>
        /// Adds the editor's new item (CreateNewItemSource) as a row.
        /// </summary>
        protected virtual bool OnEditNewCommand(CommandContext cc) {
            if (cc.InUpdate) {
                cc.Enabled = Editor.CanAdd;
                return true;
            }
            string itemSource = Editor.CreateNewItemSource();
            if (itemSource == null) {
                cc.Aborted = true;
                return true;
            }
            CutSelection = null;
            Operation op = OperationOriginator.StartOperation(cc.Command.OperationName);
            op.AddChange(new InsertGridViewEditorChange(Editor.Parse(itemSource)));
            op.Run();
            Editor.OnAfterNewAdded(cc);
            return true;
        }

        #endregion

        /// <summary>
        /// Deletes the selected rows in one operation.
        /// </summary>
        protected void Delete() {
            List<int> rows = SelectedRows.Cast<DataGridViewRow>().Select(r => DisplayIndex2SrcIndex(r.Index)).ToList();
            if (rows.Count == 0)
                return;
            Operation op = OperationOriginator.StartOperation("Delete");
            foreach (int srcIndex in rows)
                op.AddChange(new DeleteGridViewEditorChange(Editor, srcIndex));
            op.Run();
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete && AllowUserToDeleteRows && Editor != null && Editor.CanDelete && !IsCurrentCellInEditMode) {
                Delete();
                return true;
            }
            return base.ProcessDataGridViewKey(e);
        }
    }
}
