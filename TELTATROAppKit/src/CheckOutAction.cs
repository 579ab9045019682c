namespace TELTATRO.AppKit
{
    /// <summary>
    /// Why files are checked out before they change.
    /// </summary>
    public enum CheckOutAction
    {
        SuggestFile,
    }
}
