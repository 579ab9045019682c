using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// A TMX 1.4 document: a header and a body of translation units (tu), each holding one variant
    /// (tuv) per language with its segment (seg). A translation memory's editor gets its search
    /// results in this form.
    /// </summary>
    public class TMXFile
    {
        public const string Extension = "tmx";
        const string AllLanguages = "*all*";

        readonly XmlDocument mDocument;
        readonly XmlElement mBody;

        /// <summary>
        /// An empty document for units of any language.
        /// </summary>
        public TMXFile()
        {
            mDocument = new XmlDocument();
            XmlElement root = mDocument.CreateElement("tmx");
            root.SetAttribute("version", "1.4");
            mDocument.AppendChild(root);
            XmlElement header = mDocument.CreateElement("header");
            header.SetAttribute("creationtool", "Lingo");
            header.SetAttribute("creationtoolversion", GlobalVariables.ProgramVersion);
            header.SetAttribute("segtype", "sentence");
            header.SetAttribute("o-tmf", "Lingo");
            header.SetAttribute("adminlang", "en-US");
            header.SetAttribute("srclang", AllLanguages);
            header.SetAttribute("datatype", "unknown");
            root.AppendChild(header);
            mBody = mDocument.CreateElement("body");
            root.AppendChild(mBody);
        }

        /// <summary>
        /// The TMX document document (a tmx element with a body).
        /// </summary>
        internal TMXFile(XmlDocument document)
        {
            mDocument = document;
            XmlElement root = document.DocumentElement;
            mBody = root == null || root.Name != "tmx" ? null : root["body"];
            if (mBody == null)
                throw new FormatException("Not a TMX document: a tmx element with a body is missing.");
        }

        /// <summary>
        /// Reads a TMX file, keeping the white space of its segments.
        /// </summary>
        public static TMXFile Load(IUrl url)
        {
            var document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.Load(url.ToFileSystemPath());
            return new TMXFile(document);
        }

        public XmlDocument Document { get { return mDocument; } }

        /// <summary>
        /// The translation units in document order.
        /// </summary>
        public IEnumerable<XmlElement> TranslationUnits
        {
            get
            {
                foreach (XmlNode node in mBody.ChildNodes)
                    if (node is XmlElement && node.Name == "tu")
                        yield return (XmlElement)node;
            }
        }

        /// <summary>
        /// Writes the document as UTF-8; segments are written exactly as they are.
        /// </summary>
        public void Save(IUrl url)
        {
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(url.ToFileSystemPath(), settings))
                mDocument.Save(writer);
        }

        /// <summary>
        /// Appends a unit with a source and a target variant; tuid carries the stored pair's Id when it has one.
        /// </summary>
        internal XmlElement Add(StoredUnit unit)
        {
            XmlElement tu = mDocument.CreateElement("tu");
            if (unit.Id > 0)
                tu.SetAttribute("tuid", unit.Id.ToString());
            tu.SetAttribute("srclang", unit.SourceLanguage);
            tu.AppendChild(CreateVariant(unit.SourceLanguage, unit.SourceSegment));
            tu.AppendChild(CreateVariant(unit.TargetLanguage, unit.TargetSegment));
            mBody.AppendChild(tu);
            return tu;
        }

        XmlElement CreateVariant(string language, string segment)
        {
            XmlElement tuv = mDocument.CreateElement("tuv");
            tuv.SetAttribute("xml:lang", language);
            XmlElement seg = mDocument.CreateElement("seg");
            seg.InnerXml = segment;
            tuv.AppendChild(seg);
            return tuv;
        }

        /// <summary>
        /// The segment pairs of a unit: its source variant (the one in the unit's srclang, else in
        /// the header's, else the first) with each other variant. tuid gives the pairs' Id.
        /// </summary>
        internal static List<StoredUnit> ReadPairs(XmlElement tu)
        {
            var pairs = new List<StoredUnit>();
            var variants = new List<XmlElement>();
            foreach (XmlNode node in tu.ChildNodes)
                if (node is XmlElement && node.Name == "tuv" && ((XmlElement)node)["seg"] != null)
                    variants.Add((XmlElement)node);
            if (variants.Count < 2)
                return pairs;
            string sourceLanguage = tu.GetAttribute("srclang");
            if (sourceLanguage.Length == 0 || sourceLanguage == AllLanguages)
            {
                XmlElement header = tu.OwnerDocument.DocumentElement["header"];
                sourceLanguage = header == null ? string.Empty : header.GetAttribute("srclang");
            }
            XmlElement source = variants.Find(v => string.Equals(Language(v), sourceLanguage, StringComparison.OrdinalIgnoreCase)) ?? variants[0];
            int id;
            int.TryParse(tu.GetAttribute("tuid"), out id);
            foreach (XmlElement target in variants)
                if (target != source)
                    pairs.Add(new StoredUnit
                    {
                        Id = id,
                        SourceLanguage = Language(source),
                        SourceSegment = source["seg"].InnerXml,
                        SourceText = TmxSegments.ToPlainText(source["seg"].InnerXml),
                        TargetLanguage = Language(target),
                        TargetSegment = target["seg"].InnerXml,
                        TargetText = TmxSegments.ToPlainText(target["seg"].InnerXml)
                    });
            return pairs;
        }

        /// <summary>
        /// xml:lang, or lang as TMX 1.1 wrote it.
        /// </summary>
        static string Language(XmlElement tuv)
        {
            string language = tuv.GetAttribute("xml:lang");
            return language.Length > 0 ? language : tuv.GetAttribute("lang");
        }
    }
}
