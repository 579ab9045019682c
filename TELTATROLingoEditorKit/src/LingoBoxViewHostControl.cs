/*
 * Hosts box views for LingoBoxDocument instances: each overload turns its input into a
 * LingoBoxDocument and passes it on to the BoxDocument overload, which simply defers to the base
 * control. A URL whose Tag already holds a LingoBoxDocument reuses that document. Otherwise a
 * web-mode document is built, given this control's ExecContext and loaded from the URL.
 */
using TELTATRO.CoreKit;
using TELTATRO.XmlTextKit;
using System.Xml;
using System.Xml.XPath;

namespace TELTATRO.LingoEditorKit
{
    public class LingoBoxViewHostControl : TELTATRO.XmlTextKit.BoxViewHostControl
	{
		public bool IsPreview { get; set; }

		public LingoBoxViewHostControl()
		{
		}

		public override void LoadDocument(BoxDocument doc)
		{
			base.LoadDocument(doc);
		}

		public override void LoadDocument(IUrl path)
		{
			// Stored before loading so that a later XmlDocument load can fall back on this URL as
			// its source.
			ReferenceUrl = path;

			if (path.Tag is LingoBoxDocument)
			{
                var lingoBoxDoc = path.Tag as LingoBoxDocument;
				LoadDocument(lingoBoxDoc);
			}
			else
			{
                var lingoBoxDoc = new LingoBoxDocument(TELTATRO.XmlTextKit.BoxDocument.Mode.Web);
                lingoBoxDoc.EnableHtmlPatches = true;
                lingoBoxDoc.ExecContext = ExecContext;
                lingoBoxDoc.Load(path);
				LoadDocument(lingoBoxDoc);
			}
		}

        public override void LoadDocument(XmlDocument xmldoc)
        {
			// The current document is disposed and cleared before its replacement is built.
			if (BoxDocument != null)
			{
				BoxDocument.Dispose();
				BoxDocument = null;
			}
            
			LingoBoxDocument lingoBoxDoc = new LingoBoxDocument(TELTATRO.XmlTextKit.BoxDocument.Mode.Web);
			lingoBoxDoc.ExecContext = ExecContext;
			// The reference URL becomes the source only when the XML carries no base URI of its
			// own.
			if (this.ReferenceUrl != null && string.IsNullOrEmpty(xmldoc.BaseURI))
			{
                lingoBoxDoc.SourceUrl = this.ReferenceUrl;
			}

		    lingoBoxDoc.Load(xmldoc);
			LoadDocument(lingoBoxDoc);
		}
    }
}
