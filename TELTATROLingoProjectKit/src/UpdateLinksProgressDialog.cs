/*
 * Runs Update as a ProjectJob under the progress dialog: it loads the keyword and concept maps
 * once, then goes through the project's files. For each file with an XLIFF and a skeleton, it
 * rewrites the term attributes in the skeleton, and only if one changed does it save the skeleton,
 * call Restore on the XLIFF and count the topic. Run reads that count after the job ends, to build
 * the confirmation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Puts the translated index keywords and concept terms of the project's maps (see TermMap)
    /// into its topics: in each topic's skeleton, a term with a translation is replaced by it,
    /// and the topic is written again. With ShowConfirmation the user is told how many topics
    /// changed.
    /// </summary>
    public class UpdateLinksProgressDialog : ThreadProgressDialog
    {
        /// <summary>
        /// Reset at each start of Update and read by Run only after base.Run returns.
        /// </summary>
        int mUpdated;

        public UpdateLinksProgressDialog()
        {
            Text = "Update Topics";
            Controller = new ProjectJob(Update);
        }

        public LingoProject Project { get; set; }

        public bool ShowConfirmation { get; set; }

        public new DialogResult Run(IWin32Window owner)
        {
            DialogResult result = base.Run(owner);
            if (result == DialogResult.OK && ShowConfirmation)
                UA.ConfirmOK(string.Format("Updated keywords and concepts in {0} of {1} topics.", mUpdated, Project.CollectFiles().Count));
            return result;
        }

        void Update(ProjectJob job)
        {
            mUpdated = 0;
            Dictionary<string, string> keywords = TermMap.Load(Project.IndexMapUrl);
            Dictionary<string, string> concepts = TermMap.Load(Project.ConceptMapUrl);
            List<Url> files = Project.CollectFiles();
            for (int i = 0; i < files.Count; i++)
            {
                // Progress is reported before each file as step i of files.Count, so the last
                // report is count − 1 of count.
                job.Step(i, files.Count, "Updating " + Project.GetDisplayName(files[i]));
                XliffFile xliff = XliffFile.GetXliff(files[i], Project.SourceLanguage, Project.Language);
                // Files with no XLIFF or no skeleton are skipped and not counted.
                if (xliff == null || xliff.Skeleton == null)
                    continue;
                XmlDocument skeleton = XliffFile.LoadXml(xliff.Skeleton);
                // The non-short-circuit | makes the concepts get translated even when the keywords
                // already changed something.
                bool changed = Translate(skeleton, TermMap.Keyword, keywords) | Translate(skeleton, TermMap.Concept, concepts);
                if (!changed)
                    continue;
                skeleton.Save(xliff.Skeleton.ToFileSystemPath());
                xliff.Restore();
                mUpdated++;
            }
        }

        /// <summary>
        /// Maps each term of each attribute through map, keeping any term that has no entry or
        /// whose translation is empty. For example, "Printer;Paper" with Printer→Drucker becomes
        /// "Drucker;Paper". The result is compared with the split terms joined again, not with the
        /// raw value, so an attribute is only written when a term was really replaced.
        /// </summary>
        static bool Translate(XmlDocument skeleton, string kind, Dictionary<string, string> map)
        {
            bool changed = false;
            foreach (XmlAttribute terms in TermMap.Attributes(skeleton, kind))
            {
                string translated = string.Join(";", TermMap.Split(terms.Value).Select(t =>
                {
                    string translation;
                    return map.TryGetValue(t, out translation) && translation.Length > 0 ? translation : t;
                }));
                if (translated != string.Join(";", TermMap.Split(terms.Value)))
                {
                    terms.Value = translated;
                    changed = true;
                }
            }
            return changed;
        }
    }
}
