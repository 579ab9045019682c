using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XliffKit;

namespace TELTATRO.AlignProjectKit
{
    /// <summary>
    /// The segments of one side of an aligned file pair, in order, kept in a file of their own
    /// beside the align project: the i-th segment of a source file pairs with the i-th segment of
    /// its target file. Extract makes one from a document; a blank segment keeps its place.
    /// </summary>
    public class AlignSegmentFile
    {
        public const string Extension = "als";

        readonly List<ITokenizedString> mSegments = new List<ITokenizedString>();

        /// <summary>
        /// The segment file at url; without one there, a file of no segments that Save writes there.
        /// </summary>
        public AlignSegmentFile(IUrl url)
        {
            Url = url;
            if (!url.DoesFileExist())
                return;
            XmlDocument document = new XmlDocument();
            document.Load(url.ToFileSystemPath());
            XmlElement root = document.DocumentElement;
            SegmentFileCategory category;
            Enum.TryParse(root.GetAttribute("category"), out category);
            Category = category;
            Language = root.GetAttribute("language");
            foreach (XmlElement segment in root.GetElementsByTagName("segment"))
                mSegments.Add(TokenizedString.CreateFromXliff(segment.InnerXml));
        }

        public IUrl Url { get; private set; }

        public SegmentFileCategory Category { get; set; }

        public string Language { get; set; }

        public int Count
        {
            get { return mSegments.Count; }
        }

        public ITokenizedString this[int index]
        {
            get { return mSegments[index]; }
        }

        /// <summary>
        /// Replaces the segments (a null one is blank).
        /// </summary>
        public void SetSegments(IEnumerable<ITokenizedString> segments)
        {
            mSegments.Clear();
            mSegments.AddRange(segments.Select(s => s ?? TokenizedString.Empty));
        }

        public void Save()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("segments");
            document.AppendChild(root);
            root.SetAttribute("category", Category.ToString());
            root.SetAttribute("language", Language ?? string.Empty);
            foreach (ITokenizedString segment in mSegments)
                root.AppendChild(document.CreateElement("segment")).InnerXml = segment.XliffString;
            Directory.CreateDirectory(Path.GetDirectoryName(Url.ToFileSystemPath()));
            document.Save(Url.ToFileSystemPath());
        }

        /// <summary>
        /// Makes the segment file url of the sentences of document: those of an XHTML or HTML
        /// topic's text blocks, or a text file's non-blank lines.
        /// </summary>
        public static AlignSegmentFile Extract(IUrl document, IUrl url, SegmentFileCategory category, string language)
        {
            AlignSegmentFile file = new AlignSegmentFile(url);
            file.Category = category;
            file.Language = language;
            string path = document.ToFileSystemPath();
            if (document.HasExtensionIn("txt"))
            {
                file.SetSegments(File.ReadAllLines(path).Where(line => line.Trim().Length > 0)
                    .Select(line => (ITokenizedString)new TokenizedString(line.Trim())));
            }
            else
            {
                XmlDocument topic = new XmlDocument();
                using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    topic.Load(reader);
                file.SetSegments(new XhtmlExtractor(topic).Extract().SelectMany(unit => unit.Segments)
                    .Select(segment => TokenizedString.CreateFromXliff(segment.TrimEnd())));
            }
            file.Save();
            return file;
        }
    }
}
