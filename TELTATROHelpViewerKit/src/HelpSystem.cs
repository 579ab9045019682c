using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.HelpViewerKit
{
    /// <summary>
    /// A manual and the window that shows it. The manual (.mchelp) is XML:
    ///   &lt;Manual title="..."&gt; &lt;Feedback url="..."/&gt;
    ///     &lt;Topic id="..." title="..."&gt;text &lt;Topic ...&gt;...&lt;/Topic&gt;&lt;/Topic&gt; &lt;/Manual&gt;
    /// Show opens the window on the contents (a tree of the topics) or on the search (the topics
    /// whose title or text hold all the words typed).
    /// </summary>
    public class HelpSystem
    {
        readonly List<HelpTopic> mTopics = new List<HelpTopic>();
        XmlDocument mManual;
        Form mWindow;

        public string Title { get; private set; }

        /// <summary>
        /// The topics at the top of the contents.
        /// </summary>
        public IList<HelpTopic> Topics
        {
            get { return mTopics; }
        }

        /// <summary>
        /// Reads the manual at url.
        /// </summary>
        public void Load(IUrl url)
        {
            mManual = new XmlDocument();
            mManual.Load(url.ToFileSystemPath());
            Title = mManual.DocumentElement.GetAttribute("title");
            mTopics.Clear();
            mTopics.AddRange(mManual.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Topic").Select(e => new HelpTopic(e)));
        }

        /// <summary>
        /// Where readers' feedback on topics goes (the manual's Feedback url); null when the
        /// manual takes none.
        /// </summary>
        public string GetFeedbackSettings()
        {
            XmlElement feedback = mManual == null ? null : mManual.DocumentElement["Feedback"];
            return feedback == null || feedback.GetAttribute("url").Length == 0 ? null : feedback.GetAttribute("url");
        }

        /// <summary>
        /// Every topic, depth first.
        /// </summary>
        public IEnumerable<HelpTopic> AllTopics
        {
            get { return mTopics.SelectMany(t => t.WithSubtopics()); }
        }

        /// <summary>
        /// The topics whose title or text hold every word of query, ignoring case.
        /// </summary>
        public IList<HelpTopic> Search(string query)
        {
            string[] words = (query ?? string.Empty).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            return AllTopics.Where(t => words.Length > 0 && words.All(w =>
                t.Title.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0 || t.Text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        /// <summary>
        /// Shows the manual's window beside owner, on the search page when search, else on the contents.
        /// </summary>
        public void Show(IWin32Window owner, bool search)
        {
            if (mWindow == null || mWindow.IsDisposed)
            {
                mWindow = new HelpViewerForm(this);
            }
            ((HelpViewerForm)mWindow).ShowPage(search);
            if (!mWindow.Visible)
            {
                mWindow.Show(AppKit.Dialog.ResolveOwner(owner));
            }
            mWindow.Activate();
        }
    }
}
