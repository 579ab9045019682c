using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A control shown in a pane that handles commands; those it leaves go on to the responder
    /// that holds it (its pane or editor).
    /// </summary>
    public class PaneView : UserControl, IPaneView, IResponder
    {
        UserAssistent mUA;

        public Pane Pane { get; set; }

        /// <summary>
        /// Messages to the user, over this view.
        /// </summary>
        public UserAssistent UA
        {
            get { return mUA ?? (mUA = new UserAssistent(this)); }
        }

        public virtual bool OnCommand(CommandContext cc)
        {
            return false;
        }

        public IResponder GetFirstResponder()
        {
            return this;
        }

        public IResponder GetNextResponder()
        {
            return CommandRouter.FindResponder(Parent);
        }

        bool IPaneView.Focus()
        {
            return Focus();
        }
    }
}
