using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The panes of an MdiEditor: a pane docked left, right or at the bottom goes on a tab of the
    /// area at that side (shown while it holds a pane, with a splitter), a pane docked to fill
    /// goes on a tab among the documents.
    /// </summary>
    sealed class MdiPaneDock : IPaneDock
    {
        readonly TabControl mDocuments;
        readonly Dictionary<DockStyle, TabControl> mAreas = new Dictionary<DockStyle, TabControl>();

        public MdiPaneDock(Control owner, TabControl documents)
        {
            mDocuments = documents;
            foreach (DockStyle side in new[] { DockStyle.Left, DockStyle.Right, DockStyle.Bottom })
            {
                Splitter splitter = new Splitter { Dock = side, Visible = false };
                TabControl area = new TabControl { Dock = side, Visible = false, Width = 300, Height = 200 };
                area.ControlRemoved += delegate
                {
                    area.Visible = area.TabCount > 0;
                };
                area.VisibleChanged += delegate { splitter.Visible = area.Visible; };
                owner.Controls.Add(splitter);
                owner.Controls.Add(area);
                mAreas[side] = area;
            }
        }

        /// <summary>
        /// Every installed pane.
        /// </summary>
        public IEnumerable<Pane> Panes
        {
            get
            {
                return mAreas.Values.Concat(new[] { mDocuments })
                    .SelectMany(tabs => tabs.TabPages.Cast<TabPage>())
                    .SelectMany(page => page.Controls.OfType<Pane>()).ToList();
            }
        }

        public Pane FindPane(string name)
        {
            return Panes.FirstOrDefault(p => p.Name == name);
        }

        public Pane InstallPane(Pane pane)
        {
            TabControl tabs;
            if (!mAreas.TryGetValue(pane.Dock, out tabs))
            {
                tabs = mDocuments;
            }
            else if (pane.Dock == DockStyle.Bottom)
            {
                tabs.Height = pane.Height;
            }
            else
            {
                tabs.Width = pane.Width;
            }
            TabPage page = new TabPage(pane.Title ?? pane.Name);
            pane.Dock = DockStyle.Fill;
            page.Controls.Add(pane);
            pane.Disposed += delegate
            {
                if (!page.IsDisposed && page.Parent != null)
                {
                    page.Parent.Controls.Remove(page);
                    page.Dispose();
                }
            };
            tabs.TabPages.Add(page);
            tabs.Visible = true;
            tabs.SelectedTab = page;
            return pane;
        }

        /// <summary>
        /// Shows the pane's title on its tab.
        /// </summary>
        public void ShowTitle(Pane pane)
        {
            TabPage page = pane.Parent as TabPage;
            if (page != null && !string.IsNullOrEmpty(pane.Title))
            {
                page.Text = pane.Title;
            }
        }
    }
}
