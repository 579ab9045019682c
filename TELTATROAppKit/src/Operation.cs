using System;
using System.Collections.Generic;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// An undoable group of changes, started by Editor.StartOperation. AddChange collects, Run
    /// does them all and records the operation in the editor's OperationManager.
    /// </summary>
    public class Operation
    {
        readonly List<Change> mChanges = new List<Change>();
        readonly OperationManager mManager;

        internal Operation(OperationManager manager, Editor editor, string name)
        {
            mManager = manager;
            Editor = editor;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// The editor that started the operation; its OnAfterDo/UndoOperation follow each run.
        /// </summary>
        public Editor Editor { get; private set; }

        internal int ChangeCount { get { return mChanges.Count; } }

        public void AddChange(Change change)
        {
            mChanges.Add(change);
        }

        /// <summary>
        /// Does the changes in order; inside an enclosing operation, they run with it instead.
        /// </summary>
        public void Run()
        {
            mManager.Run(this);
        }

        /// <summary>
        /// Runs the operation; a failure is shown to the user instead of passed on. False when it failed.
        /// </summary>
        public bool TryRunWithUI()
        {
            try
            {
                Run();
                return true;
            }
            catch (Exception e)
            {
                new UserAssistent(Editor).ReportException(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Does the changes in order; when one fails, those done are undone and the failure passes on.
        /// </summary>
        internal void Do()
        {
            int done = 0;
            try
            {
                for (; done < mChanges.Count; done++)
                    mChanges[done].Do();
            }
            catch
            {
                while (--done >= 0)
                    mChanges[done].Undo();
                throw;
            }
        }

        internal void Undo()
        {
            for (int i = mChanges.Count - 1; i >= 0; i--)
                mChanges[i].Undo();
        }
    }
}
