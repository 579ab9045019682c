namespace TELTATRO.AppKit
{
    /// <summary>
    /// One undoable change of an Operation. Do makes it (again after an undo), Undo takes it back.
    /// </summary>
    public abstract class Change
    {
        public abstract void Do();

        public abstract void Undo();
    }
}
