using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public partial class SyncProgressDialog
    {
        /// <summary>
        /// Synchronizes DatabaseWrapper with the termbase file named by RemoteDatabase: each side
        /// receives the other's entries with terms in both LeftLanguage and RightLanguage whose
        /// term lists in these languages it lacks. Nothing is deleted or overwritten.
        /// </summary>
        private void Syncronize1()
        {
            using (Termbase remote = new Termbase(new Url(RemoteDatabase)))
            {
                remote.ExecContext = ExecContext;
                remote.Connect();
                SetProgress(0, 2);
                Copy(remote, DatabaseWrapper, "Received");
                SetProgress(1, 2);
                if (!Aborted)
                    Copy(DatabaseWrapper, remote, "Sent");
                SetProgress(2, 2);
            }
        }

        /// <summary>
        /// Uploads to "to", under fresh ids, the entries of "from" whose language pair it lacks.
        /// </summary>
        private void Copy(IDatabaseWrapper from, IDatabaseWrapper to, string label)
        {
            var known = new HashSet<string>(Pairs(to.Search("*")).Select(p => p.Key));
            List<XmlNode> missing = Pairs(from.Search("*")).Where(p => known.Add(p.Key)).Select(p => p.Value).ToList();
            if (missing.Count > 0)
            {
                var file = new TBXFile();
                file.LoadTemplate();
                file.TermEntries = missing;
                file.FreshenIDs();
                to.Upload(file.Document);
            }
            Log("Output", string.Format("{0}: {1} entries", label, missing.Count));
        }

        /// <summary>
        /// The entries holding both languages, keyed by their term lists in them.
        /// </summary>
        private IEnumerable<KeyValuePair<string, XmlNode>> Pairs(XmlDocument tbx)
        {
            foreach (XmlNode entry in tbx.DocumentElement.LookupDecendants("termEntry"))
            {
                XmlNode left = entry.LookupDescendantsWithAttribute("langSet", "xml:lang", LeftLanguage).Cast<XmlNode>().FirstOrDefault();
                XmlNode right = entry.LookupDescendantsWithAttribute("langSet", "xml:lang", RightLanguage).Cast<XmlNode>().FirstOrDefault();
                if (left != null && right != null)
                    yield return new KeyValuePair<string, XmlNode>(left.GetTbxTermList() + "\t" + right.GetTbxTermList(), entry);
            }
        }
    }
}
