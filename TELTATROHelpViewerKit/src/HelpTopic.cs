/*
 * Builds a tree of help topics from nested Topic elements, each with a title and body text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TELTATRO.HelpViewerKit
{
    /// <summary>
    /// A topic of a manual.
    /// </summary>
    public class HelpTopic
    {
        internal HelpTopic(XmlElement element)
        {
            Title = element.GetAttribute("title");
            // Only text nodes directly under the element form the body; text inside child elements
            // is skipped, and the joined result is trimmed.
            Text = string.Concat(element.ChildNodes.OfType<XmlText>().Select(t => t.Value)).Trim();
            // Each child Topic element becomes a subtopic through this same constructor, so the
            // whole nested tree is built at once.
            Subtopics = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Topic").Select(e => new HelpTopic(e)).ToList();
        }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public IList<HelpTopic> Subtopics { get; private set; }

        internal IEnumerable<HelpTopic> WithSubtopics()
        {
            // Yields this topic, then each subtopic's own list in turn: a depth-first pre-order
            // walk.
            return new[] { this }.Concat(Subtopics.SelectMany(t => t.WithSubtopics()));
        }
    }
}
