using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.XliffKit
{
    /// <summary>
    /// An XLIFF 1.2 file beside the target file it translates ("topic.htm" has "topic.htm.xlf"):
    /// file/@original names the target file, header/skl/external-file the skeleton
    /// ("topic.htm.skl"), and each trans-unit holds a source and a target whose sentences are
    /// mrk mtype="seg" elements. Inline markup of the topic is kept as bpt/ept/ph holding the
    /// original tags as native code.
    /// The skeleton is the source topic with each translated stretch of text replaced by an
    /// empty lingo:tu element whose id names its trans-unit; Restore puts the units back.
    /// For project generators: XliffFile.Create(sourceTopic, targetTopic, sourceLanguage,
    /// targetLanguage) writes the XLIFF, the skeleton and the (untranslated) target topic.
    /// </summary>
    public class XliffFile
    {
        public const string Extension = "xlf";
        public const string ExtensionList = "xlf;xliff";
        internal const string Namespace = "urn:oasis:names:tc:xliff:document:1.2";
        internal const string SkeletonNamespace = "urn:teltatro:lingo:skeleton";
        const string SkeletonExtension = "skl";

        readonly IUrl mUrl;
        readonly XmlDocument mDocument;
        readonly XmlElement mFile;

        XliffFile(IUrl url, XmlDocument document)
        {
            mUrl = url;
            mDocument = document;
            mFile = (XmlElement)document.GetElementsByTagName("file", Namespace)[0];
            if (mFile == null)
                throw new InvalidDataException(url.ToUIString() + " is not an XLIFF 1.2 file.");
        }

        /// <summary>The XLIFF of a target file, or null when it has none.</summary>
        public static XliffFile GetXliff(IUrl target, string sourceLanguage, string targetLanguage)
        {
            IUrl url = target.AddExtension(Extension);
            if (!url.DoesFileExist())
                return null;
            XliffFile xliff = new XliffFile(url, LoadXml(url));
            xliff.CheckLanguage("source-language", sourceLanguage);
            xliff.CheckLanguage("target-language", targetLanguage);
            return xliff;
        }

        /// <summary>
        /// Extracts the text of an XHTML topic into a new XLIFF beside target, with its skeleton,
        /// and writes target as the untranslated topic.
        /// </summary>
        public static XliffFile Create(IUrl sourceTopic, IUrl target, string sourceLanguage, string targetLanguage)
        {
            XmlDocument topic = LoadXml(sourceTopic);
            IUrl skeleton = target.AddExtension(SkeletonExtension);

            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = document.CreateElement("xliff", Namespace);
            root.SetAttribute("xmlns", Namespace);
            root.SetAttribute("version", "1.2");
            document.AppendChild(root);
            XmlElement file = Append(root, "file");
            file.SetAttribute("original", target.Name);
            file.SetAttribute("source-language", sourceLanguage);
            file.SetAttribute("target-language", targetLanguage);
            file.SetAttribute("datatype", "xhtml");
            Append(Append(Append(file, "header"), "skl"), "external-file").SetAttribute("href", skeleton.Name);
            XmlElement body = Append(file, "body");

            foreach (XhtmlExtractor.Unit unit in new XhtmlExtractor(topic).Extract())
            {
                XmlElement tu = Append(body, "trans-unit");
                tu.SetAttribute("id", unit.Id);
                tu.SetAttribute("restype", unit.Restype);
                StringBuilder segments = new StringBuilder();
                for (int i = 0; i < unit.Segments.Count; i++)
                {
                    // The white space after a sentence stands between the segments, in no segment.
                    string segment = unit.Segments[i].TrimEnd();
                    segments.AppendFormat("<mrk mtype=\"seg\" mid=\"{0}\">{1}</mrk>{2}", i + 1, segment, unit.Segments[i].Substring(segment.Length));
                }
                Append(tu, "source").InnerXml = segments.ToString();
                XmlElement t = Append(tu, "target");
                t.InnerXml = segments.ToString();
                t.SetAttribute("state", "new");
            }

            Directory.CreateDirectory(Path.GetDirectoryName(target.ToFileSystemPath()));
            topic.Save(skeleton.ToFileSystemPath());
            XliffFile xliff = new XliffFile(target.AddExtension(Extension), document);
            xliff.Save();
            xliff.Restore();
            return xliff;
        }

        /// <summary>file/@datatype ("xhtml" for topics).</summary>
        public string Datatype
        {
            get { return mFile.GetAttribute("datatype"); }
        }

        /// <summary>
        /// Sets the languages file/@source-language and file/@target-language (Save writes them).
        /// </summary>
        public void SetLanguages(string sourceLanguage, string targetLanguage)
        {
            mFile.SetAttribute("source-language", sourceLanguage);
            mFile.SetAttribute("target-language", targetLanguage);
        }

        /// <summary>The target file this XLIFF translates.</summary>
        public IUrl Original
        {
            get { return Resolve(mFile.GetAttribute("original")); }
        }

        /// <summary>The skeleton file, or null when the XLIFF names none.</summary>
        public IUrl Skeleton
        {
            get
            {
                XmlElement external = mFile.GetElementsByTagName("external-file", Namespace).Cast<XmlElement>().FirstOrDefault();
                return external == null ? null : Resolve(external.GetAttribute("href"));
            }
        }

        public IEnumerable<TranslationUnit> TranslationUnits
        {
            get
            {
                return mFile.GetElementsByTagName("trans-unit", Namespace).Cast<XmlElement>()
                    .Select(tu => new TranslationUnit(tu)).ToList();
            }
        }

        public void Save()
        {
            mDocument.Save(mUrl.ToFileSystemPath());
        }

        /// <summary>
        /// Writes Original (or output, when given) from the skeleton, each placeholder replaced by
        /// its unit's target (scrambled while GlobalVariables.InTrial, for units translated), its
        /// root's xml:lang the target language.
        /// </summary>
        public void Restore(IUrl output = null)
        {
            XmlDocument topic = LoadXml(Skeleton);
            Dictionary<string, TranslationUnit> units = TranslationUnits.ToDictionary(tu => tu.Id);
            foreach (XmlElement placeholder in topic.GetElementsByTagName("tu", SkeletonNamespace).Cast<XmlElement>().ToList())
            {
                TranslationUnit unit = units[placeholder.GetAttribute("id")];
                XmlNode parent = placeholder.ParentNode;
                // Parsed inside a sibling of the same name, the markup takes the namespaces in scope there.
                XmlElement holder = topic.CreateElement(parent.Prefix, parent.LocalName, parent.NamespaceURI);
                parent.InsertBefore(holder, placeholder);
                holder.InnerXml = unit.Target.OutputContent;
                if (GlobalVariables.InTrial && unit.Target.State != TargetState.InitialTranslation)
                    Scramble(holder);
                foreach (XmlElement e in holder.SelectNodes(".//*").Cast<XmlElement>())
                    foreach (XmlAttribute a in e.Attributes.Cast<XmlAttribute>().ToList())
                        if (a.Prefix == "xmlns" && parent.GetNamespaceOfPrefix(a.LocalName) == a.Value)
                            e.Attributes.Remove(a);
                while (holder.FirstChild != null)
                    parent.InsertBefore(holder.FirstChild, holder);
                parent.RemoveChild(holder);
                parent.RemoveChild(placeholder);
            }
            // The restored topic is in the target language.
            XmlAttribute language = topic.DocumentElement.GetAttributeNode("xml:lang");
            if (language != null)
                language.Value = mFile.GetAttribute("target-language");
            topic.Save((output ?? Original).ToFileSystemPath());
        }

        static readonly Random smScrambler = new Random();

        /// <summary>
        /// The trial limitation: about one letter in three of the text below node becomes
        /// another letter of the same case.
        /// </summary>
        static void Scramble(XmlNode node)
        {
            foreach (XmlText text in node.SelectNodes(".//text()").OfType<XmlText>())
            {
                char[] letters = text.Value.ToCharArray();
                for (int i = 0; i < letters.Length; i++)
                {
                    if (char.IsLetter(letters[i]) && smScrambler.Next(3) == 0)
                        letters[i] = (char)((char.IsUpper(letters[i]) ? 'A' : 'a') + (letters[i] - (char.IsUpper(letters[i]) ? 'A' : 'a') + 1 + smScrambler.Next(25)) % 26);
                }
                text.Value = new string(letters);
            }
        }

        void CheckLanguage(string attribute, string expected)
        {
            string actual = mFile.GetAttribute(attribute);
            if (!string.IsNullOrEmpty(expected) && actual.Length > 0 && !string.Equals(actual, expected, StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException(string.Format("{0} has {1} {2}, not {3}.", mUrl.ToUIString(), attribute, actual, expected));
        }

        IUrl Resolve(string href)
        {
            return new Url(Path.Combine(Path.GetDirectoryName(mUrl.ToFileSystemPath()), href));
        }

        static XmlElement Append(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name, Namespace));
        }

        /// <summary>Loads keeping white space, without fetching any DTD.</summary>
        internal static XmlDocument LoadXml(IUrl url)
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            document.XmlResolver = null;
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(url.ToFileSystemPath(), settings))
                document.Load(reader);
            return document;
        }
    }
}
