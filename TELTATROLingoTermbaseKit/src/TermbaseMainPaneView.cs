using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// The termbase pane: looks a text up in the active termbases of the editor it docks in, in
    /// the termbases' language pair, and lists the entries found with their terms.
    /// </summary>
    public class TermbaseMainPaneView : UserControl, IPaneView
    {
        readonly TextBox mSearch = new TextBox { Dock = DockStyle.Top };
        readonly ListBox mResults = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public TermbaseMainPaneView()
        {
            Controls.Add(mResults);
            Controls.Add(mSearch);
            mSearch.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    Lookup(mSearch.Text);
                }
            };
        }

        /// <summary>
        /// Lists the entries the active termbases hold for text.
        /// </summary>
        public void Lookup(string text)
        {
            mResults.Items.Clear();
            Editor editor = CommandRouter.FindEditor(this);
            ITermbaseAdminController termbases = editor == null ? null : editor.TermbaseAdminController;
            if (termbases == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (ITermbase termbase in termbases.Termbases.Where(t => t.IsActive))
            {
                foreach (KeyValuePair<string, ITermbaseEntry> hit in termbase.Lookup(termbases.LeftLanguage, termbases.RightLanguage, text))
                {
                    mResults.Items.Add(hit.Key + ": " + string.Join("; ", hit.Value.Terms.Select(t => t.Text)));
                }
            }
        }
    }
}
