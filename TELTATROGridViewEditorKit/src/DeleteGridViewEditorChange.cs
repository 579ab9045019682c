/*
 * Removes one grid row and its XML node as an undoable step, and puts both back on Undo. Do
 * records everything Undo needs: the row object, its display position, and either the old Deleted
 * attribute or the node's parent and next sibling. Undo therefore must follow Do on the same
 * instance.
 */
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// Deletes a row: its node is marked Deleted="True" when the editor MarkDeleted, else taken
    /// out of the document; the row leaves the grid. Undo brings both back.
    /// </summary>
    class DeleteGridViewEditorChange : Change
    {
        readonly GridViewEditor mEditor;
        readonly int mIndex;
        DataGridViewRow mRow;
        int mDisplayIndex;
        string mOldMark;
        XmlNode mParent;
        XmlNode mNext;

        public DeleteGridViewEditorChange(GridViewEditor editor, int srcIndex)
        {
            mEditor = editor;
            mIndex = srcIndex;
        }

        public override void Do()
        {
            XmlNode node = mEditor.GetNodeAt(mIndex);
            // The grid may show rows in a different order than the source, so the source index is
            // mapped to a display position before the row is fetched and removed.
            mDisplayIndex = mEditor.GridView.SourceIndex2DisplayIndex(mIndex);
            mRow = mEditor.GridView.Rows[mDisplayIndex];
            if (mEditor.MarkDeleted)
            {
                mOldMark = node.GetAttributeString("Deleted", null);
                node.MarkForDeletion();
            }
            else
            {
                mParent = node.ParentNode;
                // The next sibling is kept so Undo can insert the node at its old place; for a
                // last child mNext is null and InsertBefore then appends it.
                mNext = node.NextSibling;
                node.RemoveNode();
            }
            mEditor.RemoveRow(mDisplayIndex);
        }

        public override void Undo()
        {
            XmlNode node = mEditor.GetNodeAt(mIndex);
            if (mEditor.MarkDeleted)
                node.SetAttributeString("Deleted", mOldMark);
            else
                mParent.InsertBefore(node, mNext);
            // The same row object goes back at its old display position, so its cells need not be
            // rebuilt.
            mEditor.GridView.Rows.Insert(mDisplayIndex, mRow);
        }
    }
}
