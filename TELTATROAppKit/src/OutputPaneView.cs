/*
 * Shows the lines an editor's ExecContext logs in an OutputTabControl, and turns a double-click on
 * a line that contains an existing file path into a ViewOpenSelectionCommand for that file. The
 * view subscribes to LineLogged when it is built and unsubscribes when it is disposed. Lines may
 * arrive on any thread, so they are moved to the UI thread before they are added.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The Output pane: the lines the editor's jobs log (its ExecContext) while it is open, errors on a page of
    /// their own. Double-clicking a line that names an existing file opens it
    /// (ViewOpenSelectionCommand).
    /// </summary>
    public class OutputPaneView : UserControl, IPaneView
    {
        readonly Editor mEditor;
        readonly OutputTabControl mOutput = new OutputTabControl();

        public OutputPaneView(Editor editor)
        {
            mEditor = editor;
            mOutput.Dock = DockStyle.Fill;
            Controls.Add(mOutput);
            // Only the list boxes placed directly on the tab pages that exist now get the
            // double-click handler.
            foreach (TabPage page in mOutput.TabPages)
            {
                foreach (ListBox list in page.Controls.OfType<ListBox>())
                {
                    list.DoubleClick += OnLineDoubleClick;
                }
            }
            // Dispose removes this handler; without that the context would keep the view alive and
            // keep calling into it.
            editor.ExecContext.LineLogged += OnLineLogged;
        }

        void OnLineLogged(string channel, string line)
        {
            // Checked first because marshalling a call onto a disposed control throws.
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke queues the same method on the UI thread without waiting, and there
                // InvokeRequired is false.
                BeginInvoke(new Action<string, string>(OnLineLogged), channel, line);
                return;
            }
            mOutput.AddLine(channel, line);
        }

        void OnLineDoubleClick(object sender, EventArgs e)
        {
            string line = ((ListBox)sender).SelectedItem as string;
            if (line == null)
            {
                return;
            }
            // Example: for error in "C:\x\a.txt": bad the parts are error in , C:\x\a.txt and :
            // bad, and the first part that is a valid, existing file is opened. Relative parts are
            // checked against the current directory.
            foreach (string part in line.Split(new[] { '\t', '"', '\'' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string path = part.Trim();
                if (path.IndexOfAny(Path.GetInvalidPathChars()) < 0 && File.Exists(path))
                {
                    CommandRouter.TryInvoke(mEditor, this, new ViewOpenSelectionCommand(), new Url(path));
                    return;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mEditor.ExecContext.LineLogged -= OnLineLogged;
            }
            base.Dispose(disposing);
        }
    }
}
