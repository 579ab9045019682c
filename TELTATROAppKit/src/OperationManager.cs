using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The undo and redo history of an editor (its Owner), which contained editors may share.
    /// Each operation done or redone counts one up in Owner.Modified, each undone one down.
    /// </summary>
    public class OperationManager
    {
        readonly Stack<Operation> mUndo = new Stack<Operation>();
        readonly Stack<Operation> mRedo = new Stack<Operation>();
        Operation mOpen;
        int mDepth;

        public OperationManager(Editor owner)
        {
            Owner = owner;
        }

        public Editor Owner { get; private set; }

        /// <summary>
        /// An operation was started and has not run yet.
        /// </summary>
        public bool IsOperationOpen
        {
            get { return mOpen != null; }
        }

        /// <summary>
        /// A new operation of editor, or the open one when operations nest.
        /// </summary>
        internal Operation StartOperation(Editor editor, string name)
        {
            if (mOpen == null)
                mOpen = new Operation(this, editor, name);
            mDepth++;
            return mOpen;
        }

        internal void Run(Operation op)
        {
            if (op == mOpen)
            {
                if (--mDepth > 0)
                    return;
                mOpen = null;
            }
            if (op.ChangeCount == 0)
                return;
            op.Do();
            mUndo.Push(op);
            mRedo.Clear();
            Done(op);
        }

        public bool CanUndo
        {
            get { return mUndo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return mRedo.Count > 0; }
        }

        /// <summary>
        /// Takes back the last operation; false when there is none.
        /// </summary>
        public bool Undo()
        {
            if (mUndo.Count == 0)
                return false;
            Operation op = mUndo.Pop();
            op.Undo();
            mRedo.Push(op);
            Owner.Modified--;
            op.Editor.OnAfterUndoOperation(op);
            return true;
        }

        /// <summary>
        /// Does the last undone operation again; false when there is none.
        /// </summary>
        public bool Redo()
        {
            if (mRedo.Count == 0)
                return false;
            Operation op = mRedo.Pop();
            op.Do();
            mUndo.Push(op);
            Done(op);
            return true;
        }

        void Done(Operation op)
        {
            Owner.Modified++;
            op.Editor.OnAfterDoOperation(op);
        }
    }
}
