using System.Xml;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// Makes a new element in a document of its own (as that document's root), for code that has
    /// no document at hand, and fills it from XML text.
    /// </summary>
    public class XmlNodeCreator
    {
        readonly XmlNode mNode;

        XmlNodeCreator(XmlNode node)
        {
            mNode = node;
        }

        /// <summary>
        /// A creator holding a new, empty element named elementName.
        /// </summary>
        public static XmlNodeCreator SafeCreate(string elementName)
        {
            var doc = new XmlDocument();
            return new XmlNodeCreator(doc.AppendChild(doc.CreateElement(elementName)));
        }

        /// <summary>
        /// The element made.
        /// </summary>
        public XmlNode Node { get { return mNode; } }

        /// <summary>
        /// Parses xml (one or more nodes) and appends the result to the element.
        /// </summary>
        public void AppendInnerXml(string xml)
        {
            XmlDocumentFragment fragment = mNode.OwnerDocument.CreateDocumentFragment();
            fragment.InnerXml = xml;
            mNode.AppendChild(fragment);
        }
    }
}
