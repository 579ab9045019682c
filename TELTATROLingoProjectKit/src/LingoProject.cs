using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// A Lingo project: a project file (.liprj) beside a source folder holding the files to
    /// translate and a target folder holding their translations, each target file with its
    /// XLIFF (see XliffFile). The project file is XML:
    ///   &lt;LingoProject version="1" sourceLanguage="en-US" targetLanguage="fr-FR"
    ///       [acceptFuzzyThreshold="100"] [autoPropagate="true"]&gt;
    ///     &lt;SourceFolder href="Source"/&gt; &lt;TargetFolder href="Target"/&gt;
    ///     &lt;SourceProject href="/the/original/file.htm"/&gt;  (the files the project was made from)
    ///     &lt;File path="sub/topic.htm" status="untranslated" segments="12" [diff="true"]&gt;  (diff: changed by the last update)
    ///       &lt;Property name="title"&gt;Title&lt;/Property&gt;
    ///     &lt;/File&gt;
    ///     &lt;Property name="..."&gt;default of a file property&lt;/Property&gt;
    ///     &lt;Variable name="General.CompanyName"&gt;ACME&lt;/Variable&gt;
    ///     &lt;ConditionTag name="Default.PrintOnly" backgroundColor="#FFC0C0"/&gt;
    ///     &lt;TagSet name="Status"&gt;&lt;Tag name="Final"/&gt;&lt;/TagSet&gt;  (a file's tag: its Property "tag:Status")
    ///   &lt;/LingoProject&gt;
    /// Hrefs are relative to the project file's folder (or absolute), File paths to the source
    /// and target folders, with '/' between folders.
    /// For project generators: CreateNew, then per file XliffFile.Create(source, GetTargetUrl(source), ...)
    /// and AddFile(source), then Save.
    /// </summary>
    public class LingoProject : LingoFile, IProject, IDisposable, IFileTagProvider
    {
        public const string Extension = "liprj";
        public const string ExtensionList = Extension;
        public const string PackageExtension = "liprjzip";
        public const string OpenPackageExtensionList = PackageExtension;
        public const string WordDocumentExtensionList = "doc;docx";
        public const string PowerPointExtensionList = "ppt;pptx;pps;ppsx";
        public const string OfficeDocumentExtensionList = WordDocumentExtensionList + ";" + PowerPointExtensionList;
        public const string ImageExtensionList = "bmp;gif;jpg;jpeg;png;tif;tiff";
        /// <summary>The files a project translates through XLIFF topics.</summary>
        public const string TranslationCandidateExtensions = "htm;html;xhtml";
        const int FormatVersion = 1;

        /// <summary>Termbases need SQL Server Compact.</summary>
        public static bool SupportsTermbase
        {
            get { return GlobalVariables.CheckSqlServerCompactAvailable(); }
        }

        readonly XmlDocument mDocument;
        RootFileSystem mRootRfs;

        LingoProject(IUrl url, XmlDocument document)
        {
            SourceUrl = url;
            mDocument = document;
        }

        /// <summary>Opens an existing project file.</summary>
        public static LingoProject Create(IUrl url)
        {
            XmlDocument document = new XmlDocument();
            document.Load(url.ToFileSystemPath());
            if (document.DocumentElement.Name != "LingoProject")
                throw new InvalidDataException(url.ToUIString() + " is not a Lingo project.");
            return new LingoProject(url, document);
        }

        /// <summary>
        /// A new project for the file url, with folders Source and Target beside it; it is
        /// written by Save.
        /// </summary>
        public static LingoProject CreateNew(IUrl url, string sourceLanguage, string targetLanguage, IEnumerable<IUrl> sourceProjectFiles)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("LingoProject");
            document.AppendChild(root);
            root.SetAttribute("version", FormatVersion.ToString());
            root.SetAttribute("sourceLanguage", sourceLanguage);
            root.SetAttribute("targetLanguage", targetLanguage);
            Add(root, "SourceFolder").SetAttribute("href", "Source");
            Add(root, "TargetFolder").SetAttribute("href", "Target");
            foreach (IUrl file in sourceProjectFiles)
                Add(root, "SourceProject").SetAttribute("href", file.ToFileSystemPath());
            return new LingoProject(url, document);
        }

        /// <summary>
        /// Adds a file of the source or target folder, untranslated, with the segment count of
        /// its target's XLIFF.
        /// </summary>
        public void AddFile(IUrl file)
        {
            XmlElement entry = FileEntry(file);
            if (entry == null)
                throw new ArgumentException(file.ToUIString() + " is in neither the source nor the target folder.");
            entry.SetAttribute("status", FileTranslationStatus.Untranslated.Code);
            XliffFile xliff = XliffFile.GetXliff(GetTargetUrl(file), SourceLanguage, Language);
            int count = xliff == null ? 0 : xliff.TranslationUnits.Sum(tu => tu.Source.AtSegmentElements().Count());
            entry.SetAttribute("segments", count.ToString());
        }

        public void Save()
        {
            mDocument.Save(SourceUrl.ToFileSystemPath());
        }

        public ExecContext ExecContext { get; set; }

        /// <summary>The project file.</summary>
        public IUrl SourceUrl { get; private set; }

        /// <summary>The folder of the project file.</summary>
        public IUrl BaseUrl
        {
            get { return SourceUrl.ToFolder(); }
        }

        public IUrl SourceFolder
        {
            get { return Resolve(Root["SourceFolder"].GetAttribute("href")); }
        }

        public IUrl TargetFolder
        {
            get { return Resolve(Root["TargetFolder"].GetAttribute("href")); }
        }

        public override string SourceLanguage
        {
            get { return Root.GetAttribute("sourceLanguage"); }
        }

        /// <summary>The target language.</summary>
        public string Language
        {
            get { return Root.GetAttribute("targetLanguage"); }
        }

        /// <summary>
        /// Gives the project the languages sourceLanguage and targetLanguage: the project file and
        /// the XLIFF of each target file are updated and saved.
        /// </summary>
        public void ChangeLanguages(string sourceLanguage, string targetLanguage)
        {
            foreach (IUrl target in TargetProjectFiles)
            {
                XliffFile xliff = XliffFile.GetXliff(target, null, null);
                if (xliff != null)
                {
                    xliff.SetLanguages(sourceLanguage, targetLanguage);
                    xliff.Save();
                }
            }
            Root.SetAttribute("sourceLanguage", sourceLanguage);
            Root.SetAttribute("targetLanguage", targetLanguage);
            Save();
        }

        public int AcceptFuzzyThreshold
        {
            get { return Root.HasAttribute("acceptFuzzyThreshold") ? int.Parse(Root.GetAttribute("acceptFuzzyThreshold")) : 100; }
        }

        /// <summary>Whether a translation also goes to untranslated segments with the same source.</summary>
        public bool AutoPropagateCurrent
        {
            get { return Root.GetAttribute("autoPropagate") != "false"; }
        }

        /// <summary>The statistics report.</summary>
        public IUrl ReportUrl
        {
            get { return SourceUrl.ToExtension("html"); }
        }

        public bool HasReport
        {
            get { return ReportUrl.DoesFileExist(); }
        }

        public IUrl IndexMapUrl
        {
            get { return BaseUrl.AddFolder("Data").AddFolder("Index.liindexmap"); }
        }

        public IUrl ConceptMapUrl
        {
            get { return BaseUrl.AddFolder("Data").AddFolder("Concepts.liconceptmap"); }
        }

        /// <summary>Whether the project has index keywords to put into its topics.</summary>
        public bool SupportsKeywords
        {
            get { return IndexMapUrl.DoesFileExist(); }
        }

        public IUrl NewBundleUrl
        {
            get { return BaseUrl.AddFolder("Bundles").AddFolder(SourceUrl.NameWithoutExtension + ".zip"); }
        }

        public bool NeedsFormatUpdate
        {
            get
            {
                int version;
                return !int.TryParse(Root.GetAttribute("version"), out version) || version < FormatVersion;
            }
        }

        /// <summary>The translated files can go back where the project's files came from.</summary>
        public bool CanExport
        {
            get { return SourceProjectFiles.Any(); }
        }

        /// <summary>Where an export goes: the folder of the files the project was made from.</summary>
        public string ExportApplicationName
        {
            get { return SourceProjectFiles.First().ToFolder().ToUIString(); }
        }

        /// <summary>The project can be updated from a newer version of its original files.</summary>
        public bool CanDiff
        {
            get { return SourceProjectFiles.Any(f => f.DoesFileExist()); }
        }

        /// <summary>The files the project was made from.</summary>
        public IEnumerable<IUrl> SourceProjectFiles
        {
            get { return Elements("SourceProject").Select(e => Resolve(e.GetAttribute("href"))).ToList(); }
        }

        public IEnumerable<IUrl> TargetProjectFiles
        {
            get { return Elements("File").Select(e => Resolve(TargetFolder, e.GetAttribute("path"))).ToList(); }
        }

        /// <summary>The target files.</summary>
        public UrlList CollectFiles()
        {
            return new UrlList(TargetProjectFiles);
        }

        public IEnumerable<string> UsedTagSets
        {
            get { return Elements("TagSet").Select(e => e.GetAttribute("name")).ToList(); }
        }

        /// <summary>Tells whether a file is one of the project's (source or target).</summary>
        public Func<IUrl, bool> Evaluator
        {
            get { return CanTranslate; }
        }

        public bool CanTranslate(IUrl url)
        {
            return FindFile(url) != null;
        }

        /// <summary>Wildcards for the extensions of the project's files ("*.htm;*.xml").</summary>
        public string GetFindFilePatterns()
        {
            return string.Join(";", TargetProjectFiles.Select(u => "*." + u.Extension.ToLowerInvariant()).Distinct());
        }

        /// <summary>The target of a source file; any other url is returned as it is.</summary>
        public IUrl GetTargetUrl(IUrl url)
        {
            return SourceFolder.IsPrefixOf(url) ? Resolve(TargetFolder, RelativePath(url)) : url;
        }

        /// <summary>The source of a target file; any other url is returned as it is.</summary>
        public IUrl GetSourceUrl(IUrl url)
        {
            return TargetFolder.IsPrefixOf(url) ? Resolve(SourceFolder, RelativePath(url)) : url;
        }

        /// <summary>The path of a project file in its folder, else the file name.</summary>
        public string GetDisplayName(IUrl url)
        {
            string path = RelativePath(url);
            return path == null ? url.Name : path.Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>The file's status; Untranslated for files without one.</summary>
        public FileTranslationStatus GetTranslationStatus(IUrl url)
        {
            XmlElement entry = FindFile(url);
            return entry == null || !entry.HasAttribute("status") ? FileTranslationStatus.Untranslated : FileTranslationStatus.StatusWithCode(entry.GetAttribute("status"));
        }

        /// <summary>Sets the status of a file in the source or target folder and saves the project.</summary>
        public void SetTranslationStatus(IUrl url, FileTranslationStatus status)
        {
            XmlElement entry = FileEntry(url);
            if (entry == null)
                return;
            entry.SetAttribute("status", status.Code);
            Save();
        }

        public int LookupSegmentCount(IUrl url)
        {
            XmlElement entry = FindFile(url);
            return entry == null || !entry.HasAttribute("segments") ? 0 : int.Parse(entry.GetAttribute("segments"));
        }

        /// <summary>The file's property, else the project's default for it, else null.</summary>
        public object LookupInheritedFileProperty(IUrl url, string name)
        {
            XmlElement entry = FindFile(url);
            XmlElement property = (entry == null ? null : Property(entry, name)) ?? Property(Root, name);
            return property == null ? null : property.InnerText;
        }

        /// <summary>Sets (null: removes) a property of a file in the source or target folder and saves the project.</summary>
        public void SetFileProperty(IUrl url, string name, object value)
        {
            XmlElement entry = FileEntry(url);
            if (entry == null)
                return;
            XmlElement property = Property(entry, name);
            if (property != null)
                entry.RemoveChild(property);
            if (value != null)
            {
                property = Add(entry, "Property");
                property.SetAttribute("name", name);
                property.InnerText = value.ToString();
            }
            Save();
        }

        /// <summary>Variables are kept in the project file.</summary>
        public IUrl GetVariableSetUrl(string set)
        {
            return SourceUrl;
        }

        /// <summary>The text of a variable ("Set.Name"), or null.</summary>
        public string GetVariableValue(string longname)
        {
            XmlElement variable = Elements("Variable").FirstOrDefault(e => e.GetAttribute("name") == longname);
            return variable == null ? null : variable.InnerText;
        }

        /// <summary>The colour of a condition tag ("Set.Tag"); white when it has none.</summary>
        public Color GetConditionTagBackgroundColor(string longname)
        {
            XmlElement tag = Elements("ConditionTag").FirstOrDefault(e => e.GetAttribute("name") == longname);
            return tag == null ? Color.White : ColorTranslator.FromHtml(tag.GetAttribute("backgroundColor"));
        }

        /// <summary>Settings of this project in the user's registry.</summary>
        public Registry GetProjectRegistry()
        {
            string key = SourceUrl.ToFileSystemPath().Replace('\\', '_').Replace('/', '_').Replace(':', '_');
            return new Registry("LingoProjects/" + (key.Length > 200 ? key.Substring(key.Length - 200) : key));
        }

        /// <summary>Clears the marks of files changed by the last update and saves the project.</summary>
        public void ResetDiffs()
        {
            foreach (XmlElement entry in Elements("File"))
                entry.RemoveAttribute("diff");
            Save();
        }

        /// <summary>Marks a file as new or changed by an update (see ResetDiffs) and saves the project.</summary>
        internal void MarkDiff(IUrl url)
        {
            XmlElement entry = FileEntry(url);
            if (entry != null)
            {
                entry.SetAttribute("diff", "true");
                Save();
            }
        }

        /// <summary>
        /// Brings a project file of an older format up to this one: files without a segment count
        /// get theirs; then the project is saved.
        /// </summary>
        internal void UpdateFormat()
        {
            foreach (XmlElement entry in Elements("File").Where(e => !e.HasAttribute("segments")))
            {
                XliffFile xliff = XliffFile.GetXliff(Resolve(TargetFolder, entry.GetAttribute("path")), SourceLanguage, Language);
                entry.SetAttribute("segments", (xliff == null ? 0 : xliff.TranslationUnits.Sum(tu => tu.Source.AtSegmentElements().Count())).ToString());
            }
            Root.SetAttribute("version", FormatVersion.ToString());
            Save();
        }

        /// <summary>
        /// The translated segments of the project's files, each with its source, as pairs to
        /// upload to a translation memory.
        /// </summary>
        public IEnumerable<ITranslationSuggestion> CollectTranslations()
        {
            foreach (IUrl target in TargetProjectFiles)
            {
                XliffFile xliff = XliffFile.GetXliff(target, SourceLanguage, Language);
                if (xliff == null)
                    continue;
                foreach (TranslationUnit unit in xliff.TranslationUnits)
                {
                    if (unit.Target.State == TargetState.InitialTranslation || unit.Target.State == TargetState.NeedsTranslation)
                        continue;
                    List<Segment> sources = unit.Source.AtSegmentElements().ToList();
                    List<Segment> targets = unit.Target.AtSegmentElements().ToList();
                    for (int i = 0; i < Math.Min(sources.Count, targets.Count); i++)
                        yield return new TranslationSuggestion(sources[i].TokenizedString, targets[i].TokenizedString, 100);
                }
            }
        }

        /// <summary>
        /// Puts the best suggestion of the memory into each segment of the untranslated units
        /// whose suggestion ranks at least its AcceptFuzzyThreshold (when it accepts segments at
        /// all); a unit whose every segment was filled is marked Exact when all matched exactly,
        /// else NeedsAdaptation, one filled in part stays untranslated. Then rewrites the XLIFF
        /// and its target. The number of segments filled.
        /// </summary>
        internal int ApplyTranslationMemory(XliffFile xliff, ITranslationMemoryController translationMemory)
        {
            if (!translationMemory.AcceptSegments)
                return 0;
            int filled = 0;
            foreach (TranslationUnit unit in xliff.TranslationUnits)
            {
                TranslatableContent target = unit.Target;
                if (target.State != TargetState.InitialTranslation)
                    continue;
                bool partial = false;
                foreach (Segment segment in target.AtSegmentElements())
                {
                    ITranslationSuggestion best = translationMemory.FindSuggestions(SourceLanguage, segment.TokenizedString, Language).FirstOrDefault();
                    if (best == null || best.Rank < translationMemory.AcceptFuzzyThreshold)
                    {
                        partial = true;
                        continue;
                    }
                    segment.TokenizedString = best.TargetSegment;
                    filled++;
                    if (target.State != TargetState.NeedsAdaptation)
                        target.State = best.Rank >= 100 ? TargetState.Exact : TargetState.NeedsAdaptation;
                }
                if (partial)
                    target.State = TargetState.InitialTranslation;
            }
            if (filled > 0)
            {
                xliff.Save();
                xliff.Restore();
            }
            return filled;
        }

        /// <summary>The tags of a tag set the project uses.</summary>
        public IEnumerable<string> GetFileTags(string tagSet)
        {
            XmlElement set = Elements("TagSet").FirstOrDefault(e => e.GetAttribute("name") == tagSet);
            return set == null ? Enumerable.Empty<string>() : set.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Tag").Select(e => e.GetAttribute("name")).ToList();
        }

        /// <summary>Gives a file a tag of a tag set and saves the project.</summary>
        public void SetFileTag(IUrl url, string tagSet, string tag)
        {
            SetFileProperty(url, "tag:" + tagSet, tag);
        }

        public RootFileSystem RootRfs
        {
            get { return mRootRfs ?? (mRootRfs = new RootFileSystem()); }
        }

        public void Dispose()
        {
            if (mRootRfs != null)
                mRootRfs.Dispose();
        }

        XmlElement Root
        {
            get { return mDocument.DocumentElement; }
        }

        IEnumerable<XmlElement> Elements(string name)
        {
            return Root.ChildNodes.OfType<XmlElement>().Where(e => e.Name == name);
        }

        static XmlElement Add(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        static XmlElement Property(XmlElement parent, string name)
        {
            return parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.Name == "Property" && e.GetAttribute("name") == name);
        }

        IUrl Resolve(string href)
        {
            return Resolve(BaseUrl, href);
        }

        static IUrl Resolve(IUrl folder, string path)
        {
            return new Url(Path.Combine(folder.ToFileSystemPath(), path.Replace('/', Path.DirectorySeparatorChar)));
        }

        /// <summary>The path of url in the source or target folder, or null.</summary>
        string RelativePath(IUrl url)
        {
            foreach (IUrl folder in new[] { TargetFolder, SourceFolder })
            {
                string prefix = folder.ToFileSystemPath().TrimEnd('/', '\\');
                if (folder.IsPrefixOf(url) && !folder.Equals(url))
                    return url.ToFileSystemPath().Substring(prefix.Length + 1).Replace('\\', '/');
            }
            return null;
        }

        XmlElement FindFile(IUrl url)
        {
            string path = RelativePath(url);
            return path == null ? null : Elements("File").FirstOrDefault(e => string.Equals(e.GetAttribute("path"), path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The entry of a file in the source or target folder, added when missing; else null.</summary>
        XmlElement FileEntry(IUrl url)
        {
            string path = RelativePath(url);
            if (path == null)
                return null;
            XmlElement entry = FindFile(url);
            if (entry == null)
            {
                entry = Add(Root, "File");
                entry.SetAttribute("path", path);
            }
            return entry;
        }
    }
}
