/*
 * Lists the files of one folder, newest first, and keeps Files in the same order as the rows. A
 * FileSystemWatcher reloads the list when a file is created or deleted. Double-clicking a single
 * row routes a FileOpenThisFileCommand for that file through the editor.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A pane listing the files of a folder, the newest first (read again when the folder
    /// changes); double-clicking one opens it.
    /// </summary>
    public class FileListPaneView : UserControl, IPaneView
    {
        readonly Editor mEditor;
        readonly IUrl mFolder;
        readonly ListView mList = new ListView();
        readonly FileSystemWatcher mWatcher;

        public FileListPaneView(Editor editor, IUrl folder)
        {
            mEditor = editor;
            mFolder = folder;
            mList.Dock = DockStyle.Fill;
            mList.View = View.Details;
            mList.FullRowSelect = true;
            mList.Columns.Add("Name", 220);
            mList.Columns.Add("Date", 140);
            mList.DoubleClick += OnDoubleClick;
            Controls.Add(mList);
            // The folder is created first because FileSystemWatcher's constructor throws for a
            // directory that doesn't exist.
            Directory.CreateDirectory(folder.ToFileSystemPath());
            mWatcher = new FileSystemWatcher(folder.ToFileSystemPath());
            // The watcher's events are raised on this control's thread, so LoadFiles can rebuild
            // the list directly.
            mWatcher.SynchronizingObject = this;
            // Only creations and deletions cause a reload, while renames and writes to existing
            // files leave the list as it is.
            mWatcher.Created += delegate { LoadFiles(); };
            mWatcher.Deleted += delegate { LoadFiles(); };
            mWatcher.EnableRaisingEvents = true;
            LoadFiles();
        }

        /// <summary>
        /// The files listed, in order.
        /// </summary>
        public UrlList Files { get; private set; }

        void LoadFiles()
        {
            // Files and the rows are rebuilt together from scratch, so an index into Files matches
            // the row at that index.
            Files = new UrlList();
            mList.Items.Clear();
            DirectoryInfo folder = new DirectoryInfo(mFolder.ToFileSystemPath());
            FileInfo[] files = folder.GetFiles();
            // Sorts by last write time with b compared to a, which puts newer files first. For
            // example, a file written at 10:00 comes before one written at 9:00.
            Array.Sort(files, (a, b) => b.LastWriteTime.CompareTo(a.LastWriteTime));
            foreach (FileInfo file in files)
            {
                Files.Add(new Url(file.FullName));
                ListViewItem item = mList.Items.Add(file.Name);
                // The "g" format is the current culture's short date with its short time.
                item.SubItems.Add(file.LastWriteTime.ToString("g"));
                item.Tag = new Url(file.FullName);
            }
        }

        void OnDoubleClick(object sender, EventArgs e)
        {
            if (mList.SelectedItems.Count == 1)
            {
                // The row's Tag holds the file's address, which becomes the command's target.
                CommandRouter.TryInvoke(mEditor, this, new FileOpenThisFileCommand((IUrl)mList.SelectedItems[0].Tag));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing the watcher ends its events together with the control.
                mWatcher.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
