using System.IO;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// Helpers on whole XML documents and files.
    /// </summary>
    public static class XmlDocumentWrapper
    {
        const string UrlListElement = "UrlList";
        const string UrlElement = "Url";

        /// <summary>
        /// True for an .xml file or a file that starts with an XML declaration.
        /// </summary>
        public static bool IsXmlFile(IUrl url)
        {
            if (url.HasExtensionIn("xml"))
                return true;
            if (!url.DoesFileExist())
                return false;
            using (StreamReader reader = new StreamReader(url.ToFileSystemPath(), true))
            {
                char[] start = new char[5];
                return reader.ReadBlock(start, 0, start.Length) == start.Length && new string(start) == "<?xml";
            }
        }

        /// <summary>
        /// Loads url into document without reading its document type declaration; throws
        /// XmlException when url is not well-formed XML.
        /// </summary>
        public static void LoadWithoutDocType(XmlDocument document, IUrl url)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(url.ToFileSystemPath(), settings))
                document.Load(reader);
        }

        /// <summary>
        /// Xml for a well-formed XML document, else Other.
        /// </summary>
        public static KnownXmlFileType GetFileType(IUrl url)
        {
            try
            {
                XmlDocument document = new XmlDocument();
                LoadWithoutDocType(document, url);
                if (document.DocumentElement != null && document.DocumentElement.LocalName == "html")
                    return document.DocumentElement.NamespaceURI == "http://www.w3.org/1999/xhtml" ? KnownXmlFileType.XhtmlFile : KnownXmlFileType.HtmlFile;
                if (document.SelectSingleNode("/processing-instruction('mso-application')") != null)
                    return KnownXmlFileType.OfficeDocumentXml;
                return KnownXmlFileType.Xml;
            }
            catch (XmlException)
            {
                return KnownXmlFileType.Other;
            }
            catch (IOException)
            {
                return KnownXmlFileType.Other;
            }
        }

        /// <summary>
        /// Reads a list of locations written by SaveUrlList: each Url element below the root
        /// holds one location's full text.
        /// </summary>
        public static UrlList LoadUrlList(IUrl file)
        {
            var doc = new XmlDocument();
            doc.Load(file.ToFileSystemPath());
            var list = new UrlList();
            foreach (XmlNode node in doc.DocumentElement.LookupChildren(UrlElement))
            {
                string text = node.InnerText.Trim();
                if (text.Length > 0)
                    list.Add(new Url(text));
            }
            return list;
        }

        /// <summary>
        /// Writes list to file as &lt;UrlList&gt;&lt;Url&gt;location&lt;/Url&gt;...&lt;/UrlList&gt;,
        /// making the folder when needed.
        /// </summary>
        public static void SaveUrlList(UrlList list, IUrl file)
        {
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlNode root = doc.AppendChild(doc.CreateElement(UrlListElement));
            foreach (IUrl url in list)
                root.AddChild(UrlElement).InnerText = url.ToString();

            string path = file.ToFileSystemPath();
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            doc.Save(path);
        }

        /// <summary>
        /// Writes an XHTML document to url (UTF-8, indented, without a byte order mark, so
        /// browsers read it as HTML), making the folder when needed.
        /// </summary>
        public static void SaveAsXhtml(XmlDocument document, IUrl url)
        {
            string path = url.ToFileSystemPath();
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false), OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(path, settings))
            {
                writer.WriteDocType("html", "-//W3C//DTD XHTML 1.0 Strict//EN", "http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd", null);
                document.DocumentElement.WriteTo(writer);
            }
        }

        /// <summary>
        /// The namespace of the program's own attributes in the documents it writes.
        /// </summary>
        public const string TorbeTraURI = "http://www.torbetra.com/schemas/lingo";

        /// <summary>
        /// Fills document with xml, the content read from url.
        /// </summary>
        public static void Load(XmlDocument document, IUrl url, string xml)
        {
            document.LoadXml(xml);
        }

        /// <summary>
        /// The element at position (counted from 0 in document order); null past the last.
        /// </summary>
        public static XmlNode GetElementAt(XmlDocument document, int position)
        {
            XmlNodeList elements = document.SelectNodes("//*");
            return position < elements.Count ? elements[position] : null;
        }
    }
}
