using System;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Handles a group of commands for the responder (an editor) it was made with. A subclass
    /// handles commands in a public bool OnCommand(CommandContext) of its own; commands it leaves
    /// go on to that responder.
    /// </summary>
    public class ResponderController : IResponder
    {
        Func<CommandContext, bool> mOnCommand;
        UserAssistent mUA;

        public ResponderController(IResponder responder)
        {
            Responder = responder;
            ExecContext = new ExecContext(this);
        }

        /// <summary>
        /// The responder this controller works for; may be null.
        /// </summary>
        public IResponder Responder { get; private set; }

        /// <summary>
        /// The editor that holds the responder.
        /// </summary>
        public Editor Editor
        {
            get { return CommandRouter.FindEditor(Responder); }
        }

        /// <summary>
        /// Where the jobs this controller starts log and report status.
        /// </summary>
        public ExecContext ExecContext { get; private set; }

        /// <summary>
        /// Where the editor's panes dock: its root editor, when that is a pane dock.
        /// </summary>
        public IPaneDock PaneDock
        {
            get
            {
                Editor editor = Editor;
                return editor == null ? null : editor.RootEditor as IPaneDock;
            }
        }

        /// <summary>
        /// Messages to the user, over the responder's window.
        /// </summary>
        public UserAssistent UA
        {
            get { return mUA ?? (mUA = new UserAssistent(Responder as IWin32Window)); }
        }

        bool IResponder.OnCommand(CommandContext cc)
        {
            if (mOnCommand == null)
            {
                MethodInfo method = GetType().GetMethod("OnCommand", BindingFlags.Public | BindingFlags.Instance,
                    null, new[] { typeof(CommandContext) }, null);
                if (method != null && method.ReturnType == typeof(bool))
                    mOnCommand = (Func<CommandContext, bool>)Delegate.CreateDelegate(typeof(Func<CommandContext, bool>), this, method);
                else
                    mOnCommand = c => false;
            }
            return mOnCommand(cc);
        }

        public IResponder GetFirstResponder()
        {
            return this;
        }

        public IResponder GetNextResponder()
        {
            return Responder;
        }
    }
}
