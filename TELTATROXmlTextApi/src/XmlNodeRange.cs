using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace TELTATRO.XmlTextApi
{
    /// <summary>
    /// A place in an XML document: the path of child indexes from the document down to the node
    /// the range starts at, written as the indexes separated by '/' ("0/1/4").
    /// </summary>
    public class XmlNodeRange
    {
        public XmlNodeRange(string path)
        {
            var fromPath = new List<int>();
            foreach (string index in path.Split('/'))
            {
                fromPath.Add(int.Parse(index, CultureInfo.InvariantCulture));
            }
            FromPath = fromPath.ToArray();
        }

        public XmlNodeRange(XmlNode node)
        {
            var fromPath = new List<int>();
            for (XmlNode n = node; n.ParentNode != null; n = n.ParentNode)
            {
                int index = 0;
                for (XmlNode sibling = n.PreviousSibling; sibling != null; sibling = sibling.PreviousSibling)
                {
                    index++;
                }
                fromPath.Insert(0, index);
            }
            FromPath = fromPath.ToArray();
        }

        public int[] FromPath { get; private set; }
    }
}
