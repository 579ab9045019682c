namespace TELTATRO.AppKit
{
    /// <summary>
    /// The answer to a question asked about several files at once.
    /// </summary>
    public enum DialogAllResult
    {
        Yes,
        No,
        Abort,
    }
}
