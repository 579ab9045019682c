// Stands in for the box renderer's document (TELTATRO.XmlTextKit): it holds the XML document a
// box view draws the text of.
using System;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// The document a box layout lays out: an XML document, read from a file or handed over.
    /// </summary>
    public class BoxDocument : IDisposable
    {
        /// <summary>
        /// How the document is read: Web for (X)HTML pages.
        /// </summary>
        public enum Mode
        {
            Web
        }

        /// <summary>
        /// The stand-in reads every document as XML, whatever mode.
        /// </summary>
        public BoxDocument(Mode mode)
        {
        }

        /// <summary>
        /// Raised when another XML document was loaded, so the views draw it.
        /// </summary>
        internal event EventHandler Loaded;

        public ExecContext ExecContext { get; set; }

        /// <summary>
        /// Whether the renderer's fixes for HTML are applied; the stand-in reads XHTML as it is.
        /// </summary>
        public bool EnableHtmlPatches { get; set; }

        /// <summary>
        /// Where the document comes from; relative references resolve against it.
        /// </summary>
        public IUrl SourceUrl { get; set; }

        public XmlDocument XmlDocument { get; private set; }

        public XmlNode RootNode
        {
            get { return XmlDocument == null ? null : XmlDocument.DocumentElement; }
        }

        /// <summary>
        /// Reads the document at url (its document type is not read).
        /// </summary>
        public void Load(IUrl url)
        {
            var document = new XmlDocument();
            XmlDocumentWrapper.LoadWithoutDocType(document, url);
            SourceUrl = url;
            Load(document);
        }

        /// <summary>
        /// Shows document.
        /// </summary>
        public void Load(XmlDocument document)
        {
            XmlDocument = document;
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            XmlDocument = null;
            Loaded = null;
        }
    }
}
