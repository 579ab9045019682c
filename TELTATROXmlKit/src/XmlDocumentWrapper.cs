using System.IO;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit {
    /// <summary>
    /// Helpers on whole XML documents and files.
    /// </summary>
    public static class XmlDocumentWrapper {
        const string UrlListElement = "UrlList";
        const string UrlElement = "Url";

        /// <summary>
        /// Reads a list of locations written by SaveUrlList: each Url element below the root
        /// holds one location's full text.
        /// </summary>
        public static UrlList LoadUrlList(IUrl file) {
            var doc = new XmlDocument();
            doc.Load(file.ToFileSystemPath());
            var list = new UrlList();
            foreach (XmlNode node in doc.DocumentElement.LookupChildren(UrlElement)) {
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
        public static void SaveUrlList(UrlList list, IUrl file) {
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
    }
}
