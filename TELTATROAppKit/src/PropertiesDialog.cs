using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A dialog made of named pages, one tab each. A page's Caller is this dialog's Caller;
    /// a page is initialised when first shown and gets OnDialogVisible each time it is selected.
    /// </summary>
    public class PropertiesDialog : Dialog
    {
        readonly TabControl mTabs = new TabControl();

        public PropertiesDialog()
        {
            Text = "Properties";
            mTabs.Dock = DockStyle.Fill;
            mTabs.SelectedIndexChanged += delegate
            {
                Dialog page = SelectedPage;
                if (page != null)
                    page.ShowAsPage();
            };
            Controls.Add(mTabs);
        }

        public void AddPage(Dialog page, string name)
        {
            TabPage tab = new TabPage(name);
            tab.Name = name;
            page.Caller = Caller;
            mTabs.TabPages.Add(tab);
            page.Embed(tab);
        }

        /// <summary>
        /// The page on the selected tab, or null.
        /// </summary>
        public Dialog SelectedPage
        {
            get
            {
                TabPage tab = mTabs.SelectedTab;
                return tab == null ? null : tab.Controls.OfType<Dialog>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Selects and shows the page called name (the first page when there is none of that name).
        /// </summary>
        public void ShowPage(string name)
        {
            if (mTabs.TabCount == 0)
                return;
            int index = name == null ? -1 : mTabs.TabPages.IndexOfKey(name);
            if (index < 0)
                index = 0;
            if (mTabs.SelectedIndex != index)
                mTabs.SelectedIndex = index;
            else if (SelectedPage != null)
                SelectedPage.ShowAsPage();
        }

        internal void ClearPages()
        {
            foreach (TabPage tab in mTabs.TabPages.Cast<TabPage>().ToList())
                tab.Dispose();
        }
    }
}
