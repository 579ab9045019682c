/*
 * Appends the top-level nodes of a parsed fragment to the data root and to the grid as one
 * undoable step. The constructor captures the nodes once, so the same node objects are appended on
 * each Do and removed on each Undo. The first Do builds grid rows through the editor and keeps
 * them; later Do calls reuse those row objects instead of creating new ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// Appends the elements of a fragment made by GridViewEditor.Parse to the editor's
    /// RootDataElement, each as a new last row; Undo takes them out again.
    /// </summary>
    public class InsertGridViewEditorChange : Change
    {
        readonly GridViewEditor mEditor;
        readonly List<XmlNode> mNodes;
        List<DataGridViewRow> mRows;

        public InsertGridViewEditorChange(XmlDocumentFragment fragment)
        {
            mEditor = GridViewEditor.ParsedBy(fragment);
            // The list is taken here, before any Do, because appending moves each node out of the
            // fragment.
            mNodes = fragment.LookupChildren(null).Cast<XmlNode>().ToList();
        }

        public override void Do()
        {
            XmlNode root = mEditor.RootDataElement;
            foreach (XmlNode node in mNodes)
                root.AppendChild(node);
            if (mRows == null)
            {
                // The new rows are those past the count from before adding; with 5 rows and 2
                // nodes, rows 5 and 6 become mRows.
                int first = mEditor.GridView.RowCount;
                foreach (XmlNode node in mNodes)
                    mEditor.AddRow(node);
                mRows = mEditor.GridView.Rows.Cast<DataGridViewRow>().Skip(first).ToList();
                return;
            }
            // On redo the saved rows return at the end of the grid and the nodes rejoin the
            // editor's Rows, both in mNodes order.
            mEditor.Rows.AddRange(mNodes);
            mEditor.GridView.Rows.AddRange(mRows.ToArray());
        }

        public override void Undo()
        {
            // mRows is set only by Do, so Undo must not run before a Do.
            foreach (DataGridViewRow row in mRows)
                mEditor.GridView.Rows.Remove(row);
            foreach (XmlNode node in mNodes)
            {
                mEditor.Rows.Remove(node);
                node.RemoveNode();
            }
        }
    }
}
