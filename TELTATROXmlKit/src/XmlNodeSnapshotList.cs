using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// An XmlNodeList fixed when made, so callers may remove the nodes while walking it.
    /// </summary>
    internal class XmlNodeSnapshotList : XmlNodeList
    {
        readonly List<XmlNode> mNodes;

        public XmlNodeSnapshotList(List<XmlNode> nodes)
        {
            mNodes = nodes;
        }

        public override int Count { get { return mNodes.Count; } }

        public override XmlNode Item(int index)
        {
            return index >= 0 && index < mNodes.Count ? mNodes[index] : null;
        }

        public override IEnumerator GetEnumerator()
        {
            return mNodes.GetEnumerator();
        }
    }
}
