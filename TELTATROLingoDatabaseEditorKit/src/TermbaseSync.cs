using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    /// <summary>
    /// The sync of a termbase with a termbase file that both SyncProgressDialogs run.
    /// </summary>
    public static class TermbaseSync
    {
        /// <summary>
        /// Synchronizes local with the termbase file named by remoteDatabase: each side
        /// receives the other's entries with terms in both languages whose
        /// term lists in these languages (leftLanguage, rightLanguage) it lacks. Nothing is deleted or overwritten.
        /// </summary>
        public static void Run(Dialog dialog, IDatabaseWrapper local, string remoteDatabase, string leftLanguage, string rightLanguage)
        {
            using (Termbase remote = new Termbase(new Url(remoteDatabase)))
            {
                remote.ExecContext = dialog.ExecContext;
                remote.Connect();
                dialog.SetProgress(0, 2);
                Copy(dialog, remote, local, "Received", leftLanguage, rightLanguage);
                dialog.SetProgress(1, 2);
                if (!dialog.Aborted)
                    Copy(dialog, local, remote, "Sent", leftLanguage, rightLanguage);
                dialog.SetProgress(2, 2);
            }
        }

        /// <summary>
        /// Uploads to "to", under fresh ids, the entries of "from" whose language pair it lacks.
        /// </summary>
        static void Copy(Dialog dialog, IDatabaseWrapper from, IDatabaseWrapper to, string label, string leftLanguage, string rightLanguage)
        {
            var known = new HashSet<string>(Pairs(to.Search("*"), leftLanguage, rightLanguage).Select(p => p.Key));
            List<XmlNode> missing = Pairs(from.Search("*"), leftLanguage, rightLanguage).Where(p => known.Add(p.Key)).Select(p => p.Value).ToList();
            if (missing.Count > 0)
            {
                var file = new TBXFile();
                file.LoadTemplate();
                file.TermEntries = missing;
                file.FreshenIDs();
                to.Upload(file.Document);
            }
            dialog.Log("Output", string.Format("{0}: {1} entries", label, missing.Count));
        }

        /// <summary>
        /// The entries holding both languages, keyed by their term lists in them.
        /// </summary>
        static IEnumerable<KeyValuePair<string, XmlNode>> Pairs(XmlDocument tbx, string leftLanguage, string rightLanguage)
        {
            foreach (XmlNode entry in tbx.DocumentElement.LookupDecendants("termEntry"))
            {
                XmlNode left = entry.LookupDescendantsWithAttribute("langSet", "xml:lang", leftLanguage).Cast<XmlNode>().FirstOrDefault();
                XmlNode right = entry.LookupDescendantsWithAttribute("langSet", "xml:lang", rightLanguage).Cast<XmlNode>().FirstOrDefault();
                if (left != null && right != null)
                    yield return new KeyValuePair<string, XmlNode>(left.GetTbxTermList() + "\t" + right.GetTbxTermList(), entry);
            }
        }
    }
}
