namespace TELTATRO.CommonInterfacesKit
{
    /// <summary>
    /// Unpacks a package file and finds the document it holds.
    /// </summary>
    public interface IFilePackageUnpacker
    {
        /// <summary>
        /// ';'-separated wildcard patterns of the document to open once unpacked.
        /// </summary>
        string ProjectPattern { set; }
    }
}
