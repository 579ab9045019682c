using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// A TBX document (martif/text/body holding termEntry elements, refObject elements for the
    /// users), loaded from a file, from memory or made empty.
    /// </summary>
    public class TBXFile
    {
        const string Template =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<martif type=\"TBX-Basic\" xml:lang=\"en\">" +
            "<martifHeader><fileDesc><sourceDesc><p>Lingo termbase</p></sourceDesc></fileDesc>" +
            "<encodingDesc><p type=\"XCSURI\">TBXBasicXCSV02.xcs</p></encodingDesc></martifHeader>" +
            "<text><body/></text></martif>";

        IUrl mUrl;

        public XmlDocument Document { get; private set; }

        /// <summary>
        /// The martif element.
        /// </summary>
        public XmlNode Root
        {
            get { return Document == null ? null : Document.DocumentElement; }
        }

        /// <summary>
        /// The termEntry elements of the body, as a snapshot. Setting replaces them with copies
        /// of the given nodes.
        /// </summary>
        public IEnumerable<XmlNode> TermEntries
        {
            get { return Body.LookupChildren("termEntry").Cast<XmlNode>().ToList(); }
            set
            {
                XmlNode body = Body;
                foreach (XmlNode entry in body.LookupChildren("termEntry"))
                {
                    body.RemoveChild(entry);
                }
                foreach (XmlNode entry in value)
                {
                    body.AppendChild(entry.OwnerDocument == Document ? entry : Document.ImportNode(entry, true));
                }
            }
        }

        /// <summary>
        /// The refObject elements (users) of the document, as a snapshot.
        /// </summary>
        public IEnumerable<XmlNode> UserNodes
        {
            get { return Root.LookupDecendants("refObject").Cast<XmlNode>().ToList(); }
        }

        XmlNode Body
        {
            get
            {
                XmlNode text = Root == null ? null : Root.LookupChild("text");
                return text == null ? null : text.LookupChild("body");
            }
        }

        /// <summary>
        /// Reads a TBX file; throws ApplicationException when it cannot be read or is no TBX.
        /// </summary>
        public void Load(IUrl url)
        {
            var doc = new XmlDocument();
            try
            {
                doc.Load(url.ToFileSystemPath());
            }
            catch (Exception x) when (x is XmlException || x is IOException || x is UnauthorizedAccessException)
            {
                throw new ApplicationException(string.Format("Cannot read {0}: {1}", url.ToUIString(), x.Message), x);
            }
            LoadDocument(doc);
            if (Root.Name != "martif" || Body == null)
            {
                Document = null;
                throw new ApplicationException(string.Format("{0} is not a TBX file (martif/text/body expected)", url.ToUIString()));
            }
            mUrl = url;
        }

        /// <summary>
        /// Starts an empty TBX-Basic document.
        /// </summary>
        public void LoadTemplate()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Template);
            LoadDocument(doc);
        }

        /// <summary>
        /// Takes a document in memory; it is not tied to a file.
        /// </summary>
        public void LoadDocument(XmlDocument doc)
        {
            Document = doc;
            mUrl = null;
        }

        /// <summary>
        /// Writes the document back to the file it was loaded from; a document from memory or
        /// from the template has no file and stays in memory only.
        /// </summary>
        public void Save()
        {
            if (mUrl != null)
            {
                Save(mUrl);
            }
        }

        /// <summary>
        /// Writes the document to url as UTF-8.
        /// </summary>
        public void Save(IUrl url)
        {
            var settings = new XmlWriterSettings { Indent = true, Encoding = new System.Text.UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(url.ToFileSystemPath(), settings))
            {
                Document.Save(writer);
            }
        }

        /// <summary>
        /// Gives every termEntry, tig and refObject a new id ("neweid1", "newtid1", "newuid1" ...)
        /// and points the references (target attributes) at the new ids, so an import makes new
        /// rows instead of updating the ones the file's ids name.
        /// </summary>
        public void FreshenIDs()
        {
            var prefixes = new Dictionary<string, string> { { "termEntry", "neweid" }, { "tig", "newtid" }, { "refObject", "newuid" } };
            var newIds = new Dictionary<string, string>();
            int count = 0;
            foreach (XmlNode node in Root.LookupDescendantsWithAttribute(null, null, null))
            {
                string prefix;
                if (!prefixes.TryGetValue(node.Name, out prefix))
                {
                    continue;
                }
                string id = prefix + ++count;
                string oldId = node.GetID();
                if (oldId.Length > 0 && !newIds.ContainsKey(oldId))
                {
                    newIds.Add(oldId, id);
                }
                node.SetID(id);
            }
            foreach (XmlNode node in Root.LookupDescendantsWithAttribute(null, "target", null))
            {
                string id;
                if (newIds.TryGetValue(node.GetAttributeString("target", null), out id))
                {
                    node.SetAttributeString("target", id);
                }
            }
        }
    }
}
