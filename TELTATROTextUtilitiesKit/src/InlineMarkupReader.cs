using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using TELTATRO.AppKit;

namespace TELTATRO.TextUtilitiesKit
{
    /// <summary>
    /// Reads TMX 1.4 or XLIFF 1.2 inline markup into a tokenized string. bpt/ept/ph/it keep
    /// their content as native code, unless it is exactly one escaped tag that only the other
    /// format has (as TagToken writes it), which is read back as that tag. Other elements
    /// become tags, their content text. Tags without a numeric ID get free numbers.
    /// </summary>
    internal static class InlineMarkupReader
    {
        private static readonly Regex smWrappedTag = new Regex(@"^<(/?)(g|x|bx|ex|mrk|hi)(\s[^<>]*?)?(/?)>$");

        /// <summary>
        /// The string, or null when markup is not well-formed.
        /// </summary>
        internal static TokenizedString Read(string markup)
        {
            StringBuilder text = new StringBuilder();
            List<TagToken> tags = new List<TagToken>();
            List<string> ids = new List<string>();
            List<int> opens = new List<int>();
            Stack<int> open = new Stack<int>();
            XmlReaderSettings settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, DtdProcessing = DtdProcessing.Prohibit };
            try
            {
                using (XmlReader r = XmlReader.Create(new StringReader(markup), settings))
                {
                    r.Read();
                    while (!r.EOF)
                    {
                        switch (r.NodeType)
                        {
                            case XmlNodeType.Text:
                            case XmlNodeType.CDATA:
                            case XmlNodeType.Whitespace:
                            case XmlNodeType.SignificantWhitespace:
                                text.Append(TagHelpers.StripMarkers(r.Value));
                                r.Read();
                                break;
                            case XmlNodeType.Element:
                                string kind = r.LocalName;
                                bool empty = r.IsEmptyElement;
                                List<KeyValuePair<string, string>> attributes = ReadAttributes(r);
                                TagToken token;
                                string id;
                                if (TagToken.IsShared(kind))
                                {
                                    string content = empty ? string.Empty : r.ReadInnerXml();
                                    if (empty)
                                        r.Read();
                                    token = SharedToken(kind, attributes, content, out id);
                                }
                                else if (empty)
                                {
                                    TagType type = kind == "bx" ? TagType.Open : kind == "ex" ? TagType.Close : TagType.Placeholder;
                                    token = new TagToken(kind, type, false, attributes, null);
                                    id = IdOf(kind, false, attributes);
                                    r.Read();
                                }
                                else
                                {
                                    open.Push(tags.Count);
                                    token = new TagToken(kind, TagType.Open, kind == "hi", attributes, null);
                                    id = IdOf(kind, kind == "hi", attributes);
                                    r.Read();
                                }
                                Add(text, tags, ids, opens, token, id, -1);
                                break;
                            case XmlNodeType.EndElement:
                                int o = open.Pop();
                                Add(text, tags, ids, opens, new TagToken(tags[o].Kind, TagType.Close, tags[o].Tmx, new KeyValuePair<string, string>[0], null), null, o);
                                r.Read();
                                break;
                            default:
                                r.Read();
                                break;
                        }
                    }
                }
            }
            catch (XmlException)
            {
                return null;
            }

            AssignIds(tags, ids, opens);
            StringBuilder comparison = new StringBuilder(text.Length);
            int next = 0;
            foreach (char c in text.ToString())
                comparison.Append(TagHelpers.IsMarker(c) ? TagHelpers.MarkerFor(tags[next].Type, tags[next++].ID) : c);
            return new TokenizedString(comparison.ToString(), new List<ITagToken>(tags), false);
        }

        private static void Add(StringBuilder text, List<TagToken> tags, List<string> ids, List<int> opens, TagToken token, string id, int openIndex)
        {
            text.Append('\uE000');
            tags.Add(token);
            ids.Add(id);
            opens.Add(openIndex);
        }

        private static List<KeyValuePair<string, string>> ReadAttributes(XmlReader r)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            if (r.MoveToFirstAttribute())
            {
                do
                {
                    if (r.Name != "xmlns" && r.Prefix != "xmlns")
                        list.Add(new KeyValuePair<string, string>(r.Name, r.Value));
                } while (r.MoveToNextAttribute());
                r.MoveToElement();
            }
            return list;
        }

        private static string Find(List<KeyValuePair<string, string>> attributes, string name)
        {
            foreach (KeyValuePair<string, string> a in attributes)
                if (a.Key == name)
                    return a.Value;
            return null;
        }

        /// <summary>
        /// The attribute holding the tag's number: TMX i (bpt, ept) or x; XLIFF rid or id.
        /// </summary>
        private static string IdOf(string kind, bool tmx, List<KeyValuePair<string, string>> attributes)
        {
            if (tmx)
                return Find(attributes, kind == "bpt" || kind == "ept" ? "i" : "x");
            return Find(attributes, "rid") ?? Find(attributes, "id") ?? Find(attributes, "i") ?? Find(attributes, "x");
        }

        private static TagToken SharedToken(string kind, List<KeyValuePair<string, string>> attributes, string content, out string id)
        {
            bool tmx = Find(attributes, "id") == null;
            TagType type = TagType.Placeholder;
            if (kind == "bpt")
                type = TagType.Open;
            else if (kind == "ept")
                type = TagType.Close;
            else if (kind == "it")
                type = Find(attributes, "pos") == "end" || Find(attributes, "pos") == "close" ? TagType.Close : TagType.Open;
            id = IdOf(kind, tmx, attributes);
            return Unwrap(type, content) ?? new TagToken(kind, type, tmx, attributes, content);
        }

        /// <summary>
        /// The tag that content holds escaped, when it is one of g, x, bx, ex, mrk, hi in the
        /// role of its wrapper; else null.
        /// </summary>
        private static TagToken Unwrap(TagType type, string content)
        {
            if (content.IndexOf('<') >= 0 || content.IndexOf("&lt;") < 0)
                return null;
            string tag = XElement.Parse("<t>" + content + "</t>").Value;
            Match m = smWrappedTag.Match(tag);
            if (!m.Success)
                return null;
            string name = m.Groups[2].Value;
            bool end = m.Groups[1].Length > 0, empty = m.Groups[4].Length > 0;
            bool element = name == "g" || name == "mrk" || name == "hi";
            if (element == empty || (end && m.Groups[3].Length > 0))
                return null;
            TagType found = end || name == "ex" ? TagType.Close : name == "x" ? TagType.Placeholder : TagType.Open;
            if (found != type)
                return null;
            List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
            if (!end)
            {
                try
                {
                    foreach (XAttribute a in XElement.Parse(empty ? tag : tag.Substring(0, tag.Length - 1) + "/>").Attributes())
                        if (!a.IsNamespaceDeclaration)
                            attributes.Add(new KeyValuePair<string, string>(a.Name.LocalName, a.Value));
                }
                catch (XmlException)
                {
                    return null;
                }
            }
            return new TagToken(name, type, name == "hi", attributes, null);
        }

        /// <summary>
        /// Numeric IDs are kept; other ID strings get one new number each, tags without an ID a
        /// new number, closing tags of elements their opening tag's.
        /// </summary>
        private static void AssignIds(List<TagToken> tags, List<string> ids, List<int> opens)
        {
            int max = 0;
            bool[] numeric = new bool[tags.Count];
            for (int i = 0; i < tags.Count; i++)
            {
                int n;
                if (opens[i] < 0 && ids[i] != null && int.TryParse(ids[i], out n) && n >= 0)
                {
                    tags[i].ID = n;
                    numeric[i] = true;
                    if (n > max)
                        max = n;
                }
            }
            Dictionary<string, int> named = new Dictionary<string, int>();
            for (int i = 0; i < tags.Count; i++)
            {
                if (numeric[i])
                    continue;
                if (opens[i] >= 0)
                {
                    tags[i].ID = tags[opens[i]].ID;
                }
                else if (ids[i] != null)
                {
                    int n;
                    if (!named.TryGetValue(ids[i], out n))
                        named[ids[i]] = n = ++max;
                    tags[i].ID = n;
                }
                else
                {
                    tags[i].ID = ++max;
                }
            }
        }
    }
}
