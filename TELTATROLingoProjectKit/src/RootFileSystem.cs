using System;
using System.IO;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Watches a project's folder for changes made outside the program. Events come on a
    /// worker thread: FileSystemChangedOutside for every change, FileSetEvent when files are
    /// created, deleted or renamed. Counters above zero hold them back.
    /// </summary>
    public class RootFileSystem : IDisposable
    {
        FileSystemWatcher mWatcher;

        public event Action<FileSystemEventArgs> FileSystemChangedOutside;

        public event Action<FileSystemEventArgs> FileSetEvent;

        /// <summary>While above zero, FileSetEvent is not raised.</summary>
        public int DisableFileSetEvents { get; set; }

        /// <summary>While above zero, no event is raised.</summary>
        public int DisableWatching { get; set; }

        public void StartWatchingRoot(IUrl root, bool includeSubfolders)
        {
            Dispose();
            mWatcher = new FileSystemWatcher(root.ToFileSystemPath());
            mWatcher.IncludeSubdirectories = includeSubfolders;
            mWatcher.Changed += OnChanged;
            mWatcher.Created += OnChanged;
            mWatcher.Deleted += OnChanged;
            mWatcher.Renamed += OnChanged;
            mWatcher.EnableRaisingEvents = true;
        }

        public void StopWatchingRoot(IUrl root)
        {
            if (mWatcher != null && new Url(mWatcher.Path).Equals(root))
                Dispose();
        }

        public void Dispose()
        {
            if (mWatcher == null)
                return;
            mWatcher.Dispose();
            mWatcher = null;
        }

        void OnChanged(object sender, FileSystemEventArgs e)
        {
            if (DisableWatching > 0)
                return;
            Action<FileSystemEventArgs> changed = FileSystemChangedOutside;
            if (changed != null)
                changed(e);
            Action<FileSystemEventArgs> fileSet = FileSetEvent;
            if (fileSet != null && e.ChangeType != WatcherChangeTypes.Changed && DisableFileSetEvents == 0)
                fileSet(e);
        }
    }
}
