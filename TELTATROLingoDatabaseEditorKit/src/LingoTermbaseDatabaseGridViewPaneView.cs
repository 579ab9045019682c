/*
 * Grid pane for the termbase editor, handling new entries and row-index mapping. The new-entry
 * command parses a template entry from the editor, lets AddTermDialog fill it, drops tig elements
 * with no term text, and inserts the fragment as one operation. Source and display indexes are
 * translated through the hidden SortOrder column written at load time.
 */
using System;
using TELTATRO.GridViewEditorKit;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.XmlKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoTermbaseKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public class LingoTermbaseDatabaseGridViewPaneView : LingoDatabaseGridViewPaneView
    {

        public LingoTermbaseDatabaseGridViewPaneView()
        {
        }

        #region New Item
        /// <summary>
        /// Enabled by the editor's CanAdd. A null item source aborts the command.
        /// </summary>
        protected override bool OnEditNewCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = this.Editor.CanAdd;
                return true;
            }

            string itemSource = this.Editor.CreateNewItemSource();
            if (itemSource == null)
            {
                cc.Aborted = true;
                return true;
            }
            this.CutSelection = null;
            XmlDocumentFragment fragment = this.Editor.Parse(itemSource);
            // entryNode is the fragment's own first child, so edits and removals made on it are
            // what the insert change receives.
            XmlNode entryNode = fragment.FirstChild;
            using (var dlg = new AddTermDialog())
            {
                dlg.TermbaseAdminController = this.Editor.TermbaseAdminController;
                dlg.EntryNode = entryNode;
                dlg.DestinationTermbase = (this.Editor as LingoTermbaseDatabaseGridViewEditor).Termbase;
                dlg.ReferenceDocument = this.Editor.DatabaseDocument;
                System.Windows.Forms.DialogResult ok = dlg.Run(this); 
                if (ok == System.Windows.Forms.DialogResult.Cancel)
                    return true;
                // This call also strips empty tigs. When no term was entered, Cancel-like
                // behaviour follows and nothing is inserted.
                if (NewlyAddedNonEmpties(entryNode) == 0)
                    return true;
                dlg.EntryNode.SetTbxEditDate(DateTime.Now);
            }

            Operation op = this.OperationOriginator.StartOperation(cc.Command.OperationName);
            op.AddChange(new InsertGridViewEditorChange(fragment));
            op.Run();

            this.Editor.OnAfterNewAdded(cc);
            return true;
        }

        /// <summary>
        /// Counts tig elements whose term text is non-empty and removes the others from their
        /// parents. With one filled and one blank tig, it returns 1 and one tig remains.
        /// </summary>
        private int NewlyAddedNonEmpties(XmlNode entryNode)
        {
            var nodes = XmlNodeWrapper.LookupDecendants(entryNode,"tig");
            int cnt = 0;
            foreach (XmlNode t in nodes)
            {
                if (!String.IsNullOrEmpty(t.GetTbxTermText()))
                {
                    cnt++;
                }
                else
                    t.ParentNode.RemoveChild(t);
            }
            return cnt;
        }

        /// <summary>
        /// Linear scan for the row whose SortOrder equals srcrow. Falls back to srcrow itself when
        /// no row matches, including rows whose SortOrder cannot be read as an int (-1).
        /// </summary>
        public override int SourceIndex2DisplayIndex(int srcrow)
        {
            //find original row
            foreach (DataGridViewRow row in this.Rows)
            {
                if (Value.GetIntValue(row.Cells["SortOrder"].Value, -1) == srcrow)
                    return row.Index;
            }
            return srcrow;
        }

        /// <summary>
        /// Returns the display row's SortOrder, or displayrow unchanged when that cell holds no
        /// int.
        /// </summary>
        public override int DisplayIndex2SrcIndex(int displayrow)
        {
            return Value.GetIntValue(this["SortOrder", displayrow].Value, displayrow);
        }

        #endregion

    }
}
