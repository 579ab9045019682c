using System.IO;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.CatapultProjectKit
{
    /// <summary>
    /// A style sheet of a Flare project. Its settings for the program live in an XML element
    /// (XmlRoot) kept in a comment at the top of the style sheet.
    /// </summary>
    public class CatapultCssFile
    {
        public const string ExtensionList = "css";

        public const string Extension = "css";

        IUrl mUrl;
        string mStyles;

        /// <summary>
        /// The project is not needed: the style sheet's settings are all in the file.
        /// </summary>
        public CatapultCssFile(CatapultProject project)
        {
        }

        public XmlElement XmlRoot { get; private set; }

        public void Load(IUrl url)
        {
            mUrl = url;
            string text = File.ReadAllText(url.ToFileSystemPath());
            XmlDocument document = new XmlDocument();
            int end = text.IndexOf("*/");
            if (text.StartsWith("/*<") && end > 0)
            {
                document.LoadXml(text.Substring(2, end - 2));
                mStyles = text.Substring(end + 2);
            }
            else
            {
                document.AppendChild(document.CreateElement("css"));
                mStyles = text;
            }
            XmlRoot = document.DocumentElement;
        }

        public void Save()
        {
            File.WriteAllText(mUrl.ToFileSystemPath(), "/*" + XmlRoot.OuterXml + "*/" + mStyles);
        }
    }
}
