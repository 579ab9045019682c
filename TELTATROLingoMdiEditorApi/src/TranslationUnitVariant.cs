using System.Xml;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    /// <summary>
    /// A TMX tuv: its language and the text of its seg. A new variant has no tuv until it is
    /// added to a TranslationUnit.
    /// </summary>
    public class TranslationUnitVariant
    {
        public TranslationUnitVariant()
        {
        }

        internal TranslationUnitVariant(XmlNode tuv)
        {
            Root = tuv;
        }

        /// <summary>
        /// The tuv element, or null before the variant is added.
        /// </summary>
        public XmlNode Root { get; internal set; }

        /// <summary>
        /// The xml:lang of the tuv (lang in TMX 1.1), or null.
        /// </summary>
        public string Language
        {
            get
            {
                XmlElement tuv = Root as XmlElement;
                if (tuv == null)
                    return null;
                XmlAttribute lang = tuv.GetAttributeNode("lang", "http://www.w3.org/XML/1998/namespace") ?? tuv.GetAttributeNode("lang");
                return lang == null ? null : lang.Value;
            }
        }

        /// <summary>
        /// The seg's content read as TMX inline markup; empty when there is no seg.
        /// </summary>
        public ITokenizedString TokenizedString
        {
            get
            {
                XmlNode seg = null;
                if (Root != null)
                    foreach (XmlNode child in Root.ChildNodes)
                        if (child.NodeType == XmlNodeType.Element && child.LocalName == "seg")
                        {
                            seg = child;
                            break;
                        }
                if (seg == null)
                    return TELTATRO.TextUtilitiesKit.TokenizedString.Empty;
                return TELTATRO.TextUtilitiesKit.TokenizedString.CreateFromTagged(seg.InnerXml);
            }
        }
    }
}
