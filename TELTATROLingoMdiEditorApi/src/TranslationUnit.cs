using System;
using System.Collections.Generic;
using System.Xml;

namespace TELTATRO.LingoMdiEditorApi
{
    /// <summary>
    /// A TMX tu element, seen as its tuv variants in document order.
    /// </summary>
    public class TranslationUnit
    {
        private readonly XmlNode mNode;

        public TranslationUnit(XmlNode tu)
        {
            if (tu == null)
                throw new ArgumentNullException("tu");
            mNode = tu;
        }

        public int Count
        {
            get { return Variants().Count; }
        }

        public TranslationUnitVariant this[int index]
        {
            get { return new TranslationUnitVariant(Variants()[index]); }
        }

        /// <summary>
        /// Appends the variant's tuv to the tu; a new variant gets an empty tuv with a seg, a
        /// variant of another document a copy of its tuv. The variant then stands for that tuv.
        /// </summary>
        public void Add(TranslationUnitVariant variant)
        {
            XmlDocument doc = mNode.OwnerDocument;
            XmlNode tuv = variant.Root;
            if (tuv == null)
            {
                tuv = doc.CreateElement("tuv");
                tuv.AppendChild(doc.CreateElement("seg"));
            }
            else if (tuv.OwnerDocument != doc)
            {
                tuv = doc.ImportNode(tuv, true);
            }
            mNode.AppendChild(tuv);
            variant.Root = tuv;
        }

        private List<XmlNode> Variants()
        {
            List<XmlNode> list = new List<XmlNode>();
            foreach (XmlNode child in mNode.ChildNodes)
                if (child.NodeType == XmlNodeType.Element && child.LocalName == "tuv")
                    list.Add(child);
            return list;
        }
    }
}
