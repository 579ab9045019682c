/*
 * Lays out a two-pane help window: a tab control with a contents tree and a search list on the
 * left, and a read-only text box on the right. Selecting a tree node or a search result sends its
 * HelpTopic to ShowTopic, which fills the right pane. The tree is built once in the constructor
 * from the HelpSystem's topics. The search results are rebuilt on every change to the query.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.HelpViewerKit
{
    /// <summary>
    /// The window of a manual: contents and search on the left, the topic on the right.
    /// </summary>
    class HelpViewerForm : Form
    {
        readonly HelpSystem mHelp;
        readonly TabControl mPages = new TabControl();
        readonly TreeView mContents = new TreeView();
        readonly TextBox mQuery = new TextBox();
        readonly ListBox mResults = new ListBox();
        readonly TextBox mTopic = new TextBox();

        public HelpViewerForm(HelpSystem help)
        {
            mHelp = help;
            Text = help.Title;
            Size = new Size(760, 520);
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 240 };
            mPages.Dock = DockStyle.Fill;
            TabPage contents = new TabPage("Contents");
            mContents.Dock = DockStyle.Fill;
            // Each tree node carries its topic in Tag, set by NewNode.
            mContents.AfterSelect += (s, e) => ShowTopic(e.Node.Tag as HelpTopic);
            contents.Controls.Add(mContents);
            TabPage search = new TabPage("Search");
            mResults.Dock = DockStyle.Fill;
            mResults.DisplayMember = "Title";
            mResults.SelectedIndexChanged += (s, e) => ShowTopic(mResults.SelectedItem as HelpTopic);
            mQuery.Dock = DockStyle.Top;
            mQuery.TextChanged += delegate
            {
                // The list is cleared and refilled from HelpSystem.Search on every keystroke;
                // DisplayMember makes each entry show its topic's Title.
                mResults.Items.Clear();
                foreach (HelpTopic topic in mHelp.Search(mQuery.Text))
                {
                    mResults.Items.Add(topic);
                }
            };
            // Results are added before the query box because WinForms docks the last-added control
            // first, so the Top query box is placed first and the list fills the space below it.
            search.Controls.Add(mResults);
            search.Controls.Add(mQuery);
            mPages.TabPages.Add(contents);
            mPages.TabPages.Add(search);
            split.Panel1.Controls.Add(mPages);
            mTopic.Multiline = true;
            mTopic.ReadOnly = true;
            mTopic.ScrollBars = ScrollBars.Vertical;
            mTopic.Dock = DockStyle.Fill;
            split.Panel2.Controls.Add(mTopic);
            Controls.Add(split);
            foreach (HelpTopic topic in help.Topics)
            {
                mContents.Nodes.Add(NewNode(topic));
            }
        }

        static TreeNode NewNode(HelpTopic topic)
        {
            TreeNode node = new TreeNode(topic.Title) { Tag = topic };
            foreach (HelpTopic sub in topic.Subtopics)
            {
                node.Nodes.Add(NewNode(sub));
            }
            return node;
        }

        void ShowTopic(HelpTopic topic)
        {
            // A null topic, as when a selection is cleared, empties the pane; otherwise the pane
            // shows the title, a blank line, then the body.
            mTopic.Text = topic == null ? string.Empty : topic.Title + Environment.NewLine + Environment.NewLine + topic.Text;
        }

        public void ShowPage(bool search)
        {
            // Tab 1 is Search and tab 0 is Contents, in the order they were added; the query box
            // gets focus so typing starts a search.
            mPages.SelectedIndex = search ? 1 : 0;
            if (search)
            {
                mQuery.Focus();
            }
        }
    }
}
