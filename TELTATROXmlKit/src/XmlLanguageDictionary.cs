using System;
using System.Collections.Generic;
using System.IO;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// A spelling dictionary of a language: a Hunspell word list (.dic) with its affix file (.aff)
    /// beside it, as Debian's hunspell-* packages install them in Folder ("de_DE.dic" for "de-DE").
    /// </summary>
    public class XmlLanguageDictionary
    {
        /// <summary>
        /// Where the dictionaries are installed.
        /// </summary>
        public const string Folder = "/usr/share/hunspell";

        public XmlLanguageDictionary(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The word list (.dic).
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The affix file beside the word list.
        /// </summary>
        public string AffixPath
        {
            get { return System.IO.Path.ChangeExtension(Path, ".aff"); }
        }

        /// <summary>
        /// The dictionaries installed for code: the one named after it; for a language without a
        /// region, which the dictionaries are not named by, the one of its main region ("de" →
        /// de_DE) or else of its first region ("en" → en_US).
        /// </summary>
        internal static List<XmlLanguageDictionary> Find(string code)
        {
            var found = new List<XmlLanguageDictionary>();
            string name = code.Replace('-', '_');
            var candidates = new List<string>();
            candidates.Add(name);
            if (code.IndexOf('-') < 0 && Directory.Exists(Folder))
            {
                candidates.Add(name + "_" + name.ToUpperInvariant());
                string[] regional = Directory.GetFiles(Folder, name + "_*.dic");
                Array.Sort(regional, StringComparer.Ordinal);
                foreach (string file in regional)
                {
                    candidates.Add(System.IO.Path.GetFileNameWithoutExtension(file));
                }
            }
            foreach (string candidate in candidates)
            {
                var dictionary = new XmlLanguageDictionary(System.IO.Path.Combine(Folder, candidate + ".dic"));
                if (File.Exists(dictionary.Path) && File.Exists(dictionary.AffixPath))
                {
                    found.Add(dictionary);
                    break;
                }
            }
            return found;
        }
    }
}
