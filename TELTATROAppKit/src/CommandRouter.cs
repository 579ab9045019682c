using System.Collections.Generic;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Delivers commands along responder chains.
    /// </summary>
    public static class CommandRouter
    {
        /// <summary>
        /// Runs cmd at target when a responder there reports it enabled; true when it ran
        /// without being aborted.
        /// </summary>
        public static bool TryInvoke(object target, object sender, Command cmd)
        {
            return TryInvoke(target, sender, cmd, null);
        }

        public static bool TryInvoke(object target, object sender, Command cmd, object value)
        {
            CommandContext cc = Invoke(target, sender, cmd, value);
            return cc != null && !cc.Aborted;
        }

        /// <summary>
        /// Runs cmd at target with value as TryInvoke does; ok is true when it ran and was neither
        /// aborted nor failed. True when a responder ran it.
        /// </summary>
        public static bool TryInvoke(object target, object sender, Command cmd, object value, out bool ok)
        {
            CommandContext cc = Invoke(target, sender, cmd, value);
            ok = cc != null && !cc.Aborted && !cc.Failed;
            return cc != null;
        }

        /// <summary>
        /// Runs cmd at target when a responder there reports it enabled (under the wait cursor
        /// when cmd.AutoWaitCursor); the context it ran in, or null when it was not enabled or no
        /// responder ran it.
        /// </summary>
        static CommandContext Invoke(object target, object sender, Command cmd, object value)
        {
            CommandContext update = new CommandContext(cmd, sender, value, true);
            if (!Route(target, update) || !update.Enabled)
            {
                return null;
            }
            CommandContext cc = new CommandContext(cmd, sender, value, false);
            Cursor cursor = Cursor.Current;
            if (cmd.AutoWaitCursor)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
            try
            {
                return Route(target, cc) ? cc : null;
            }
            finally
            {
                Cursor.Current = cursor;
            }
        }

        /// <summary>
        /// Offers cc to the responder for target: its first responder, then the next responders,
        /// each once; true when one handled it.
        /// </summary>
        public static bool Route(object target, CommandContext cc)
        {
            IResponder start = FindResponder(target);
            if (start == null)
                return false;
            HashSet<IResponder> seen = new HashSet<IResponder>();
            cc.FirstResponder = start.GetFirstResponder() ?? start;
            foreach (IResponder first in new[] { start.GetFirstResponder(), start })
            {
                for (IResponder r = first; r != null && seen.Add(r); r = r.GetNextResponder())
                {
                    if (r.OnCommand(cc))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The target itself if it is a responder, else its nearest parent control that is one; a
        /// dialog goes on to the caller it was run for.
        /// </summary>
        public static IResponder FindResponder(object target)
        {
            for (object o = target; o != null;)
            {
                IResponder r = o as IResponder;
                if (r != null)
                    return r;
                Control c = o as Control;
                Dialog dialog = o as Dialog;
                o = c == null ? null : c.Parent ?? (dialog == null ? null : dialog.Caller);
            }
            return null;
        }

        /// <summary>
        /// Brings the tool strip of the editor that holds caller up to date.
        /// </summary>
        public static void UpdateUI(object caller)
        {
            Editor editor = FindEditor(caller);
            if (editor != null)
                editor.UpdateUI();
        }

        /// <summary>
        /// The editor that holds caller: caller itself, its parent controls or its next responders.
        /// </summary>
        public static Editor FindEditor(object caller)
        {
            HashSet<object> seen = new HashSet<object>();
            for (object o = caller; o != null && seen.Add(o);)
            {
                Editor editor = o as Editor;
                if (editor != null)
                    return editor;
                Control c = o as Control;
                IResponder r = o as IResponder;
                if (c != null && c.Parent != null)
                    o = c.Parent;
                else
                    o = r == null ? null : r.GetNextResponder();
            }
            return null;
        }
    }
}
