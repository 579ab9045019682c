using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A docked host of one view (IPaneView). Name says which view it holds; commands routed to
    /// the pane start at its view.
    /// </summary>
    public class Pane : Panel, IResponder
    {
        IPaneView mView;

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public Image Image { get; set; }

        public PaneStyle PaneStyle { get; set; }

        /// <summary>
        /// The hosted view, filling the pane; setting another takes the old one out.
        /// </summary>
        public IPaneView View
        {
            get { return mView; }
            set
            {
                Control old = mView as Control;
                if (old != null)
                    Controls.Remove(old);
                mView = value;
                Control view = value as Control;
                if (view != null)
                {
                    view.Dock = DockStyle.Fill;
                    Controls.Add(view);
                }
            }
        }

        /// <summary>
        /// Shows the pane above its siblings (selecting its tab page when it sits on one) and
        /// focuses its view.
        /// </summary>
        public void BringPaneToFrontAndFocus()
        {
            TabPage page = Parent as TabPage;
            TabControl tabs = page == null ? null : page.Parent as TabControl;
            if (tabs != null)
                tabs.SelectedTab = page;
            BringToFront();
            if (mView != null)
                mView.Focus();
        }

        /// <summary>
        /// Takes the pane out of its dock and disposes of it with its view.
        /// </summary>
        public bool PerformClose()
        {
            if (Parent != null)
                Parent.Controls.Remove(this);
            Dispose();
            return true;
        }

        public bool OnCommand(CommandContext cc)
        {
            return false;
        }

        public IResponder GetFirstResponder()
        {
            return mView as IResponder ?? this;
        }

        public IResponder GetNextResponder()
        {
            return CommandRouter.FindResponder(Parent);
        }
    }
}
