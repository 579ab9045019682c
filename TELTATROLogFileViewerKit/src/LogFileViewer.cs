using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LogFileViewerKit
{
    /// <summary>
    /// Shows a log file (*.log) as a list of entries; double-clicking an entry opens the file it
    /// names through the program's main editor (MdiEditor.OpenLogEntry).
    /// </summary>
    public class LogFileViewer : Editor
    {
        public const string ExtensionList = "log";

        readonly ListView mList = new ListView();

        public LogFileViewer()
        {
            ReadOnly = true;
            mList.Dock = DockStyle.Fill;
            mList.View = View.Details;
            mList.FullRowSelect = true;
            mList.Columns.Add("Subsystem", 120);
            mList.Columns.Add("File", 240);
            mList.Columns.Add("Message", 400);
            mList.DoubleClick += OnEntryDoubleClick;
            Controls.Add(mList);
        }

        /// <summary>
        /// A viewer for url when it is a log file, else null.
        /// </summary>
        public static Editor CreateEditor(IUrl url)
        {
            return url.HasExtensionIn(ExtensionList) ? new LogFileViewer() : null;
        }

        public override string TypeLabel
        {
            get { return "Log"; }
        }

        protected override void OpenDocument(IUrl url)
        {
            mList.Items.Clear();
            foreach (LogEntry entry in File.ReadAllLines(url.ToFileSystemPath()).Where(l => l.Length > 0).Select(LogEntry.Parse))
            {
                ListViewItem item = mList.Items.Add(entry.Subsystem ?? string.Empty);
                item.SubItems.Add(entry.File ?? string.Empty);
                item.SubItems.Add(entry.Message);
                item.Tag = entry;
            }
        }

        void OnEntryDoubleClick(object sender, EventArgs e)
        {
            MdiEditor root = RootEditor as MdiEditor;
            if (mList.SelectedItems.Count == 1 && root != null)
            {
                root.OpenLogEntry((LogEntry)mList.SelectedItems[0].Tag);
            }
        }
    }
}
