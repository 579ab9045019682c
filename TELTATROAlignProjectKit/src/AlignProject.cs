using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.AlignProjectKit
{
    /// <summary>
    /// An align project (an .alp file): its languages and the pairs of a source document and its
    /// translation, each side kept as a segment file (AlignSegmentFile) in the project's
    /// Segments folder. Either side of a pair may be missing.
    /// </summary>
    public class AlignProject
    {
        public const string ExtensionList = "alp";

        /// <summary>
        /// The kinds of document whose segments can be aligned.
        /// </summary>
        public const string DocumentExtensionList = "htm;html;xhtml;txt";

        readonly XmlDocument mDocument = new XmlDocument();

        /// <summary>
        /// The project at url; a new, empty one when there is none yet.
        /// </summary>
        public AlignProject(IUrl url)
        {
            Url = url;
            if (url.DoesFileExist())
                mDocument.Load(url.ToFileSystemPath());
            else
                mDocument.AppendChild(mDocument.CreateElement("AlignProject"));
        }

        public IUrl Url { get; private set; }

        public string SourceLanguage
        {
            get { return Root.GetAttribute("SourceLanguage"); }
            set { Root.SetAttribute("SourceLanguage", value); }
        }

        public string TargetLanguage
        {
            get { return Root.GetAttribute("TargetLanguage"); }
            set { Root.SetAttribute("TargetLanguage", value); }
        }

        XmlElement Root
        {
            get { return mDocument.DocumentElement; }
        }

        IEnumerable<XmlElement> Pairs
        {
            get { return Root.GetElementsByTagName("Pair").Cast<XmlElement>().ToList(); }
        }

        /// <summary>
        /// The segment files of each pair, source then target; null for a missing side.
        /// </summary>
        public IEnumerable<KeyValuePair<IUrl, IUrl>> FilePairs()
        {
            return Pairs.Select(p => new KeyValuePair<IUrl, IUrl>(Resolve(p.GetAttribute("Source")), Resolve(p.GetAttribute("Target")))).ToList();
        }

        /// <summary>
        /// The name of the document whose segments file holds; the file's own name when the
        /// project has no such segment file.
        /// </summary>
        public string GetDisplayName(IUrl file)
        {
            foreach (XmlElement pair in Pairs)
            {
                foreach (string side in new[] { "Source", "Target" })
                {
                    IUrl url = Resolve(pair.GetAttribute(side));
                    if (url != null && url.EqualsPlainNoCase(file))
                        return pair.GetAttribute(side + "Name");
                }
            }
            return file.Name;
        }

        /// <summary>
        /// Takes the segments of a source document and its translation (either may be null) into
        /// the project as a new pair.
        /// </summary>
        public void AddPair(IUrl sourceDocument, IUrl targetDocument)
        {
            XmlElement pair = (XmlElement)Root.AppendChild(mDocument.CreateElement("Pair"));
            int number = Pairs.Count();
            AddSide(pair, "Source", sourceDocument, SegmentFileCategory.Source, SourceLanguage, number);
            AddSide(pair, "Target", targetDocument, SegmentFileCategory.Target, TargetLanguage, number);
        }

        void AddSide(XmlElement pair, string side, IUrl document, SegmentFileCategory category, string language, int number)
        {
            if (document == null)
                return;
            string relative = "Segments/" + number + "." + side.ToLowerInvariant() + "." + document.Name + "." + AlignSegmentFile.Extension;
            AlignSegmentFile.Extract(document, Resolve(relative), category, language);
            pair.SetAttribute(side, relative);
            pair.SetAttribute(side + "Name", document.Name);
        }

        /// <summary>
        /// Drops the pair of these segment files from the project.
        /// </summary>
        public void RemovePair(AlignSegmentFile source, AlignSegmentFile target)
        {
            foreach (XmlElement pair in Pairs)
            {
                IUrl s = Resolve(pair.GetAttribute("Source"));
                IUrl t = Resolve(pair.GetAttribute("Target"));
                if (s != null && t != null && s.EqualsPlainNoCase(source.Url) && t.EqualsPlainNoCase(target.Url))
                    Root.RemoveChild(pair);
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Url.ToFileSystemPath()));
            mDocument.Save(Url.ToFileSystemPath());
        }

        /// <summary>
        /// Makes and saves the project at url: one pair of the source and target documents, or,
        /// for two folders, a pair for each document of a kind that can be aligned in the source
        /// folder with the document of the same path in the target folder (none when it has none).
        /// </summary>
        public static AlignProject Create(IUrl url, string sourceLanguage, string targetLanguage, IUrl source, IUrl target)
        {
            AlignProject project = new AlignProject(url);
            project.SourceLanguage = sourceLanguage;
            project.TargetLanguage = targetLanguage;
            string sourceFolder = source.ToFileSystemPath();
            if (Directory.Exists(sourceFolder))
            {
                string targetFolder = target.ToFileSystemPath();
                foreach (string file in Directory.GetFiles(sourceFolder, "*", SearchOption.AllDirectories).OrderBy(f => f))
                {
                    IUrl document = new Url(file);
                    if (!document.HasExtensionIn(DocumentExtensionList))
                        continue;
                    string translation = Path.Combine(targetFolder, file.Substring(sourceFolder.Length).TrimStart(Path.DirectorySeparatorChar));
                    project.AddPair(document, File.Exists(translation) ? new Url(translation) : null);
                }
            }
            else
            {
                project.AddPair(source, target);
            }
            project.Save();
            return project;
        }

        IUrl Resolve(string relative)
        {
            if (string.IsNullOrEmpty(relative))
                return null;
            return new Url(Path.Combine(Path.GetDirectoryName(Url.ToFileSystemPath()), relative));
        }
    }
}
