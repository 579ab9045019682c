/*
 * Extracts the translatable text of an XHTML topic and turns the topic into a skeleton by changing
 * the document in place. Walk goes down the element tree depth first and gathers each element's
 * children into runs of inline content, which block children break up. Flush turns each non-blank
 * run into a Unit and puts a single lingo:tu placeholder in the run's place. AddNodes and AddText
 * serialize the run into segment markup, with paired bpt/ept tags for elements that have children,
 * ph tags for other non-text nodes, and escaped text that is cut at sentence ends. The fields
 * mUnit, mSegment, mDepth and mTagId are shared by these methods and are reset by Flush for each
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.XliffKit
{
    /// <summary>
    /// Finds the translatable text of an XHTML topic: each stretch of text and inline elements
    /// between block elements (p, li, td, title ...) becomes a unit, split into sentences, and is
    /// replaced in the topic by a placeholder, which leaves the topic as the skeleton. Text in
    /// script and style is left alone.
    /// </summary>
    internal class XhtmlExtractor
    {
        /// <summary>
        /// One translation unit. Id is its 1-based place among the units, in the order they were
        /// flushed. Restype is "x-html-" plus the local name of the element holding the run, so a
        /// paragraph gives "x-html-p". Segments holds one string per sentence, with escaped text
        /// and bpt/ept/ph markup.
        /// </summary>
        internal class Unit
        {
            public string Id;
            public string Restype;
            public List<string> Segments = new List<string>();
        }

        /// <summary>
        /// Names are compared with LocalName, so the XHTML namespace plays no part. Empty elements
        /// such as br, img and wbr stay inside a unit as ph tags instead of ending it.
        /// </summary>
        static readonly HashSet<string> smInline = new HashSet<string> {
            "a", "abbr", "acronym", "b", "bdo", "big", "br", "cite", "code", "dfn", "em", "font", "i", "img", "input",
            "kbd", "q", "s", "samp", "small", "span", "strike", "strong", "sub", "sup", "tt", "u", "var", "wbr"
        };

        // A sentence ends at . ! or ? (and closing quotes or brackets), then white space and a
        // character that is not a lower-case letter.
        static readonly Regex smSentenceEnd = new Regex(@"[.!?][""'\u201D\u2019)\]]*\s+(?=[^\s\p{Ll}])");

        /// <summary>
        /// Read and changed: Flush adds placeholders to this document and removes the nodes of each
        /// run from it.
        /// </summary>
        readonly XmlDocument mTopic;
        readonly List<Unit> mUnits = new List<Unit>();
        /// <summary>
        /// These four fields hold the state of the unit being built. mUnit and mSegment are
        /// replaced by each Flush.
        /// </summary>
        Unit mUnit;
        StringBuilder mSegment;
        /// <summary>
        /// The number of elements with children that AddNodes is inside at the moment. AddText
        /// splits sentences only at depth 0, so a bpt and its ept never end up in different
        /// segments.
        /// </summary>
        int mDepth;
        /// <summary>
        /// Numbers tags within one unit starting at 1. Flush resets it for each unit.
        /// </summary>
        int mTagId;

        internal XhtmlExtractor(XmlDocument topic)
        {
            mTopic = topic;
        }

        /// <summary>
        /// Changes the topic as it goes and returns the extractor's own list, not a copy.
        /// </summary>
        internal List<Unit> Extract()
        {
            Walk(mTopic.DocumentElement);
            return mUnits;
        }

        /// <summary>
        /// A prefixed element counts as inline whatever its name. Any element counts only if all of
        /// its child elements do too, and an element with no child elements passes because All is
        /// true on an empty sequence. So &lt;b&gt;&lt;i&gt;x&lt;/i&gt;&lt;/b&gt; is inline, but a
        /// span holding a div is treated as a block and walked into.
        /// </summary>
        static bool IsInline(XmlElement e)
        {
            return (smInline.Contains(e.LocalName) || e.Prefix.Length > 0) && e.ChildNodes.OfType<XmlElement>().All(IsInline);
        }

        /// <summary>
        /// Splits a container's children into runs. Each non-inline child first closes the run
        /// before it and then, unless it is script or style, gets its own walk. The last Flush
        /// handles the run after the final block. Because title is not inline, a head title becomes
        /// a unit of its own.
        /// </summary>
        void Walk(XmlElement container)
        {
            List<XmlNode> run = new List<XmlNode>();
            // The children are copied into a list first, because Flush removes nodes and inserts
            // placeholders in this same container while the loop runs.
            foreach (XmlNode child in container.ChildNodes.Cast<XmlNode>().ToList())
            {
                XmlElement element = child as XmlElement;
                if (element != null && !IsInline(element))
                {
                    Flush(container, run);
                    if (element.LocalName != "script" && element.LocalName != "style")
                        Walk(element);
                }
                else
                {
                    run.Add(child);
                }
            }
            Flush(container, run);
        }

        static bool IsBlank(XmlNode node)
        {
            // Whitespace text, whitespace nodes and blank CDATA count as blank. A comment never
            // does, so a comment at either end of a run stops the trimming.
            return node is XmlCharacterData && !(node is XmlComment) && node.Value.Trim().Length == 0;
        }

        /// <summary>Turns the run, less white space at its ends, into a unit and a placeholder.</summary>
        void Flush(XmlElement container, List<XmlNode> run)
        {
            // Blank nodes at the ends are only dropped from the run. They stay in the container,
            // outside the placeholder.
            while (run.Count > 0 && IsBlank(run[0]))
                run.RemoveAt(0);
            while (run.Count > 0 && IsBlank(run[run.Count - 1]))
                run.RemoveAt(run.Count - 1);
            // A run whose nodes have no text (for example a lone img, or only comments) gives no
            // unit. The list is cleared because Walk reuses it.
            if (run.Count == 0 || run.All(n => n.InnerText.Trim().Length == 0 || n is XmlComment))
            {
                run.Clear();
                return;
            }
            // SplitText(n) keeps the first n characters in the original node and returns a new
            // sibling with the rest. With "  Hello" the offset is 2, so "  " stays outside and the
            // new node "Hello" becomes run[0]. For the last node the original keeps the text and
            // the trailing whitespace moves to a new node that is not in the run.
            XmlText first = run[0] as XmlText;
            if (first != null && first.Value.Length > first.Value.TrimStart().Length)
                run[0] = first.SplitText(first.Value.Length - first.Value.TrimStart().Length);
            XmlText last = run[run.Count - 1] as XmlText;
            if (last != null && last.Value.Length > last.Value.TrimEnd().Length)
                last.SplitText(last.Value.TrimEnd().Length);

            // Walk flushes each run before it goes into the block that follows, so ids follow
            // document order: 1, 2, 3, and so on.
            mUnit = new Unit { Id = (mUnits.Count + 1).ToString(), Restype = "x-html-" + container.LocalName };
            mSegment = new StringBuilder();
            mTagId = 0;
            AddNodes(run);
            // Adds the text left after the last sentence end, which, as the regex works, is the
            // whole run when no end was found.
            if (mSegment.Length > 0)
                mUnit.Segments.Add(mSegment.ToString());
            mUnits.Add(mUnit);

            // Inserting before run[0], which is still a child of the container after the split,
            // and then removing the run puts the placeholder exactly where the run was.
            XmlElement placeholder = mTopic.CreateElement("lingo", "tu", XliffFile.SkeletonNamespace);
            placeholder.SetAttribute("id", mUnit.Id);
            container.InsertBefore(placeholder, run[0]);
            foreach (XmlNode node in run)
                container.RemoveChild(node);
            run.Clear();
        }

        /// <summary>
        /// Walks the run recursively and raises mDepth around each element's children.
        /// </summary>
        void AddNodes(IEnumerable<XmlNode> nodes)
        {
            foreach (XmlNode node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.HasChildNodes)
                {
                    // The id is taken before the children are added, so outer tags get lower ids.
                    // <b>x<i>y</i></b> gives bpt 1, bpt 2, ept 2, ept 1.
                    int id = ++mTagId;
                    AppendTag("bpt", id, StartTag(element, false));
                    mDepth++;
                    AddNodes(element.ChildNodes.Cast<XmlNode>());
                    mDepth--;
                    // The end tag uses the qualified Name, so a prefixed element closes with its
                    // prefix.
                    AppendTag("ept", id, "</" + element.Name + ">");
                }
                else if (element != null)
                {
                    // An element with no children is written as one self-closing tag in a ph.
                    AppendTag("ph", ++mTagId, StartTag(element, true));
                }
                else if (node is XmlCharacterData && !(node is XmlComment))
                {
                    AddText(node.Value);
                }
                else
                {
                    // Other nodes, such as comments and processing instructions, go in a ph with
                    // their full markup.
                    AppendTag("ph", ++mTagId, node.OuterXml);
                }
            }
        }

        /// <summary>Adds text, ending a sentence where one ends outside any inline element.</summary>
        void AddText(string text)
        {
            // Every piece goes through TagHelpers.Escape. At depth 0, each match ends the current
            // segment. Substring(start, end.Index + end.Length - start) takes everything up to and
            // including the whitespace after the sentence end.
            int start = 0;
            if (mDepth == 0)
            {
                foreach (Match end in smSentenceEnd.Matches(text))
                {
                    mSegment.Append(TagHelpers.Escape(text.Substring(start, end.Index + end.Length - start)));
                    mUnit.Segments.Add(mSegment.ToString());
                    mSegment.Clear();
                    start = end.Index + end.Length;
                }
            }
            mSegment.Append(TagHelpers.Escape(text.Substring(start)));
        }

        void AppendTag(string kind, int id, string native)
        {
            // Gives, for example, <ph id="3">…</ph>, with the native markup passed through
            // TagHelpers.Escape as the content.
            mSegment.AppendFormat("<{0} id=\"{1}\">{2}</{0}>", kind, id, TagHelpers.Escape(native));
        }

        /// <summary>
        /// The element's start tag, declaring the prefixes it uses that are declared further up,
        /// so the tag stands on its own.
        /// </summary>
        static string StartTag(XmlElement element, bool empty)
        {
            // Attributes are copied in order, including xmlns declarations, and the prefixes they
            // declare are noted. Then each distinct prefix that the element or its attributes use,
            // other than xml and xmlns, and not declared on the element itself, gets an xmlns
            // declaration taken from GetNamespaceOfPrefix. The empty prefix is skipped, so an
            // XHTML element's tag carries no default namespace. For example, <m:x a="1"> with m
            // declared higher up becomes <m:x a="1" xmlns:m="…">.
            StringBuilder tag = new StringBuilder("<").Append(element.Name);
            List<string> prefixes = new List<string>();
            foreach (XmlAttribute a in element.Attributes)
            {
                TagHelpers.AppendAttribute(tag, a.Name, a.Value);
                if (a.Prefix == "xmlns")
                    prefixes.Add(a.LocalName);
            }
            IEnumerable<string> used = element.Attributes.Cast<XmlAttribute>().Select(a => a.Prefix).Concat(new[] { element.Prefix });
            foreach (string prefix in used.Distinct())
                if (prefix.Length > 0 && prefix != "xml" && prefix != "xmlns" && !prefixes.Contains(prefix))
                    tag.AppendFormat(" xmlns:{0}=\"{1}\"", prefix, element.GetNamespaceOfPrefix(prefix));
            return tag.Append(empty ? "/>" : ">").ToString();
        }
    }
}
