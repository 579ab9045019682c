/*
 * Keeps the in-memory list of termbases for the editor, fills it from a saved list file and from
 * two data folders, and writes the active ones back to that file when disposed. The constructor
 * calls LoadTermbases: it first reads the list file, which replaces the list and marks those
 * entries active, then scans both folders for termbase files and adds any not already loaded.
 * Active termbases feed SearchInTermbases, and the WritableTermbase setter clears the writable
 * flag on every termbase before setting it on one. Adding, removing and renaming change both the
 * list and the files on disk. Two menu commands open dialogs bound to this manager.
 */
namespace TELTATRO.LingoTermbaseKit
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Linq;
    using System.Windows.Forms;
    using TELTATRO.AppKit;
    using TELTATRO.CoreKit;
    using TELTATRO.LingoMdiEditorApi;
    using TELTATRO.LinqKit;
    using TELTATRO.SqlKit;
    using TELTATRO.XmlKit;

    public class TermbaseManager : ResponderController, ITermbaseAdminController, IDisposable
    {
        #region Properties

        public string LeftLanguage { get; set; }

        public string RightLanguage { get; set; }

        public IEnumerable<ITermbase> Termbases
        {
            get
            {
                return mTermbases;
            }
        }

        public ITermbase WritableTermbase
        {
            get
            {
                // Returns the first termbase flagged writable, or null if none is.
                return Termbases.Where(t => t.IsWritable).FirstOrDefault();
            }

            set
            {
                // Make sure to take only one writable termbase
                mTermbases.ForEach(tb => { tb.IsWritable = false; });
                // Because every flag is cleared first, assigning null leaves no termbase writable.
                if (value != null)
                {
                    // A specific termbase is specified
                    value.IsWritable = true;
                }
            }
        }

        public IEnumerable<ITermbase> ReferenceTermbases
        {
            get
            {
                return Termbases.Where(t => t.IsActive);
            }

            // A termbase stays active only if value contains it, so null or an empty sequence
            // deactivates all of them.
            set
            {
                // Update the termbases (default: take them all)
                mTermbases.ForEach(tb => { tb.IsActive = (value != null && value.Contains(tb)); });
            }
        }

        public int Count
        {
            get
            {
                return mTermbases.Count;
            }
        }

        protected bool Disposed { get; set; }

        #endregion

        #region Methods

        #region Setup/Dispose

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Disposed flag makes repeated calls do nothing, and with disposing false no cleanup
        /// runs.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.Disposed)
            {
                return;
            }

            this.Disposed = true;

            if (disposing)
            {
                this.Clear();
            }
        }

        protected virtual void Clear()
        {
            // Runs before the termbases are disposed, so the active list is read from live
            // objects. The list itself is not emptied.
            this.SaveConfiguration();
            mTermbases.ForEach(tb => { ((IDisposable)tb).Dispose(); });
        }

        #endregion

        /// <summary>
        /// With empty languages, SearchInTermbases returns nothing until both are set.
        /// </summary>
        public TermbaseManager(IResponder control)
          : this(control, string.Empty, string.Empty)
        {
        }

        public TermbaseManager(IResponder control, string leftLanguage, string rightLanguage)
          : base(control)
        {
            mTermbases = new List<ITermbase>();
            LeftLanguage = leftLanguage;
            RightLanguage = rightLanguage;

            // Loading happens during construction, so the list file and the folders are read as
            // soon as the manager exists.
            this.LoadTermbases();
        }

        // Main dictionary management for the SDK    

        public int LoadTermbases(IEnumerable<Url> dictList)
        {
            // Do not load anything if no dictionaries have been found
            if (dictList == null)
            {
                // A null list means the folders were not scanned, so only what is already loaded
                // counts.
                return mTermbases.Count;
            }

            // Cycle through all found dictionaries
            foreach (IUrl dictItem in dictList)
            {
                // Create may return null for a file it cannot open, and such files are skipped. No
                // duplicate check is made here.
                ITermbase tb = Termbase.Create(dictItem);
                if (tb != null)
                {
                    mTermbases.Add(tb);
                }
            }

            return mTermbases.Count;
        }

        private void UnloadTermbases()
        {
            mTermbases.Clear();
        }

        public int LoadTermbases()
        {
            // Loading the list file clears mTermbases first, so the configured entries come before
            // any found in the folders.
            if (smConfiguration.DoesFileExist())
            {
                this.LoadConfiguration();
            }

            UrlList urlList = new UrlList();
            IEnumerable<Url> dictList = null;
            // If the check fails, dictList stays null and only the configured termbases are kept.
            if (IsAvailable("lingo"))
            {
                urlList.Add(smLocalDatabaseFolder.ToUrl());
                urlList.Add(smSubscribedDatabaseFolder.ToUrl());

                UrlList fileUrls = new UrlList();
                foreach (IUrl item in urlList)
                {
                    FileSystem.Shared.CollectFiles(item, fileUrls, Url.ExtensionListToPatternList(Termbase.ExtensionList), FileTreeOperation.FolderOnly);
                }

                // Skip the termbases that are already loaded
                IEnumerable<Url> loadedList = Termbases.Cast<Termbase>().Select(tb => tb.SourceUrl.ToUrl());
                // Already-loaded files are filtered out by Url equality. For example, if the list
                // file names A and the folders hold A and B, only B is added.
                dictList = fileUrls.Except(loadedList);
            }

            return LoadTermbases(dictList);
        }

        private void LoadConfiguration()
        {
            // Read list of termbases from file
            UrlList dictList = XmlDocumentWrapper.LoadUrlList(smConfiguration);

            mTermbases.Clear();
            foreach (Url dictItem in dictList)
            {
                // Entries whose files are missing are dropped, so they also vanish from the next
                // saved list.
                if (dictItem.DoesFileExist())
                {
                    ITermbase tb = Termbase.Create(dictItem);
                    if (tb != null)
                    {
                        // Termbases from the list file start active, matching SaveConfiguration,
                        // which writes only active ones.
                        tb.IsActive = true;
                        mTermbases.Add(tb);
                    }
                }
            }
        }

        private void SaveConfiguration()
        {
            // Get list of displayed and used termbases
            var urlList = Termbases.Cast<Termbase>().Where(tb => tb.IsActive).Select(tb => tb.SourceUrl);
            // Cast<Termbase> throws InvalidCastException if any loaded ITermbase is not a
            // Termbase.
            UrlList dictList = new UrlList(urlList);

            // Save list of termbases to file
            XmlDocumentWrapper.SaveUrlList(dictList, smConfiguration);
        }

        /// <summary>
        /// Only "lingo" is recognised. Any other type string returns false.
        /// </summary>
        public static bool IsAvailable(string type)
        {
            if (type == "lingo")
            {
                return GlobalVariables.CheckSqlServerCompactAvailable();
            }

            return false;
        }

        /// <summary>
        /// Per-user folders under the application data path. LoadTermbases scans both, and new
        /// termbases are created in the local one.
        /// </summary>
        static readonly IUrl smLocalDatabaseFolder = Url.CompanyUserApplicationDataPath.AddFolder("Termbases");
        static readonly IUrl smSubscribedDatabaseFolder = Url.CompanyUserApplicationDataPath.AddFolder("SubscribedTermbases");

        internal static IUrl LocalDatabaseFolder { get { return smLocalDatabaseFolder; } }

        internal static IUrl SubscribedDatabaseFolder { get { return smSubscribedDatabaseFolder; } }
  
        public IEnumerable<KeyValuePair<string, ITermbaseEntry>> SearchInTermbases(string str)
        {
            // Both languages are required, because Lookup is keyed by the pair.
            if (string.IsNullOrEmpty(this.LeftLanguage) || string.IsNullOrEmpty(this.RightLanguage))
            {
                return new KeyValuePair<string, ITermbaseEntry>[0];
            }

            // The query is deferred. Lookup runs only when the result is enumerated, against
            // whichever termbases are active at that time.
            var res = from tb in ReferenceTermbases
                      from term in tb.Lookup(this.LeftLanguage, this.RightLanguage, str)
                      select term;

            return res;
        }

        public ITermbase AddTermbaseWithName(string name)
        {
            IUrl templateUrl = new Url("resources:Templates/Template.litdb");
            // The name is escaped into a file name and given the termbase extension.
            IUrl dstUrl = LocalDatabaseFolder.AddFileEscaped(name).ToExtension(Termbase.Extension);
            FileSystem.Shared.CopyFile(templateUrl, dstUrl);
            // Built directly rather than through Create, and marked active so it is saved to the
            // list file.
            Termbase tb = new Termbase(dstUrl);
            tb.IsActive = true;
            mTermbases.Add(tb);
            return tb;
        }

        public void RemoveTermbase(ITermbase termbase)
        {
            // Any other implementation, or null, throws ArgumentOutOfRangeException.
            Termbase tb = termbase as Termbase;
            if (tb == null)
            {
                throw new ArgumentOutOfRangeException("termbase");
            }

            // Make sure to close the file
            IUrl url = tb.SourceUrl;
            // An editor showing the file is closed before the termbase itself is closed.
            if (this.Editor != null && this.Editor.RootEditor != null)
            {
                this.Editor.RootEditor.CloseContainedEditor(url);
            }

            // The order is: close the termbase, drop it from the list, dispose it, then move its
            // file to the recycle bin.
            tb.ShareDataContexts = false;
            tb.Close();
            mTermbases.Remove(tb);
            tb.Dispose();

            // Move the termbase file to the trash
            FileSystem.Shared.Recycle(url);
        }

        /// <summary>
        /// Works by copying the file to the new name, loading the copy, and removing the original
        /// with RemoveTermbase, so the old file ends up recycled.
        /// </summary>
        public ITermbase RenameTermbase(ITermbase termbase, string newname)
        {
            Termbase tb = termbase as Termbase;
            IUrl oldUrl = tb.SourceUrl;

            // Create new file
            IUrl newUrl = oldUrl.ToFolder().AddFileEscaped(newname).ToExtension(oldUrl.Extension);
            FileSystem.Shared.CopyFile(oldUrl, newUrl);

            // Reload the new file
            int idx = mTermbases.IndexOf(tb);

            // The copy replaces the original at the same position and keeps its writable flag.
            tb = new Termbase(newUrl);
            tb.IsActive = true;
            tb.IsWritable = termbase.IsWritable;
            // For example, with the list [X, T, Y] and idx 1, inserting gives [X, T', T, Y], and
            // removing T by reference leaves [X, T', Y].
            mTermbases.Insert(idx, tb);

            //This will remove old one
            RemoveTermbase(termbase);

            return tb;
        }

        #region IResponder

        /// <summary>
        /// Returns false for any command other than the two handled here.
        /// </summary>
        public virtual bool OnCommand(CommandContext cc)
        {
            if (cc.Command is ToolsManageTermbasesCommand)
            {
                return this.OnToolsManageTermbasesCommand(cc);
            }

            if (cc.Command is ToolsQuickAddTermbaseTermsCommand)
            {
                return this.OnToolsQuickAddTermbaseTermsCommand(cc);
            }

            return false;
        }

        protected bool OnToolsManageTermbasesCommand(CommandContext cc)
        {
            // During an update pass the command is only queried for its state. Managing termbases
            // is always enabled.
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }

            // The dialog works on this manager directly, so the result does not change what is
            // returned.
            using (ManageTermbasesDialog dlg = new ManageTermbasesDialog())
            {
                dlg.TermbaseManager = this;
                DialogResult res = dlg.Run(this.Editor);
                if (res == DialogResult.Cancel)
                {
                    return true;
                }
            }

            return true;
        }

        protected bool OnToolsQuickAddTermbaseTermsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                // Quick add is enabled only when at least one termbase is loaded.
                cc.Enabled = this.Count > 0;
                return true;
            }

            using (QuickAddTermsDialog dlg = new QuickAddTermsDialog())
            {
                dlg.TermbaseAdminController = this;
                // WritableTermbase may be null when no termbase is flagged writable.
                dlg.DestinationTermbase = this.WritableTermbase;
                dlg.Language1 = this.LeftLanguage;
                dlg.Language2 = this.RightLanguage;
                DialogResult res = dlg.Run(this.Editor);
                if (res == DialogResult.Cancel)
                {
                    return true;
                }

                // If the destination file is open in an editor, it is reloaded so the added terms
                // appear there.
                Editor containedEditor = this.Editor.FindContainedEditor(dlg.DestinationTermbase.DatabaseWrapper.SourceUrl);
                if (containedEditor != null)
                {
                    CommandRouter.TryInvoke(containedEditor, this, new FileReloadCommand());
                }
            }

            return true;
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Owned list. Order is kept by RenameTermbase, and every entry is disposed in Clear.
        /// </summary>
        private List<ITermbase> mTermbases;
        /// <summary>
        /// The list file of active termbase URLs, read at load and written in Clear.
        /// </summary>
        static readonly IUrl smConfiguration = Url.CompanyUserApplicationDataPath.AddFileEscaped("Termbases.list");
        
        #endregion
    }
}
