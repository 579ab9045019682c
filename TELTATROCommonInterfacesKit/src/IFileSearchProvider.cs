using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Gives Find in Files its files.
    /// </summary>
    public interface IFileSearchProvider
    {
        /// <summary>
        /// The folder searched by default; null when there is nothing to search.
        /// </summary>
        IUrl GetSearchRoot();

        /// <summary>
        /// The files below baseFolder (the search root when null) whose names match patterns.
        /// </summary>
        UrlList CollectSearchFiles(string patterns, IUrl baseFolder, FileTreeOperation fileOp);
    }
}
