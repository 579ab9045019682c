using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TELTATRO.TextUtilitiesKit;

namespace TELTATRO.XliffKit
{
    /// <summary>
    /// The content of a source, seg-source or target element.
    /// </summary>
    public class TranslatableContent
    {
        static readonly string[] smStates = { "new", "translated", "needs-adaptation", "needs-translation", "final", "needs-review-adaptation", "signed-off", "x-exact" };

        readonly XmlElement mElement;

        internal TranslatableContent(XmlElement element)
        {
            mElement = element;
        }

        /// <summary>True when the content holds neither text nor tags.</summary>
        public bool IsEmpty
        {
            get { return mElement.InnerText.Trim().Length == 0 && mElement.SelectNodes(".//*[local-name()!='mrk']").Count == 0; }
        }

        /// <summary>The mrk mtype="seg" sentences, or the whole content as one when there are none.</summary>
        public IEnumerable<Segment> AtSegmentElements()
        {
            List<Segment> segments = mElement.GetElementsByTagName("mrk", XliffFile.Namespace).Cast<XmlElement>()
                .Where(mrk => mrk.GetAttribute("mtype") == "seg").Select(mrk => new Segment(mrk)).ToList();
            if (segments.Count == 0)
                segments.Add(new Segment(mElement));
            return segments;
        }

        /// <summary>The @state; InitialTranslation when absent or unknown.</summary>
        public TargetState State
        {
            get { return (TargetState)Math.Max(0, Array.IndexOf(smStates, mElement.GetAttribute("state"))); }
            set { mElement.SetAttribute("state", smStates[(int)value]); }
        }

        /// <summary>
        /// The content as the original file's markup: text escaped, bpt/ept/ph/it replaced by the
        /// native code they hold, mrk and g by their content.
        /// </summary>
        public string OutputContent
        {
            get
            {
                StringBuilder output = new StringBuilder();
                AppendOutput(mElement, output);
                return output.ToString();
            }
        }

        static void AppendOutput(XmlNode node, StringBuilder output)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlCharacterData && !(child is XmlComment))
                {
                    output.Append(TagHelpers.Escape(child.Value));
                }
                else if (child.NodeType == XmlNodeType.Element)
                {
                    switch (child.LocalName)
                    {
                        case "bpt":
                        case "ept":
                        case "ph":
                        case "it":
                            output.Append(child.InnerText);
                            break;
                        case "mrk":
                        case "g":
                            AppendOutput(child, output);
                            break;
                    }
                }
            }
        }
    }
}
