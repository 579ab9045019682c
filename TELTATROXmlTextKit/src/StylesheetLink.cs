// Stands in for the box renderer's stylesheet link (TELTATRO.XmlTextKit).
namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// Which stylesheet a layout uses.
    /// </summary>
    public class StylesheetLink
    {
        /// <summary>
        /// The stylesheet the document links to itself.
        /// </summary>
        public static readonly StylesheetLink Default = new StylesheetLink();
    }
}
