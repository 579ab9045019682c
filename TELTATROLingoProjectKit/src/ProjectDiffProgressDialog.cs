using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Updates a project from a newer version of the files it was made from: the files of the
    /// newer source's folder (a Flare project's whole folder tree; else its topics and the files
    /// the project has) that the project's source folder lacks are added, as a project
    /// generator adds them; those whose content differs
    /// replace the project's source, and a topic's XLIFF is made again, keeping the translation
    /// of each segment whose source is unchanged. New and changed topics are marked (diff) and
    /// get suggestions from the translation memory; their index keywords and concepts not yet in
    /// the project's maps are added there (see TermMap). The counts tell what was found.
    /// </summary>
    public class ProjectDiffProgressDialog : ThreadProgressDialog
    {
        const string TopicExtensions = LingoProject.TranslationCandidateExtensions + ";" + DitaLingoProject.TranslationCandidateExtensions;

        readonly LingoProject mProject;
        readonly IUrl mNewSource;
        readonly ITranslationMemoryController mTranslationMemory;

        public ProjectDiffProgressDialog(LingoProject project, IUrl newSource, ITranslationMemoryController translationMemory)
        {
            mProject = project;
            mNewSource = newSource;
            mTranslationMemory = translationMemory;
            Text = "Update Project";
            Controller = new ProjectJob(Update);
        }

        /// <summary>
        /// Flare sources: put the values of their variables in the text. As in the project
        /// generator (GenerateDialog), not applied yet: topics keep their variables as tags.
        /// </summary>
        public bool ReplaceVariables { get; set; }

        /// <summary>Flare sources: the target whose variable values ReplaceVariables uses.</summary>
        public IUrl VariableOverrideSource { get; set; }

        public int NewFiles { get; private set; }

        public int DiffFiles { get; private set; }

        public int NewIndexEntries { get; private set; }

        public int NewConceptEntries { get; private set; }

        void Update(ProjectJob job)
        {
            NewFiles = DiffFiles = NewIndexEntries = NewConceptEntries = 0;
            Dictionary<string, string> keywords = TermMap.Load(mProject.IndexMapUrl);
            Dictionary<string, string> concepts = TermMap.Load(mProject.ConceptMapUrl);
            IUrl folder = mNewSource.ToFolder();
            string root = folder.ToFileSystemPath().TrimEnd('/', '\\');
            bool flare = mNewSource.HasExtensionIn(CatapultProject.FlareExtensionList);
            FileTreeOperation depth = flare ? FileTreeOperation.AllChildrenOnly : FileTreeOperation.FolderOnly;
            List<Url> files = FileSystem.CollectFiles(folder, depth).Where(f => !f.HasExtensionIn(LingoProject.ExtensionList)).ToList();
            for (int i = 0; i < files.Count; i++)
            {
                string path = files[i].ToFileSystemPath().Substring(root.Length + 1);
                job.Step(i, files.Count, "Comparing " + path);
                IUrl source = new Url(Path.Combine(mProject.SourceFolder.ToFileSystemPath(), path));
                bool isNew = !source.DoesFileExist();
                if (isNew && !flare && !source.HasExtensionIn(TopicExtensions))
                    continue;
                if (!isNew && File.ReadAllBytes(source.ToFileSystemPath()).SequenceEqual(File.ReadAllBytes(files[i].ToFileSystemPath())))
                    continue;
                if (isNew)
                    NewFiles++;
                else
                    DiffFiles++;
                Directory.CreateDirectory(Path.GetDirectoryName(source.ToFileSystemPath()));
                File.Copy(files[i].ToFileSystemPath(), source.ToFileSystemPath(), true);
                IUrl target = mProject.GetTargetUrl(source);
                if (!source.HasExtensionIn(TopicExtensions))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target.ToFileSystemPath()));
                    File.Copy(source.ToFileSystemPath(), target.ToFileSystemPath(), true);
                    continue;
                }
                UpdateTopic(source, target, isNew);
                XmlDocument topic = XliffFile.LoadXml(source);
                NewIndexEntries += AddTerms(topic, TermMap.Keyword, keywords);
                NewConceptEntries += AddTerms(topic, TermMap.Concept, concepts);
            }
            if (NewIndexEntries > 0)
                TermMap.Save(mProject.IndexMapUrl, keywords);
            if (NewConceptEntries > 0)
                TermMap.Save(mProject.ConceptMapUrl, concepts);
            job.ExecContext.LogStandard("Updated {0}: {1} new and {2} changed files", mProject.SourceUrl.Name, NewFiles, DiffFiles);
        }

        /// <summary>
        /// Makes the topic's XLIFF from its new source, with the translations of the old XLIFF for
        /// the segments whose source it still has; a unit whose segments all keep theirs keeps
        /// its state.
        /// </summary>
        void UpdateTopic(IUrl source, IUrl target, bool isNew)
        {
            Dictionary<string, ITokenizedString> translations = new Dictionary<string, ITokenizedString>();
            Dictionary<string, TargetState> states = new Dictionary<string, TargetState>();
            XliffFile old = isNew ? null : XliffFile.GetXliff(target, mProject.SourceLanguage, mProject.Language);
            if (old != null)
            {
                foreach (TranslationUnit unit in old.TranslationUnits.Where(u => u.Target.State != TargetState.InitialTranslation))
                {
                    List<Segment> sources = unit.Source.AtSegmentElements().ToList();
                    List<Segment> targets = unit.Target.AtSegmentElements().ToList();
                    for (int i = 0; i < sources.Count && sources.Count == targets.Count; i++)
                    {
                        translations[sources[i].TokenizedString.XliffString] = targets[i].TokenizedString;
                        states[sources[i].TokenizedString.XliffString] = unit.Target.State;
                    }
                }
            }
            XliffFile xliff = XliffFile.Create(source, target, mProject.SourceLanguage, mProject.Language);
            foreach (TranslationUnit unit in xliff.TranslationUnits)
            {
                List<Segment> sources = unit.Source.AtSegmentElements().ToList();
                List<Segment> targets = unit.Target.AtSegmentElements().ToList();
                int kept = 0;
                for (int i = 0; i < sources.Count; i++)
                {
                    ITokenizedString translation;
                    if (translations.TryGetValue(sources[i].TokenizedString.XliffString, out translation))
                    {
                        targets[i].TokenizedString = translation;
                        kept++;
                    }
                }
                if (kept > 0 && kept == sources.Count)
                    unit.Target.State = states[sources[0].TokenizedString.XliffString];
            }
            xliff.Save();
            xliff.Restore();
            if (mTranslationMemory != null)
                mProject.ApplyTranslationMemory(xliff, mTranslationMemory);
            mProject.AddFile(source);
            mProject.MarkDiff(source);
        }

        /// <summary>Adds the topic's terms of a kind that the map lacks; how many were added.</summary>
        static int AddTerms(XmlDocument topic, string kind, Dictionary<string, string> map)
        {
            int added = 0;
            foreach (string term in TermMap.Attributes(topic, kind).SelectMany(a => TermMap.Split(a.Value)))
            {
                if (!map.ContainsKey(term))
                {
                    map[term] = string.Empty;
                    added++;
                }
            }
            return added;
        }
    }
}
