namespace TELTATRO.CoreKit
{
    /// <summary>
    /// Extension lists of kinds of files.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// HTML and XHTML files.
        /// </summary>
        public static string XhtmlFile
        {
            get { return "htm;html;xhtml"; }
        }
    }
}
