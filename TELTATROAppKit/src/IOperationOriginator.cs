namespace TELTATRO.AppKit
{
    /// <summary>
    /// Something that starts undoable operations (an editor).
    /// </summary>
    public interface IOperationOriginator
    {
        Operation StartOperation(string name);
    }
}
