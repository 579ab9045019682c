/*
 * Changes one attribute of one source row as an undoable step. Do reads the current value before
 * writing it, so Undo can write that value back.
 */
using TELTATRO.AppKit;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// Sets one column of one row (GridViewEditor.SetRowColumn); Undo sets the value it had.
    /// </summary>
    class SetGridViewEditorChange : Change
    {
        readonly GridViewEditor mEditor;
        readonly int mIndex;
        readonly string mAttribute;
        readonly object mValue;
        object mOldValue;

        public SetGridViewEditorChange(GridViewEditor editor, int srcIndex, string attribute, object value)
        {
            mEditor = editor;
            mIndex = srcIndex;
            mAttribute = attribute;
            mValue = value;
        }

        public override void Do()
        {
            // The old value is read again on every Do, so a redo after Undo captures the value
            // Undo restored.
            mOldValue = mEditor.GetRowColumn(mIndex, mAttribute);
            mEditor.SetRowValue(mIndex, mAttribute, mValue);
        }

        public override void Undo()
        {
            mEditor.SetRowValue(mIndex, mAttribute, mOldValue);
        }
    }
}
