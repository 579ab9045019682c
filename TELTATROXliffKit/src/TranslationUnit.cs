using System.Xml;

namespace TELTATRO.XliffKit
{
    /// <summary>
    /// An XLIFF trans-unit: its source, optional seg-source and target.
    /// </summary>
    public class TranslationUnit
    {
        readonly XmlElement mElement;

        internal TranslationUnit(XmlElement element)
        {
            mElement = element;
        }

        internal string Id
        {
            get { return mElement.GetAttribute("id"); }
        }

        /// <summary>trans-unit/@restype ("x-html-p", "x-html-title" ...); empty when absent.</summary>
        public string Restype
        {
            get { return mElement.GetAttribute("restype"); }
        }

        public TranslatableContent Source
        {
            get { return new TranslatableContent(Child("source")); }
        }

        /// <summary>The seg-source, or null when the unit has none.</summary>
        public TranslatableContent SegSource
        {
            get
            {
                XmlElement segSource = Child("seg-source");
                return segSource == null ? null : new TranslatableContent(segSource);
            }
        }

        /// <summary>
        /// The target; a missing or empty one is first filled with a copy of the seg-source (or
        /// source) in state InitialTranslation, so its segments can be translated in place.
        /// </summary>
        public TranslatableContent Target
        {
            get
            {
                XmlElement target = Child("target");
                if (target == null)
                {
                    target = mElement.OwnerDocument.CreateElement("target", XliffFile.Namespace);
                    mElement.InsertAfter(target, Child("seg-source") ?? Child("source"));
                }
                if (!target.HasChildNodes)
                {
                    target.InnerXml = (Child("seg-source") ?? Child("source")).InnerXml;
                    if (!target.HasAttribute("state"))
                        target.SetAttribute("state", "new");
                }
                return new TranslatableContent(target);
            }
        }

        /// <summary>The target as the original markup (see TranslatableContent.OutputContent).</summary>
        public string Translation
        {
            get { return Target.OutputContent; }
        }

        public string ToXml()
        {
            return mElement.OuterXml;
        }

        XmlElement Child(string name)
        {
            foreach (XmlNode node in mElement.ChildNodes)
                if (node.LocalName == name && node.NamespaceURI == XliffFile.Namespace)
                    return (XmlElement)node;
            return null;
        }
    }
}
