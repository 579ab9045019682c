namespace TELTATRO.AppKit
{
    /// <summary>
    /// What became of an entry sent to a termbase (UPLOADED, ERROR_ALREADY_EXISTS) or to a
    /// translation memory (the others).
    /// </summary>
    public enum UploadStatus
    {
        UPLOADED,
        ERROR_ALREADY_EXISTS,
        Added,
        Updated,
        Replaced,
        Conflict,
        Cancelled
    }
}
