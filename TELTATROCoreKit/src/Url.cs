/*
 * Parses location text once into a lower-case scheme (null for a file path), the text without its
 * query (mPlain) and an ordered list of query arguments; names, extensions, folders and
 * file-system paths are all derived from these parts. file: URIs become local paths and rooted
 * paths are normalised, resources: and app: resolve against this assembly's folder, and other
 * schemes name no file. Equality ignores trailing separators, ignores case for file paths on
 * Windows-style systems and includes the argument text. Derived locations are new instances;
 * AppendFolder and SetArgument change a Url in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// A location given as text: a file path ("file:" URIs become paths), "resources:X",
    /// "app:X", "lingo:HOST/INSTANCE/DB[?user=..&amp;password=..]" or a web address.
    /// Schemes other than files and web addresses take query arguments. Null text (a log entry
    /// naming no file) gives the empty path, whose file does not exist.
    /// </summary>
    public class Url : IUrl
    {
        /// <summary>
        /// Needs two or more characters before the colon, so a drive path such as C:\x is not read
        /// as a scheme, while resources:x is.
        /// </summary>
        static readonly Regex smSchemePattern = new Regex(@"^([A-Za-z][A-Za-z0-9+.\-]+):");
        static readonly char[] smSeparators = { '/', '\\' };
        /// <summary>
        /// The characters AddFileEscaped replaces, besides control characters below space.
        /// </summary>
        const string InvalidFileNameChars = "\"<>|:*?\\/";

        readonly string mScheme;    // lower case; null for a file path
        /// <summary>
        /// Includes the "scheme:" prefix; it is not readonly only because AppendFolder replaces it.
        /// </summary>
        string mPlain;     // the text without query arguments
        readonly List<KeyValuePair<string, string>> mArguments = new List<KeyValuePair<string, string>>();

        public Url(string text)
        {
            if (text == null)
                text = string.Empty;
            Match match = smSchemePattern.Match(text);
            string scheme = match.Success ? match.Groups[1].Value.ToLowerInvariant() : null;
            if (scheme == "file")
            {
                text = new Uri(text).LocalPath;
                scheme = null;
            }
            mScheme = scheme;
            if (scheme == null)
            {
                // Null text was turned into "" above; "" is not rooted, so it stays the empty
                // path.
                mPlain = NormalizePath(text);
                return;
            }
            text = scheme + text.Substring(scheme.Length);
            // Web addresses keep any '?' inside mPlain; only the other schemes split arguments
            // off.
            int query = TakesArguments ? text.IndexOf('?') : -1;
            mPlain = query < 0 ? text : text.Substring(0, query);
            if (query < 0)
                return;
            // Example: lingo:H/I/D?user=a&password=b gives mPlain lingo:H/I/D and the arguments
            // user=a and password=b. A pair without '=' gets an empty value, empty pairs are
            // skipped, and a repeated name keeps its last value at its first position.
            foreach (string pair in text.Substring(query + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                SetArgument(Uri.UnescapeDataString(name), Uri.UnescapeDataString(value));
            }
        }

        /// <summary>
        /// A copy of url as a Url, arguments, OpenAs and Tag included.
        /// </summary>
        public Url(IUrl url)
            : this(url.ToUrl().mScheme, url.ToUrl().mPlain)
        {
            // The chained constructor already took the scheme and the plain text; arguments,
            // OpenAs and Tag come from a further ToUrl copy.
            Url copy = url.ToUrl();
            mArguments.AddRange(copy.mArguments);
            OpenAs = copy.OpenAs;
            Tag = copy.Tag;
        }

        Url(string scheme, string plain)
        {
            // Takes the parts as given, with no parsing or normalising; every derived location is
            // built this way.
            mScheme = scheme;
            mPlain = plain;
        }

        static string NormalizePath(string path)
        {
            try
            {
                // Only rooted paths go through GetFullPath, which resolves . and ..; relative
                // paths, and text GetFullPath rejects, are kept unchanged.
                return Path.IsPathRooted(path) ? Path.GetFullPath(path) : path;
            }
            catch (ArgumentException)
            {
                return path;
            }
            catch (NotSupportedException)
            {
                return path;
            }
        }

        bool IsWeb { get { return mScheme == "http" || mScheme == "https"; } }

        bool TakesArguments { get { return mScheme != null && !IsWeb; } }

        /// <summary>
        /// resources: and app: map into the assembly folder, so only they and plain paths name
        /// files.
        /// </summary>
        bool NamesFile { get { return mScheme == null || mScheme == "resources" || mScheme == "app"; } }

        /// <summary>The part after "scheme:" (the whole text for a file path).</summary>
        string Rest { get { return mScheme == null ? mPlain : mPlain.Substring(mScheme.Length + 1); } }

        /// <summary>The plain text without trailing separators, for comparisons.</summary>
        string Comparable { get { return mPlain.TrimEnd(smSeparators); } }

        static StringComparison PathComparison
        {
            // A backslash separator is taken to mean Windows, where paths compare without case;
            // elsewhere case matters.
            get { return Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal; }
        }

        /// <summary>
        /// Only file paths may ignore case; every scheme compares ordinally.
        /// </summary>
        StringComparison Comparison { get { return mScheme == null ? PathComparison : StringComparison.Ordinal; } }

        static string AssemblyFolder
        {
            // The folder of the assembly that holds Url, the base for resources: and app:.
            get { return Path.GetDirectoryName(typeof(Url).Assembly.Location); }
        }

        /// <summary>The text without query arguments.</summary>
        public string PlainPath { get { return mPlain; } }

        public string OpenAs { get; set; }

        /// <summary>
        /// The name shown for the location in menus; null for none.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// A location that menus show under title.
        /// </summary>
        public static Url CreateWithTitle(string text, string title)
        {
            return new Url(text) { Title = title };
        }

        public object Tag { get; set; }

        public string Name
        {
            get
            {
                // Example: C:\docs\a.txt\ gives a.txt and lingo:H/I/D gives D; a Rest with no
                // separator is returned whole.
                string trimmed = Rest.TrimEnd(smSeparators);
                return trimmed.Substring(trimmed.LastIndexOfAny(smSeparators) + 1);
            }
        }

        public string NameWithoutExtension
        {
            get
            {
                string name = Name;
                int dot = name.LastIndexOf('.');
                // Only the last dot counts: a.tar.gz gives a.tar, and a name without a dot is
                // returned whole.
                return dot < 0 ? name : name.Substring(0, dot);
            }
        }

        public string Extension
        {
            get
            {
                string name = Name;
                int dot = name.LastIndexOf('.');
                // a.tar.gz gives gz, without the dot; a name without a dot gives "".
                return dot < 0 ? string.Empty : name.Substring(dot + 1);
            }
        }

        public void SetArgument(string name, string value)
        {
            // File paths and web addresses take no arguments.
            if (!TakesArguments)
                throw new InvalidOperationException("Arguments can't be added to " + ToUIString());
            // Names match with ordinal ==; a replaced value keeps the argument's position, and a
            // null value removes the argument.
            int index = mArguments.FindIndex(a => a.Key == name);
            if (value == null)
            {
                if (index >= 0)
                    mArguments.RemoveAt(index);
            }
            else if (index >= 0)
            {
                mArguments[index] = new KeyValuePair<string, string>(name, value);
            }
            else
            {
                mArguments.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        public string GetArgument(string name)
        {
            foreach (KeyValuePair<string, string> argument in mArguments)
                if (argument.Key == name)
                    return argument.Value;
            return null;
        }

        public override string ToString()
        {
            if (mArguments.Count == 0)
                return mPlain;
            // Arguments are written in stored order and escaped, so parsed text comes back
            // escaped.
            return mPlain + "?" + string.Join("&", mArguments.Select(a => Uri.EscapeDataString(a.Key) + "=" + Uri.EscapeDataString(a.Value)));
        }

        public override bool Equals(object obj)
        {
            IUrl other = obj as IUrl;
            if (other == null)
                return false;
            Url url = other as Url ?? other.ToUrl();
            // The plain parts compare without trailing separators, so C:\a\ equals C:\a; the
            // argument text must match exactly, order included.
            return mScheme == url.mScheme && string.Equals(Comparable, url.Comparable, Comparison)
                && ToString().Substring(mPlain.Length) == url.ToString().Substring(url.mPlain.Length);
        }

        public override int GetHashCode()
        {
            // Upper-cases when Comparison ignores case, so Urls that Equals treats as the same get
            // the same hash; scheme and arguments are left out of the hash.
            string key = Comparison == StringComparison.Ordinal ? Comparable : Comparable.ToUpperInvariant();
            return key.GetHashCode();
        }

        public bool EqualsPlainNoCase(IUrl other)
        {
            if (other == null)
                return false;
            Url url = other as Url ?? other.ToUrl();
            // Compares the plain text, scheme prefix included, without case in every scheme, and
            // ignores arguments.
            return string.Equals(Comparable, url.Comparable, StringComparison.OrdinalIgnoreCase);
        }

        public bool DoesFileExist()
        {
            // NamesFile is checked first because ToFileSystemPath throws for other schemes.
            return NamesFile && File.Exists(ToFileSystemPath());
        }

        public bool IsFileArchive
        {
            // True for a .zip extension, in any case.
            get { return HasExtensionIn("zip"); }
        }

        public Url ToUrl()
        {
            // A new instance with its own argument list, so later SetArgument calls on either one
            // don't affect the other.
            Url copy = new Url(mScheme, mPlain);
            copy.mArguments.AddRange(mArguments);
            copy.OpenAs = OpenAs;
            copy.Tag = Tag;
            return copy;
        }

        IUrl Append(string name)
        {
            // Path.Combine returns the name alone when the name is rooted.
            if (mScheme == null)
                return new Url(null, Path.Combine(mPlain, name));
            // Example: app: plus x gives app:x, while app:docs/ plus x gives app:docs/x.
            if (Rest.Length == 0)
                return new Url(mScheme, mPlain + name);
            return new Url(mScheme, mPlain.TrimEnd(smSeparators) + "/" + name);
        }

        public IUrl AddFolder(string name)
        {
            return Append(name);
        }

        /// <summary>
        /// Makes this location the folder name below it.
        /// </summary>
        public void AppendFolder(string name)
        {
            // Only mPlain changes; scheme and arguments stay. This changes Equals and GetHashCode,
            // so a Url used as a hash key must not be changed this way.
            mPlain = ((Url)Append(name)).mPlain;
        }

        /// <summary>
        /// True when the name matches one of the ';'-separated wildcard patterns; null or empty
        /// patterns match every name.
        /// </summary>
        public bool DoesFileNameMatchWildCardPatterns(string patterns)
        {
            return FileSystem.WildcardRegex(patterns).IsMatch(Name);
        }

        /// <summary>
        /// The user's documents folder.
        /// </summary>
        public static IUrl UserDocumentsPath
        {
            // Personal is the user's documents folder.
            get { return new Url(Environment.GetFolderPath(Environment.SpecialFolder.Personal)); }
        }

        public IUrl AddFileEscaped(string name)
        {
            // Example: a/b:c? becomes a_b_c_.
            char[] chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                if (chars[i] < ' ' || InvalidFileNameChars.IndexOf(chars[i]) >= 0)
                    chars[i] = '_';
            return Append(new string(chars));
        }

        public IUrl ToExtension(string extension)
        {
            extension = (extension ?? string.Empty).TrimStart('.');
            string trimmed = mPlain.TrimEnd(smSeparators);
            string name = NameWithoutExtension + (extension.Length == 0 ? string.Empty : "." + extension);
            // Example: C:\a\b.txt with "xml" or ".xml" gives C:\a\b.xml, and with null or "" gives
            // C:\a\b; trailing separators are dropped.
            return new Url(mScheme, trimmed.Substring(0, trimmed.Length - Name.Length) + name);
        }

        public IUrl AddExtension(string extension)
        {
            // Appends even after an existing extension: b.txt plus xml gives b.txt.xml.
            return new Url(mScheme, mPlain + "." + extension.TrimStart('.'));
        }

        public IUrl RemoveExtension()
        {
            // Example: C:\a\b.txt gives C:\a\b.
            return new Url(mScheme, mPlain.Substring(0, mPlain.Length - Name.Length) + NameWithoutExtension);
        }

        public string PlainFragment
        {
            get
            {
                int hash = mPlain.IndexOf('#');
                // The text after the first '#' in the plain text, unescaped; "" when there is no
                // '#'.
                return hash < 0 ? string.Empty : Uri.UnescapeDataString(mPlain.Substring(hash + 1));
            }
        }

        public DateTime? TryGetLastWriteTime()
        {
            // ToFileSystemPath runs before the existence check and throws for schemes that name no
            // file.
            string path = ToFileSystemPath();
            return File.Exists(path) ? File.GetLastWriteTime(path) : (DateTime?)null;
        }

        public IUrl ToFolder()
        {
            string trimmed = mPlain.TrimEnd(smSeparators);
            // Example: C:\a\b.txt gives C:\a, C:\b.txt gives C:\, and resources:b.txt gives
            // resources:.
            int cut = trimmed.Length - Name.Length;
            string folder = trimmed.Substring(0, cut);
            string withoutSeparator = folder.TrimEnd(smSeparators);
            // Keep the separator of a root ("/" or "C:\"), drop it elsewhere.
            if (withoutSeparator.Length > 0 && !withoutSeparator.EndsWith(":"))
                folder = withoutSeparator;
            return new Url(mScheme, folder);
        }

        public bool IsPrefixOf(IUrl other)
        {
            if (other == null)
                return false;
            Url url = other as Url ?? other.ToUrl();
            if (mScheme != url.mScheme)
                return false;
            string prefix = Comparable;
            string path = url.Comparable;
            if (string.Equals(prefix, path, Comparison))
                return true;
            if (path.Length <= prefix.Length || !path.StartsWith(prefix, Comparison))
                return false;
            // Example: C:\a is a prefix of C:\a\b but not of C:\ab, since the next character must
            // be a separator; a prefix ending in ':', such as resources:, accepts any
            // continuation.
            return prefix.EndsWith(":") || Array.IndexOf(smSeparators, path[prefix.Length]) >= 0;
        }

        public string ToUIString()
        {
            // The plain text without arguments, so query values such as a lingo password are not
            // shown.
            return mPlain;
        }

        public bool HasExtensionIn(string extensionList)
        {
            string extension = Extension;
            // An empty list, or a name without an extension, never matches.
            if (string.IsNullOrEmpty(extensionList) || extension.Length == 0)
                return false;
            foreach (string item in extensionList.Split(';'))
            {
                string candidate = item.Trim();
                // Items may be written as zip, .zip or *.zip; the comparison ignores case.
                candidate = candidate.StartsWith("*.") ? candidate.Substring(2) : candidate.TrimStart('.');
                if (string.Equals(candidate, extension, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        public string ToFileSystemPath()
        {
            if (mScheme == null)
                return mPlain;
            string relative = Rest.Replace('/', Path.DirectorySeparatorChar);
            // Example: resources:img/a.png gives the assembly folder plus Resources\img\a.png, and
            // app:x gives the assembly folder plus x.
            if (mScheme == "resources")
                return Path.Combine(AssemblyFolder, "Resources", relative);
            if (mScheme == "app")
                return Path.Combine(AssemblyFolder, relative);
            // Web addresses and every other scheme name no file.
            throw new InvalidOperationException(ToUIString() + " names no file.");
        }

        /// <summary>
        /// The company folder in the user's application data (created when missing).
        /// </summary>
        public static IUrl CompanyUserApplicationDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorbeTra");
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(path);
                return new Url(path);
            }
        }

        /// <summary>
        /// A new file name in the temporary folder with the given extension; the file is not created.
        /// </summary>
        public static IUrl GenerateTemporary(string extension)
        {
            // A new GUID in N format, 32 hex digits, makes the name unique; nothing is written to
            // disk.
            string name = Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.');
            return new Url(Path.Combine(Path.GetTempPath(), name));
        }

        /// <summary>
        /// Turns "litdb;xml" into the wildcard list "*.litdb;*.xml".
        /// </summary>
        public static string ExtensionListToPatternList(string extensionList)
        {
            // Example: " .xml ; *.txt;" gives "*.xml;*.txt": items are trimmed, empty ones
            // dropped, and ones already starting with '*' kept.
            IEnumerable<string> patterns = extensionList.Split(';')
                .Select(e => e.Trim())
                .Where(e => e.Length > 0)
                .Select(e => e.StartsWith("*") ? e : "*." + e.TrimStart('.'));
            return string.Join(";", patterns);
        }
    }
}
