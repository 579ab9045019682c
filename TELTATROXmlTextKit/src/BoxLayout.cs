// Stands in for the box renderer's layout (TELTATRO.XmlTextKit): it keeps the views of a document;
// they draw its text, a paragraph per element that holds text.
using System.Collections.Generic;
using System.Xml;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// The layout of a box document in its views.
    /// </summary>
    public class BoxLayout
    {
        readonly List<BoxView> mBoxViews = new List<BoxView>();

        public BoxLayout(BoxDocument document, BoxLayoutSettings settings)
        {
            BoxDocument = document;
        }

        public BoxDocument BoxDocument { get; private set; }

        public List<BoxView> BoxViews
        {
            get { return mBoxViews; }
        }

        /// <summary>
        /// The address of the stylesheet the document links to (an HTML link element with
        /// rel="stylesheet"), or null.
        /// </summary>
        public string Stylesheet
        {
            get
            {
                XmlDocument document = BoxDocument.XmlDocument;
                XmlNode href = document == null ? null
                    : document.SelectSingleNode("//*[local-name()='link'][@rel='stylesheet']/@href");
                return href == null ? null : href.Value;
            }
        }

        /// <summary>
        /// A new view of the document, added to BoxViews.
        /// </summary>
        public virtual BoxView AddView()
        {
            var view = new BoxView(this);
            mBoxViews.Add(view);
            return view;
        }

        /// <summary>
        /// True when node holds a footnote element.
        /// </summary>
        public bool HasFootnotes(XmlNode node)
        {
            return node != null && node.SelectSingleNode(".//*[local-name()='footnote']") != null;
        }

        /// <summary>
        /// Lays the views out again.
        /// </summary>
        public void InvalidateFootnotes()
        {
            foreach (BoxView view in mBoxViews)
            {
                view.Relayout();
            }
        }
    }
}
