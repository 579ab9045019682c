using System;
using System.Collections.Generic;
using System.Xml;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// Helpers on XmlNode, callable statically or as extensions. Names are qualified names
    /// ("xml:lang"); the lists returned are snapshots, so their nodes may be removed while walking
    /// them.
    /// </summary>
    public static class XmlNodeWrapper
    {
        /// <summary>
        /// The descendant elements named element (any name when null) that carry attribute attr
        /// with the given value (any value when null).
        /// </summary>
        public static XmlNodeList LookupDescendantsWithAttribute(this XmlNode node, string element, string attr, string value)
        {
            return new XmlNodeSnapshotList(Find(node, true, element, attr, value, false));
        }

        /// <summary>
        /// The child elements named name.
        /// </summary>
        public static XmlNodeList LookupChildren(this XmlNode node, string name)
        {
            return new XmlNodeSnapshotList(Find(node, false, name, null, null, false));
        }

        /// <summary>
        /// The first child element named name, or null.
        /// </summary>
        public static XmlNode LookupChild(this XmlNode node, string name)
        {
            return First(Find(node, false, name, null, null, true));
        }

        /// <summary>
        /// The descendant elements named name, in document order.
        /// </summary>
        public static XmlNodeList LookupDecendants(this XmlNode node, string name)
        {
            return new XmlNodeSnapshotList(Find(node, true, name, null, null, false));
        }

        /// <summary>
        /// The first descendant element named name, or null.
        /// </summary>
        public static XmlNode LookupDecendant(this XmlNode node, string name)
        {
            return First(Find(node, true, name, null, null, true));
        }

        /// <summary>
        /// The first descendant element whose id attribute equals id, or null.
        /// </summary>
        public static XmlNode LookupDecendantWithId(this XmlNode node, string id)
        {
            if (id == null)
                return null;
            return First(Find(node, true, null, "id", id, true));
        }

        /// <summary>
        /// Appends a new element named name to node and returns it.
        /// </summary>
        public static XmlNode AddChild(this XmlNode node, string name)
        {
            XmlDocument doc = node as XmlDocument ?? node.OwnerDocument;
            return node.AppendChild(doc.CreateElement(name));
        }

        /// <summary>
        /// The first child element named name, made when there is none.
        /// </summary>
        public static XmlNode AquireChild(this XmlNode node, string name)
        {
            return LookupChild(node, name) ?? AddChild(node, name);
        }

        /// <summary>
        /// The first child element named element whose attribute attr equals value, made with that
        /// attribute when there is none.
        /// </summary>
        public static XmlNode AquireChildWithAttribute(this XmlNode node, string element, string attr, string value)
        {
            XmlNode child = First(Find(node, false, element, attr, value, true));
            if (child == null)
            {
                child = AddChild(node, element);
                SetAttributeString(child, attr, value);
            }
            return child;
        }

        /// <summary>
        /// The value of attribute attr, or defaultValue when node is null or has no such attribute.
        /// </summary>
        public static string GetAttributeString(this XmlNode node, string attr, string defaultValue)
        {
            XmlAttribute a = node == null || node.Attributes == null ? null : node.Attributes[attr];
            return a == null ? defaultValue : a.Value;
        }

        /// <summary>
        /// Sets attribute attr of an element; a null value removes it.
        /// </summary>
        public static void SetAttributeString(this XmlNode node, string attr, string value)
        {
            XmlElement e = node as XmlElement;
            if (e == null)
                throw new ArgumentException("Attributes can only be set on elements", "node");
            if (value == null)
                e.RemoveAttribute(attr);
            else
                e.SetAttribute(attr, value);
        }

        /// <summary>
        /// Sets attribute attr to "True" or "False".
        /// </summary>
        public static void SetAttribute(this XmlNode node, string attr, bool value)
        {
            SetAttributeString(node, attr, value.ToString());
        }

        /// <summary>
        /// Detaches node from its parent.
        /// </summary>
        public static void RemoveNode(this XmlNode node)
        {
            if (node.ParentNode != null)
                node.ParentNode.RemoveChild(node);
        }

        /// <summary>
        /// The id attribute, or an empty string when there is none.
        /// </summary>
        public static string GetID(this XmlNode node)
        {
            return GetAttributeString(node, "id", string.Empty);
        }

        public static void SetID(this XmlNode node, string id)
        {
            SetAttributeString(node, "id", id);
        }

        /// <summary>
        /// True when the node carries Deleted="True".
        /// </summary>
        public static bool ShouldDelete(this XmlNode node)
        {
            return string.Equals(GetAttributeString(node, "Deleted", null), bool.TrueString, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sets Deleted="True", so the deletion is carried out when the document is uploaded.
        /// </summary>
        public static void MarkForDeletion(this XmlNode node)
        {
            SetAttribute(node, "Deleted", true);
        }

        static XmlNode First(List<XmlNode> nodes)
        {
            return nodes.Count > 0 ? nodes[0] : null;
        }

        static List<XmlNode> Find(XmlNode node, bool deep, string element, string attr, string value, bool firstOnly)
        {
            var found = new List<XmlNode>();
            Find(node, deep, element, attr, value, firstOnly, found);
            return found;
        }

        static bool Find(XmlNode node, bool deep, string element, string attr, string value, bool firstOnly, List<XmlNode> found)
        {
            for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                if (Matches(child, element, attr, value))
                {
                    found.Add(child);
                    if (firstOnly)
                        return true;
                }
                if (deep && Find(child, true, element, attr, value, firstOnly, found))
                    return true;
            }
            return false;
        }

        static bool Matches(XmlNode e, string element, string attr, string value)
        {
            if (element != null && e.Name != element)
                return false;
            if (attr == null)
                return true;
            XmlAttribute a = e.Attributes[attr];
            return a != null && (value == null || a.Value == value);
        }

        /// <summary>
        /// The program's own attribute name (in XmlDocumentWrapper.TorbeTraURI) of node; defValue when absent.
        /// </summary>
        public static string GetTorbeTraAttributeString(XmlNode node, string name, string defValue)
        {
            XmlElement element = node as XmlElement;
            if (element == null || !element.HasAttribute(name, XmlDocumentWrapper.TorbeTraURI))
                return defValue;
            return element.GetAttribute(name, XmlDocumentWrapper.TorbeTraURI);
        }

        public static void SetTorbeTraAttributeString(XmlNode node, string name, string value)
        {
            XmlElement element = (XmlElement)node;
            XmlAttribute attribute = element.OwnerDocument.CreateAttribute("TorbeTra", name, XmlDocumentWrapper.TorbeTraURI);
            attribute.Value = value;
            element.SetAttributeNode(attribute);
        }

        /// <summary>
        /// How node differs from the document it was compared with: its TorbeTra "diff" attribute.
        /// </summary>
        public static XmlDiffStatus GetDiffStatus(XmlNode node)
        {
            XmlDiffStatus status;
            return Enum.TryParse(GetTorbeTraAttributeString(node, "diff", string.Empty), true, out status) ? status : XmlDiffStatus.None;
        }
    }
}
