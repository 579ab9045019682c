/*
 * Page number box for a toolbar that mirrors the page in a command context, clamps values past
 * Maximum and follows the command's enabled state.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;

namespace TELTATRO.LingoControlsKit
{
    public class PaginationToolStripHost : LabeledNumericUpDownToolStripHost
    {
        public PaginationToolStripHost(string text) : base(text) { }

        protected override void Dispose(bool disposing) { base.Dispose(disposing); }

        public override void Update(CommandContext cc)
        {
            if (cc.Value != null)
            {
                // With Maximum 10 and a value of 12, the box and the context both become 10 and
                // the last page command is sent.
                if (cc.Value.GetDecimalValue(-1) > Maximum)
                {
                    Value = Maximum;
                    cc.Value = Maximum;
                    CommandRouter.TryInvoke(cc.FirstResponder, this, new NavigateLastPageCommand());
                }
                else Value = cc.Value;
            }
            // Enabled is left alone while the box has focus, so a command update cannot disable it
            // during an edit.
            if (!Control.ContainsFocus) Enabled = cc.Enabled;
        }
    }
}
