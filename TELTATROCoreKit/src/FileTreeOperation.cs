namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Which part of a folder tree a file operation covers.
    /// </summary>
    public enum FileTreeOperation
    {
        /// <summary>Files directly in the folder.</summary>
        FolderOnly,
        /// <summary>Files in the folder and in all its subfolders, at any depth.</summary>
        AllChildrenOnly,
        /// <summary>Files whose folder is the folder itself (as FolderOnly).</summary>
        JustDirectChildFolder
    }
}
