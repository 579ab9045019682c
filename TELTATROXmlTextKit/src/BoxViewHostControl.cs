// Stands in for the box renderer's host control (TELTATRO.XmlTextKit): it shows a box document in
// a box view that draws its text.
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// Hosts the view of one box document; LoadDocument puts another document in. A subclass makes
    /// the document of a web page or an XML document.
    /// </summary>
    public abstract class BoxViewHostControl : PaneView
    {
        public BoxDocument BoxDocument { get; set; }

        public BoxLayout BoxLayout { get; private set; }

        public BoxView BoxView { get; private set; }

        public ExecContext ExecContext { get; set; }

        public BoxLayoutSettings LayoutSettings { get; set; }

        public BoxViewSettings ViewSettings { get; set; }

        /// <summary>
        /// The archive the document's files come from; null for files on disk.
        /// </summary>
        public ZipArchive FileArchive { get; set; }

        public Registry Registry { get; set; }

        /// <summary>
        /// The file the document shown stands for.
        /// </summary>
        public IUrl ReferenceUrl { get; set; }

        /// <summary>
        /// The host that shows the other side of a pair of documents.
        /// </summary>
        public BoxViewHostControl SynchronizedTextControl { get; set; }

        /// <summary>
        /// Shows document in a new layout and view, in place of the one shown before.
        /// </summary>
        public virtual void LoadDocument(BoxDocument document)
        {
            if (BoxView != null)
            {
                Controls.Remove(BoxView);
                BoxView.Dispose();
            }
            BoxDocument = document;
            BoxLayout = new BoxLayout(document, LayoutSettings);
            BoxView = BoxLayout.AddView();
            BoxView.Dock = DockStyle.Fill;
            Controls.Add(BoxView);
        }

        /// <summary>
        /// Shows the web page at url.
        /// </summary>
        public abstract void LoadDocument(IUrl url);

        /// <summary>
        /// Shows xmlDocument, its references resolved against ReferenceUrl.
        /// </summary>
        public abstract void LoadDocument(XmlDocument xmlDocument);

        /// <summary>
        /// Puts the focus in the view.
        /// </summary>
        public void SelectPrimary()
        {
            if (BoxView != null)
            {
                BoxView.Focus();
            }
            else
            {
                Focus();
            }
        }
    }
}
