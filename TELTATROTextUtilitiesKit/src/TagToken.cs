using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TELTATRO.AppKit;

namespace TELTATRO.TextUtilitiesKit
{
    /// <summary>
    /// An inline tag read from TMX 1.4 or XLIFF 1.2 markup. It keeps its element (Kind), its
    /// attributes as written and, for bpt/ept/ph/it, its native code, so it is written back
    /// unchanged in its own format. In the other format it becomes that format's bpt/ept/it/ph,
    /// holding its own markup as native code when the element does not exist there
    /// (XLIFF g, x, bx, ex, mrk in TMX; TMX hi in XLIFF).
    /// </summary>
    public class TagToken : ITagToken, ISubTagToken
    {
        private static readonly Regex smNativeName = new Regex(@"^\s*</?([A-Za-z_][\w.\-]*)");

        private List<KeyValuePair<string, string>> mAttributes;

        internal TagToken(string kind, TagType type, bool tmx, IEnumerable<KeyValuePair<string, string>> attributes, string content)
        {
            Kind = kind;
            Type = type;
            Tmx = tmx;
            Content = content ?? string.Empty;
            mAttributes = new List<KeyValuePair<string, string>>(attributes);
        }

        public int ID { get; internal set; }

        public TagType Type { get; private set; }

        public int Location { get; set; }

        /// <summary>
        /// The element name; for bpt/ept/ph/it, the name of the tag in its native code when that
        /// starts with one (e.g. "b" for "&lt;b&gt;").
        /// </summary>
        public string Name
        {
            get
            {
                if (IsShared(Kind))
                {
                    Match m = smNativeName.Match(Content.Replace("&lt;", "<"));
                    if (m.Success)
                        return m.Groups[1].Value;
                }
                return Kind;
            }
        }

        public string Marker
        {
            get { return TagHelpers.MarkerFor(Type, ID).ToString(); }
        }

        public string Xliff
        {
            get { return ToMarkup(false, true, true); }
        }

        /// <summary>
        /// The element's local name: g, x, bx, ex, mrk, bpt, ept, ph, it, hi, or another.
        /// </summary>
        internal string Kind { get; private set; }

        /// <summary>
        /// True when the attributes are TMX ones (i, x, type), false for XLIFF ones (id, rid, ctype).
        /// </summary>
        internal bool Tmx { get; private set; }

        /// <summary>
        /// The inner markup of bpt/ept/ph/it (native code), else empty.
        /// </summary>
        internal string Content { get; private set; }

        internal static bool IsShared(string kind)
        {
            return kind == "bpt" || kind == "ept" || kind == "ph" || kind == "it";
        }

        /// <summary>
        /// True when the element exists in TMX (tmx) or XLIFF (!tmx).
        /// </summary>
        internal bool IsNativeIn(bool tmx)
        {
            switch (Kind)
            {
                case "bpt":
                case "ept":
                case "ph":
                case "it":
                    return true;
                case "g":
                case "mrk":
                case "x":
                case "bx":
                case "ex":
                    return !tmx;
                case "hi":
                    return tmx;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the halves of an element with content (g, mrk, hi...), which must nest.
        /// </summary>
        internal bool IsElementPair
        {
            get { return !IsShared(Kind) && Kind != "x" && Kind != "bx" && Kind != "ex" && Type != TagType.Placeholder; }
        }

        internal string Attribute(string name)
        {
            foreach (KeyValuePair<string, string> a in mAttributes)
                if (a.Key == name)
                    return a.Value;
            return null;
        }

        /// <summary>
        /// The token as TMX (tmx) or XLIFF markup. paired: its partner is in the same string;
        /// nested: the pair nests properly, so an element pair may be written as an element.
        /// </summary>
        internal string ToMarkup(bool tmx, bool paired, bool nested)
        {
            bool shared = IsShared(Kind);
            if (!shared && IsNativeIn(tmx) && (!IsElementPair || (paired && nested)))
                return OwnMarkup();

            string role = Type == TagType.Open ? (paired ? "bpt" : "it") : Type == TagType.Close ? (paired ? "ept" : "it") : "ph";
            StringBuilder sb = new StringBuilder("<").Append(role);
            string content;
            if (shared && Tmx == tmx && Kind == role)
            {
                foreach (KeyValuePair<string, string> a in mAttributes)
                    TagHelpers.AppendAttribute(sb, a.Key, a.Value);
                content = Content;
            }
            else
            {
                TagHelpers.AppendAttribute(sb, !tmx ? "id" : role == "bpt" || role == "ept" ? "i" : "x", ID.ToString());
                if (role == "it")
                    TagHelpers.AppendAttribute(sb, "pos", Type == TagType.Open ? (tmx ? "begin" : "open") : (tmx ? "end" : "close"));
                if (shared)
                {
                    string ctype = Attribute(Tmx ? "type" : "ctype");
                    if (ctype != null)
                        TagHelpers.AppendAttribute(sb, tmx ? "type" : "ctype", ctype);
                    string assoc = Attribute("assoc");
                    if (assoc != null && role == "ph")
                        TagHelpers.AppendAttribute(sb, "assoc", assoc);
                    content = Content;
                }
                else
                {
                    content = TagHelpers.Escape(OwnMarkup());
                }
            }
            if (content.Length == 0)
                return sb.Append("/>").ToString();
            return sb.Append('>').Append(content).Append("</").Append(role).Append('>').ToString();
        }

        /// <summary>
        /// The tag as written in its own format (for elements other than bpt/ept/ph/it).
        /// </summary>
        internal string OwnMarkup()
        {
            if (Type == TagType.Close && Kind != "ex")
                return "</" + Kind + ">";
            StringBuilder sb = new StringBuilder("<").Append(Kind);
            foreach (KeyValuePair<string, string> a in mAttributes)
                TagHelpers.AppendAttribute(sb, a.Key, a.Value);
            bool empty = Kind == "x" || Kind == "bx" || Kind == "ex" || Type == TagType.Placeholder;
            return sb.Append(empty ? "/>" : ">").ToString();
        }

        public object Clone()
        {
            TagToken clone = (TagToken)MemberwiseClone();
            clone.mAttributes = new List<KeyValuePair<string, string>>(mAttributes);
            return clone;
        }

        /// <summary>
        /// Orders by ID, then by type.
        /// </summary>
        public int CompareTo(object obj)
        {
            ITagToken other = obj as ITagToken;
            if (other == null)
                return 1;
            int c = ID.CompareTo(other.ID);
            return c != 0 ? c : Type.CompareTo(other.Type);
        }

        /// <summary>
        /// Equal when element, type, ID, attributes and native code are equal (Location aside).
        /// </summary>
        public override bool Equals(object obj)
        {
            TagToken other = obj as TagToken;
            if (other == null || other.Kind != Kind || other.Type != Type || other.ID != ID || other.Content != Content
                || other.mAttributes.Count != mAttributes.Count)
                return false;
            for (int i = 0; i < mAttributes.Count; i++)
                if (other.mAttributes[i].Key != mAttributes[i].Key || other.mAttributes[i].Value != mAttributes[i].Value)
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            return ID * 31 + (int)Type;
        }
    }
}
