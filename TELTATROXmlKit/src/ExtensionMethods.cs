/*
 * Extends XDocument to load a document from an IUrl's file-system path.
 */
using System.Xml.Linq;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// The document at url.
        /// </summary>
        public static XDocument Load(this XDocument document, IUrl url)
        {
            // Returns a newly parsed document; the instance it is called on is not read.
            return XDocument.Load(url.ToFileSystemPath());
        }
    }
}
