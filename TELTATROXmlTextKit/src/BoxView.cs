// Stands in for the box renderer's view (TELTATRO.XmlTextKit): it draws the text of its layout's
// document, a paragraph per element that holds text, and highlights the paragraphs selected.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.XmlTextApi;

namespace TELTATRO.XmlTextKit
{
    /// <summary>
    /// A scrolling view of a box document.
    /// </summary>
    public class BoxView : Panel
    {
        const int Gap = 6;

        class Paragraph
        {
            public XmlElement Element;
            public string Text;
            public Rectangle Bounds;
        }

        readonly BoxLayout mLayout;
        readonly BoxOperationManager mOperationManager = new BoxOperationManager();
        readonly List<Paragraph> mParagraphs = new List<Paragraph>();
        readonly HashSet<XmlElement> mSelected = new HashSet<XmlElement>();

        public BoxView(BoxLayout layout)
        {
            mLayout = layout;
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
            mLayout.BoxDocument.Loaded += OnDocumentLoaded;
            Relayout();
        }

        public BoxLayout BoxLayout
        {
            get { return mLayout; }
        }

        /// <summary>
        /// The host control that shows this view.
        /// </summary>
        public BoxViewHostControl BoxViewHostControl
        {
            get { return Parent as BoxViewHostControl; }
        }

        /// <summary>
        /// The view's edit history; the stand-in's views show only, so no operation runs in them.
        /// </summary>
        public BoxOperationManager OperationManager
        {
            get { return mOperationManager; }
        }

        /// <summary>
        /// How far the view is scrolled down, in pixels.
        /// </summary>
        public int ScrollY
        {
            get { return -AutoScrollPosition.Y; }
            set { AutoScrollPosition = new Point(-AutoScrollPosition.X, value); }
        }

        /// <summary>
        /// The text of the document's first element called name (its title for "title"), or
        /// defaultValue.
        /// </summary>
        public string LookupFileProperty(string name, string defaultValue)
        {
            XmlDocument document = mLayout.BoxDocument.XmlDocument;
            XmlNodeList found = document == null ? null : document.GetElementsByTagName(name);
            return found == null || found.Count == 0 ? defaultValue : Normalize(found[0].InnerText);
        }

        /// <summary>
        /// Selects the paragraphs of the node the range starts at and scrolls to them.
        /// </summary>
        public void SelectText(XmlNodeRange range)
        {
            XmlNode node = mLayout.BoxDocument.XmlDocument;
            foreach (int index in range.FromPath)
            {
                node = node == null || index >= node.ChildNodes.Count ? null : node.ChildNodes[index];
            }
            Select(p => node != null && (IsWithin(node, p.Element) || IsWithin(p.Element, node)));
        }

        void Select(Predicate<Paragraph> selects)
        {
            mSelected.Clear();
            Paragraph first = null;
            foreach (Paragraph paragraph in mParagraphs)
            {
                if (selects(paragraph))
                {
                    mSelected.Add(paragraph.Element);
                    first = first ?? paragraph;
                }
            }
            if (first != null)
            {
                ScrollY = first.Bounds.Y;
            }
            Invalidate();
        }

        static bool IsWithin(XmlNode node, XmlNode ancestor)
        {
            for (XmlNode n = node; n != null; n = n.ParentNode)
            {
                if (n == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        void OnDocumentLoaded(object sender, EventArgs e)
        {
            Relayout();
        }

        /// <summary>
        /// Breaks the document into paragraphs again and places them, one below the other.
        /// </summary>
        internal void Relayout()
        {
            mParagraphs.Clear();
            XmlDocument document = mLayout.BoxDocument.XmlDocument;
            if (document != null && document.DocumentElement != null)
            {
                Collect(document.DocumentElement);
            }
            int width = Math.Max(ClientSize.Width - 2 * Gap, 100);
            int y = Gap;
            foreach (Paragraph paragraph in mParagraphs)
            {
                Size size = TextRenderer.MeasureText(paragraph.Text, Font, new Size(width, 0), TextFormatFlags.WordBreak);
                paragraph.Bounds = new Rectangle(Gap, y, width, size.Height);
                y += size.Height + Gap;
            }
            AutoScrollMinSize = new Size(0, y);
            Invalidate();
        }

        /// <summary>
        /// An element with text of its own is a paragraph; the others are looked into (all but
        /// an HTML head, script or style).
        /// </summary>
        void Collect(XmlElement element)
        {
            foreach (XmlNode child in element.ChildNodes)
            {
                if ((child is XmlText || child is XmlCDataSection) && child.Value.Trim().Length > 0)
                {
                    mParagraphs.Add(new Paragraph { Element = element, Text = Normalize(element.InnerText) });
                    return;
                }
            }
            foreach (XmlNode child in element.ChildNodes)
            {
                XmlElement inner = child as XmlElement;
                if (inner != null && inner.LocalName != "head" && inner.LocalName != "script" && inner.LocalName != "style")
                {
                    Collect(inner);
                }
            }
        }

        static string Normalize(string text)
        {
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Relayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (Paragraph paragraph in mParagraphs)
            {
                Rectangle bounds = paragraph.Bounds;
                bounds.Offset(AutoScrollPosition);
                if (!bounds.IntersectsWith(e.ClipRectangle))
                {
                    continue;
                }
                bool selected = mSelected.Contains(paragraph.Element);
                if (selected)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds);
                }
                TextRenderer.DrawText(e.Graphics, paragraph.Text, Font, bounds,
                    selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.WordBreak);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mLayout.BoxDocument.Loaded -= OnDocumentLoaded;
            }
            base.Dispose(disposing);
        }
    }
}
