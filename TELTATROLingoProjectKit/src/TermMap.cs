using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// The index keywords (LingoProject.IndexMapUrl) or concepts (ConceptMapUrl) of a project's
    /// topics with their translations, kept as
    ///   &lt;TermMap&gt;&lt;Term source="keyword" translation="Stichwort"/&gt;...&lt;/TermMap&gt;
    /// (translation empty until translated). In a topic they are the term attributes of
    /// keyword and concept elements (of any prefix), several terms separated by ';'.
    /// </summary>
    internal static class TermMap
    {
        internal const string Keyword = "keyword";
        internal const string Concept = "concept";

        /// <summary>Source term to translation; empty when the map does not exist.</summary>
        internal static Dictionary<string, string> Load(IUrl map)
        {
            Dictionary<string, string> terms = new Dictionary<string, string>();
            if (!map.DoesFileExist())
                return terms;
            XmlDocument document = new XmlDocument();
            document.Load(map.ToFileSystemPath());
            foreach (XmlElement term in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                terms[term.GetAttribute("source")] = term.GetAttribute("translation");
            return terms;
        }

        internal static void Save(IUrl map, Dictionary<string, string> terms)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("TermMap"));
            foreach (KeyValuePair<string, string> term in terms.OrderBy(t => t.Key, StringComparer.OrdinalIgnoreCase))
            {
                XmlElement element = (XmlElement)root.AppendChild(document.CreateElement("Term"));
                element.SetAttribute("source", term.Key);
                element.SetAttribute("translation", term.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(map.ToFileSystemPath()));
            document.Save(map.ToFileSystemPath());
        }

        /// <summary>The term attributes of the topic's elements called kind (Keyword or Concept).</summary>
        internal static IEnumerable<XmlAttribute> Attributes(XmlDocument topic, string kind)
        {
            return topic.SelectNodes("//*[local-name()='" + kind + "']/@term").OfType<XmlAttribute>().ToList();
        }

        internal static IEnumerable<string> Split(string terms)
        {
            return terms.Split(';').Select(t => t.Trim()).Where(t => t.Length > 0);
        }
    }
}
