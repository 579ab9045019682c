using System.Xml;
using TELTATRO.AppKit;

namespace TELTATRO.XliffKit
{
    /// <summary>
    /// One sentence of a source or target: an mrk mtype="seg", or the whole content when it
    /// is not segmented.
    /// </summary>
    public class Segment
    {
        readonly XmlElement mElement;

        internal Segment(XmlElement element)
        {
            mElement = element;
        }

        /// <summary>The text with its inline tags; setting it rewrites the element's content.</summary>
        public ITokenizedString TokenizedString
        {
            get { return TextUtilitiesKit.TokenizedString.CreateFromXliff(mElement.InnerXml); }
            set { mElement.InnerXml = value.XliffString; }
        }

        public string DisplayString
        {
            get { return TokenizedString.DisplayString; }
        }
    }
}
