using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Packs the folders of a document (a project) into one package file.
    /// </summary>
    public interface IFilePackageCreator
    {
        /// <summary>
        /// The document packed; its folder holds RootFolders.
        /// </summary>
        IUrl SourceUrl { set; }

        /// <summary>
        /// The kind of package as users read it.
        /// </summary>
        string PackageFileType { set; }

        /// <summary>
        /// The extension of the package file.
        /// </summary>
        string PackageExtension { set; }

        /// <summary>
        /// The folders beside SourceUrl that go into the package.
        /// </summary>
        StringList RootFolders { get; }

        /// <summary>
        /// ';'-separated wildcard patterns of files left out.
        /// </summary>
        string ExcludeFilesPattern { set; }
    }
}
