using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CodeEditorKit;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;
using TELTATRO.HelpViewerKit;
using TELTATRO.LogFileViewerKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The program's main editor: a menu, tool strips and a status bar around the documents it
    /// contains (one tab each) and the panes docked at its sides. It opens files in the editors
    /// NewContainedEditor makes, keeps the recent files and projects, the open documents, backups
    /// and settings, and handles the framework commands (file, edit, view, tools, help, debug).
    /// Commands start at the active document's editor and come on to this editor, then to its
    /// ResponderControllers.
    /// </summary>
    public class MdiEditor : Editor, IPaneDock
    {
        const int RecentListSize = 10;
        const string ListSeparator = "\n";

        readonly MenuStrip mMainMenu = new MenuStrip();
        readonly TabControl mDocuments = new TabControl();
        readonly MdiPaneDock mPaneDock;
        readonly List<IUrl> mLockedUrls = new List<IUrl>();
        bool mLaunched;

        public MdiEditor()
        {
            CanReload = false;
            mDocuments.Dock = DockStyle.Fill;
            Controls.Add(mDocuments);
            mPaneDock = new MdiPaneDock(this, mDocuments);
            mMainMenu.Dock = DockStyle.Top;
            ExecContext.StatusChanged += OnStatusChanged;
        }

        #region Identity and capabilities

        /// <summary>
        /// The icon of the window of forms the editor is in.
        /// </summary>
        public Icon Icon { get; set; }

        /// <summary>
        /// The name other instances of the program find this one by.
        /// </summary>
        public string Win32Identifier { get; set; }

        /// <summary>
        /// The host may show a ribbon bound to the same commands instead of the menu.
        /// </summary>
        public bool CanUseRibbons { get; set; }

        public bool SupportsPackaging { get; set; }

        public bool SupportsBackupsFolder { get; set; }

        public bool SupportsSourceControl { get; set; }

        public bool SupportsFind { get; set; }

        public bool SupportsFindInFiles { get; set; }

        /// <summary>
        /// The folders the test folders menu opens (shown while the release is not final).
        /// </summary>
        public StringList TestFolders { get; set; }

        /// <summary>
        /// Wildcard patterns of the folders in a test folder that the test folders menu offers too.
        /// </summary>
        public string TestFolderPattern { get; set; }

        /// <summary>
        /// Wildcard patterns of the files the test folders menu opens.
        /// </summary>
        public string TestFilePattern { get; set; }

        /// <summary>
        /// The document the program was started with; null for none.
        /// </summary>
        public IUrl StartUpUrl { get; set; }

        /// <summary>
        /// While above zero, changes to the project's files on disk are not followed.
        /// </summary>
        public int DisableFileSystemEvents { get; set; }

        /// <summary>
        /// The help system HelpContentsCommand and HelpSearchCommand show; null for none.
        /// </summary>
        public HelpSystem HelpViewer { get; set; }

        /// <summary>
        /// Where the panes dock: this editor.
        /// </summary>
        public IPaneDock PaneDock
        {
            get { return this; }
        }

        public Pane FindPane(string name)
        {
            return mPaneDock.FindPane(name);
        }

        public Pane InstallPane(Pane pane)
        {
            return mPaneDock.InstallPane(pane);
        }

        /// <summary>
        /// Where backups of saved documents go.
        /// </summary>
        public virtual IUrl BackupsFolder
        {
            get { return Url.CompanyUserApplicationDataPath.AddFolder("Backups"); }
        }

        /// <summary>
        /// The extensions of the packages this editor opens (unpacked first); null for none.
        /// </summary>
        public virtual string OpenPackageExtensionList
        {
            get { return null; }
        }

        #endregion

        #region Init and launch

        /// <summary>
        /// Loads the controllers (translation memory, termbases, align), then the frame: tool
        /// strips, menu, accelerators, settings, and the default panes.
        /// </summary>
        public override void Init()
        {
            LoadLingoAdminController();
            LoadTermbaseAdminController();
            LoadController("TELTATRO.AlignFileEditorKit.AlignController");
            base.Init();
            AddDefaultPanes(PaneDock);
            foreach (Pane pane in mPaneDock.Panes.Where(p => p.View == null))
            {
                LoadPaneView(pane);
            }
            mDocuments.SelectedIndexChanged += delegate { UpdateUI(); };
        }

        /// <summary>
        /// The program's translation memory administration (made once, the translation memory
        /// chosen last opened with it).
        /// </summary>
        protected override void LoadLingoAdminController()
        {
            if (SupportsTranslationMemory && LingoAdminController == null)
            {
                LingoAdminController = (ILingoAdminController)LoadController("TELTATRO.LingoServerAdminKit.LingoAdminController");
                string stored = Registry.SharedMadCap.GetProtectedString(GlobalVariables.TranslationMemoryConnectionKey, null);
                if (LingoAdminController != null && !string.IsNullOrEmpty(stored) && stored != "none")
                {
                    LingoAdminController.SelectTranslationMemoryProvider();
                }
            }
            SyncTranslationMemory();
        }

        /// <summary>
        /// The program's termbases (made once).
        /// </summary>
        protected override void LoadTermbaseAdminController()
        {
            if (SupportsTermbase && TermbaseAdminController == null)
            {
                TermbaseAdminController = (ITermbaseAdminController)LoadController("TELTATRO.LingoTermbaseKit.TermbaseManager");
            }
        }

        /// <summary>
        /// A controller of the named type made for this editor and added to ResponderControllers;
        /// null when the program lacks the type.
        /// </summary>
        object LoadController(string typeName)
        {
            Type type = typeof(MdiEditor).Assembly.GetType(typeName);
            if (type == null)
            {
                return null;
            }
            ResponderController controller = (ResponderController)Activator.CreateInstance(type, new object[] { this });
            ResponderControllers.Add(controller);
            return controller;
        }

        /// <summary>
        /// Once the root editor's window is up: OnAfterRootEditorLaunched; closing its form saves
        /// the documents (or is cancelled), then closes the editor.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (ParentEditor == null && !mLaunched)
            {
                mLaunched = true;
                Form form = FindForm();
                if (form != null)
                {
                    if (Icon != null)
                    {
                        form.Icon = Icon;
                    }
                    form.FormClosing += (sender, fe) => fe.Cancel = !IsDisposed && !SaveDirtyContainedEditors();
                    form.FormClosed += delegate
                    {
                        if (!IsDisposed)
                        {
                            Close();
                        }
                    };
                }
                BeginInvoke(new MethodInvoker(OnAfterRootEditorLaunched));
            }
        }

        /// <summary>
        /// Runs once the program's window is up: opens StartUpUrl, else the files named on the
        /// command line.
        /// </summary>
        protected virtual void OnAfterRootEditorLaunched()
        {
            if (StartUpUrl != null)
            {
                OpenContainedEditor(StartUpUrl);
                return;
            }
            foreach (string arg in Environment.GetCommandLineArgs().Skip(1))
            {
                if (File.Exists(arg))
                {
                    OpenContainedEditor(new Url(arg));
                }
            }
        }

        /// <summary>
        /// Saves the settings and closes the project and documents.
        /// </summary>
        public override void Close()
        {
            SaveSettings();
            CloseProject();
            foreach (IUrl locked in mLockedUrls.ToList())
            {
                ReleaseLock(locked);
            }
            foreach (IDisposable controller in ResponderControllers.OfType<IDisposable>())
            {
                controller.Dispose();
            }
            base.Close();
        }

        #endregion

        #region Settings

        /// <summary>
        /// Reads the settings: whether the info bar and the status bar show.
        /// </summary>
        protected override void LoadSettings()
        {
            base.LoadSettings();
            if (StatusBar != null)
            {
                StatusBar.Visible = Registry.GetBool("UI/ShowStatusBar", true);
            }
        }

        /// <summary>
        /// The status bar the frame built; null before Init.
        /// </summary>
        StatusStrip StatusBar
        {
            get { return Controls.OfType<StatusStrip>().FirstOrDefault(); }
        }

        /// <summary>
        /// Stores the settings LoadSettings and LoadSizeSettings read.
        /// </summary>
        protected virtual void SaveSettings()
        {
            Registry.Set("Width", Width);
            Registry.Set("Height", Height);
            if (StatusBar != null)
            {
                Registry.Set("UI/ShowStatusBar", StatusBar.Visible);
            }
            foreach (CustomToolStrip strip in ToolStrips.Values)
            {
                Registry.Set("ToolStrip." + strip.Name, strip.Visible);
            }
        }

        /// <summary>
        /// Adds the pages of the options dialog; the program's own editor adds them, this one has none.
        /// </summary>
        protected virtual void LoadOptionsDialog(PropertiesDialog dialog)
        {
        }

        #endregion

        #region Menus, tool strips, accelerators

        /// <summary>
        /// The main menu (BuildMainMenu), above the tool strips.
        /// </summary>
        protected override void BuildMenu()
        {
            BuildMainMenu(mMainMenu);
            Controls.Add(mMainMenu);
            mMainMenu.SendToBack();
        }

        protected virtual void BuildMainMenu(MenuStrip menu)
        {
            BuildFileMenu(menu);
            BuildEditMenu(menu);
            BuildViewMenu(menu);
            BuildToolsMenu(menu);
            BuildWindowMenu(menu);
            BuildHelpMenu(menu);
        }

        ToolStripMenuItem AddMenu(MenuStrip menu, string title)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(title);
            item.DropDownOpening += (sender, e) => Command.UpdateMenuItems(this, item);
            menu.Items.Add(item);
            return item;
        }

        protected void BuildFileMenu(MenuStrip menu)
        {
            BuildFileMenuItems(AddMenu(menu, "&File"));
        }

        protected void BuildEditMenu(MenuStrip menu)
        {
            BuildEditMenuItems(AddMenu(menu, "&Edit"));
        }

        protected void BuildViewMenu(MenuStrip menu)
        {
            BuildViewMenuItems(AddMenu(menu, "&View"));
        }

        protected void BuildToolsMenu(MenuStrip menu)
        {
            BuildToolsMenuItems(AddMenu(menu, "&Tools"));
        }

        protected void BuildDebugMenu(MenuStrip menu)
        {
            BuildDebugMenuItems(AddMenu(menu, "&Debug"));
        }

        protected void BuildHelpMenu(MenuStrip menu)
        {
            ToolStripMenuItem help = AddMenu(menu, "&Help");
            new HelpContentsCommand().AddTo(this, help);
            new HelpSearchCommand().AddTo(this, help);
            Command.AddSeparatorTo(help);
            new HelpBrowseVideoTutorialsCommand().AddTo(this, help);
            new MenuPdfGuidesCommand().AddTo(this, help);
            new HelpGotoUserForumsCommand().AddTo(this, help);
        }

        /// <summary>
        /// The Window menu: one item per open document, choosing it brings the document up.
        /// </summary>
        protected void BuildWindowMenu(MenuStrip menu)
        {
            ToolStripMenuItem window = new ToolStripMenuItem("&Window");
            window.DropDownItems.Add(new ToolStripMenuItem("(No documents)") { Enabled = false });
            window.DropDownOpening += delegate
            {
                window.DropDownItems.Clear();
                foreach (TabPage page in mDocuments.TabPages)
                {
                    TabPage target = page;
                    ToolStripMenuItem item = new ToolStripMenuItem(page.Text);
                    item.Checked = mDocuments.SelectedTab == page;
                    item.Click += delegate { mDocuments.SelectedTab = target; };
                    window.DropDownItems.Add(item);
                }
                if (window.DropDownItems.Count == 0)
                {
                    window.DropDownItems.Add(new ToolStripMenuItem("(No documents)") { Enabled = false });
                }
            };
            menu.Items.Add(window);
        }

        protected virtual void BuildFileMenuItems(ToolStripMenuItem menu)
        {
            new FileOpenCommand().AddTo(this, menu);
            new FileCloseCommand().AddTo(this, menu);
            Command.AddSeparatorTo(menu);
            new FileSaveCommand().AddTo(this, menu);
            new FileSaveAllCommand().AddTo(this, menu);
            Command.AddSeparatorTo(menu);
            new FileExitCommand().AddTo(this, menu);
        }

        protected virtual void BuildEditMenuItems(ToolStripMenuItem menu)
        {
            new EditUndoCommand().AddTo(this, menu);
            new EditRedoCommand().AddTo(this, menu);
            Command.AddSeparatorTo(menu);
            new EditCutCommand().AddTo(this, menu);
            new EditCopyCommand().AddTo(this, menu);
            new EditPasteCommand().AddTo(this, menu);
            if (SupportsFind || SupportsFindInFiles)
            {
                Command.AddSeparatorTo(menu);
            }
            if (SupportsFind)
            {
                new EditFindAndReplaceCommand().AddTo(this, menu);
            }
            if (SupportsFindInFiles)
            {
                new EditFindInFilesCommand().AddTo(this, menu);
            }
        }

        protected virtual void BuildViewMenuItems(ToolStripMenuItem menu)
        {
            BuildToolbarsMenu(menu);
            new ViewOpenStartPageCommand().AddTo(this, menu);
            new ViewOpenOutputCommand().AddTo(this, menu);
            new ViewToggleShowStatusBarCommand().AddTo(this, menu);
        }

        protected virtual void BuildToolsMenuItems(ToolStripMenuItem menu)
        {
            new ToolsOptionsCommand().AddTo(this, menu);
        }

        protected virtual void BuildDebugMenuItems(ToolStripMenuItem menu)
        {
            new DebugReportBugCommand().AddTo(this, menu);
        }

        /// <summary>
        /// The Toolbars submenu: one checked item per tool strip, choosing it shows or hides it.
        /// </summary>
        protected void BuildToolbarsMenu(ToolStripMenuItem menu)
        {
            ToolStripMenuItem toolbars = new ToolStripMenuItem("&Toolbars");
            toolbars.DropDownOpening += delegate
            {
                toolbars.DropDownItems.Clear();
                foreach (CustomToolStrip strip in ToolStrips.Values)
                {
                    ViewOpenToolStripCommand command = new ViewOpenToolStripCommand();
                    command.DefaultArgument = strip.Name;
                    command.Caption = strip.Text;
                    command.AddTo(this, toolbars).Checked = strip.Visible;
                }
            };
            toolbars.DropDownItems.Add(new ToolStripMenuItem("(None)") { Enabled = false });
            menu.DropDownItems.Add(toolbars);
        }

        /// <summary>
        /// The Test Folders submenu: one item per test folder and per folder in it that
        /// TestFolderPattern names; choosing one picks a test file there (TestFilePattern) to open.
        /// </summary>
        protected void BuildMainTestFoldersMenu(ToolStripMenuItem menu)
        {
            ToolStripMenuItem tests = new ToolStripMenuItem("Test Folders");
            List<string> folders = new List<string>();
            foreach (string folder in TestFolders ?? new StringList())
            {
                folders.Add(folder);
                if (Directory.Exists(folder))
                {
                    folders.AddRange(Directory.GetDirectories(folder).Where(d => new Url(d).DoesFileNameMatchWildCardPatterns(TestFolderPattern)));
                }
            }
            foreach (string folder in folders)
            {
                string path = folder;
                ToolStripMenuItem item = new ToolStripMenuItem(folder);
                item.Click += delegate
                {
                    using (OpenFileDialog dlg = new OpenFileDialog())
                    {
                        dlg.InitialDirectory = path;
                        dlg.Filter = "Tests (" + TestFilePattern + ")|" + TestFilePattern;
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            OpenContainedEditor(new Url(dlg.FileName));
                        }
                    }
                };
                tests.DropDownItems.Add(item);
            }
            tests.Enabled = tests.DropDownItems.Count > 0;
            menu.DropDownItems.Add(tests);
        }

        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            new FileOpenCommand().AddTo(this, strip);
            new FileSaveCommand().AddTo(this, strip);
            new FileSaveAllCommand().AddTo(this, strip);
        }

        /// <summary>
        /// Adds the framework's accelerators: open, save, save all, help, find in files, find and
        /// replace.
        /// </summary>
        protected override void BuildAcceleratorTable()
        {
            base.BuildAcceleratorTable();
            AddAccelerator(new FileOpenCommand());
            AddAccelerator(new FileSaveCommand());
            AddAccelerator(new FileSaveAllCommand());
            AddAccelerator(new HelpContentsCommand());
            AddAccelerator(new EditFindInFilesCommand());
            AddAccelerator(new EditFindAndReplaceCommand());
        }

        void OnStatusChanged(string status)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(OnStatusChanged), status);
                return;
            }
            SetStatus(status);
        }

        #endregion

        #region Panes

        /// <summary>
        /// Installs the panes every session starts with: the output at the bottom.
        /// </summary>
        protected virtual void AddDefaultPanes(IPaneDock dock)
        {
            dock.InstallPane(new Pane { Name = "Output", Dock = DockStyle.Bottom, Height = 150 });
        }

        /// <summary>
        /// Gives pane its view (NewPaneView) and shows its title.
        /// </summary>
        public override void LoadPaneView(Pane pane)
        {
            if (pane.View == null)
            {
                IPaneView view = NewPaneView(pane);
                Editor editor = view as Editor;
                if (editor != null && editor.ParentEditor == null)
                {
                    editor.Init(null, this, false);
                }
                pane.View = view;
            }
            mPaneDock.ShowTitle(pane);
        }

        /// <summary>
        /// The view of a pane by its name: the start page, the output, the backups folder, find
        /// and replace, else the view a contained editor or a responder controller that loads
        /// panes makes.
        /// </summary>
        protected override IPaneView NewPaneView(Pane pane)
        {
            switch (pane.Name)
            {
                case "StartPage":
                    return NewStartPaneView(pane);
                case "Output":
                    pane.Title = "Output";
                    return new OutputPaneView(this);
                case "BackupsFolder":
                    pane.Title = "Backups";
                    return new FileListPaneView(this, BackupsFolder);
                case "FindAndReplace":
                    pane.Title = "Find and Replace";
                    return new FindAndReplacePaneView();
            }
            return base.NewPaneView(pane);
        }

        /// <summary>
        /// The start page's view; null when the program has none.
        /// </summary>
        protected virtual IPaneView NewStartPaneView(Pane pane)
        {
            return null;
        }

        /// <summary>
        /// Brings up the pane called name, installing and loading it (docked as dock) first when
        /// there is none.
        /// </summary>
        Pane OpenPane(string name, DockStyle dock)
        {
            Pane pane = PaneDock.FindPane(name);
            if (pane == null)
            {
                pane = new Pane();
                pane.Name = name;
                pane.Dock = dock;
                pane.Height = 200;
                pane.Width = 300;
                pane = PaneDock.InstallPane(pane);
                LoadPaneView(pane);
            }
            pane.BringPaneToFrontAndFocus();
            return pane;
        }

        #endregion

        #region Contained editors

        /// <summary>
        /// Opens url in a contained editor (or brings up the one showing it); a package is
        /// unpacked and the document in it opened. False when it could not be opened.
        /// </summary>
        public virtual bool OpenContainedEditor(IUrl url)
        {
            if (url == null)
            {
                return false;
            }
            IUrl converted = OpenConvertedUrl(url);
            if (converted == null)
            {
                return true;
            }
            url = converted;
            Editor open = FindContainedEditor(url);
            if (open != null)
            {
                ShowContainedEditor(open);
                return true;
            }
            if (url.HasExtensionIn(OpenPackageExtensionList))
            {
                return OpenPackage(url);
            }
            Editor editor = null;
            try
            {
                editor = NewContainedEditor(url);
                if (editor == null)
                {
                    UA.ReportException(string.Format("There is no editor for {0}.", url.ToUIString()));
                    return false;
                }
                editor.Init(url, this, true);
                AddContainedEditor(editor, url);
                editor.Run();
            }
            catch (Exception e)
            {
                if (editor != null)
                {
                    editor.Close();
                }
                UA.ReportException(string.Format("Could not open {0}.\n\n{1}", url.ToUIString(), e.Message));
                return false;
            }
            if (!(url.Tag is IProject))
            {
                AddRecentFile(url);
            }
            return true;
        }

        /// <summary>
        /// Opens url (OpenContainedEditor).
        /// </summary>
        public new void Open(IUrl url)
        {
            OpenContainedEditor(url);
        }

        protected override void OpenDocument(IUrl url)
        {
            CurrentUrl = null;
            OpenContainedEditor(url);
        }

        /// <summary>
        /// The location to open instead of url; null when url was dealt with otherwise.
        /// </summary>
        protected virtual IUrl OpenConvertedUrl(IUrl url)
        {
            return url;
        }

        /// <summary>
        /// The editor for url: the log viewer for a log, the image viewer for an image, a text
        /// editor for text and markup files, else null.
        /// </summary>
        protected override Editor NewContainedEditor(IUrl url)
        {
            Editor viewer = url.OpenAs == "text" ? null : LogFileViewer.CreateEditor(url) ?? ImageViewerKit.ImageViewer.CreateEditor(url);
            if (viewer != null)
            {
                return viewer;
            }
            if (url.OpenAs == "text" || url.HasExtensionIn("txt;xml;xsl;xslt;htm;html;xhtml;css;js;log;ini;config;csv;xlf;xliff;tmx;tbx;skl"))
            {
                return new CodeEditor();
            }
            return null;
        }

        /// <summary>
        /// An editor for url that shows nothing, for a job such as searching it (which opens url);
        /// dispose of it after.
        /// </summary>
        public Editor CreateWorkerEditor(IUrl url)
        {
            Editor editor = NewContainedEditor(url);
            if (editor == null)
            {
                throw new InvalidOperationException(string.Format("There is no editor for {0}.", url.ToUIString()));
            }
            editor.IsWorker = true;
            editor.Init(url, this, false);
            return editor;
        }

        void AddContainedEditor(Editor editor, IUrl url)
        {
            TabPage page = new TabPage(editor.ComputeTitle() ?? url.Name);
            page.Tag = editor;
            editor.Dock = DockStyle.Fill;
            page.Controls.Add(editor);
            editor.TextChanged += delegate { page.Text = editor.Text; };
            editor.Disposed += delegate
            {
                if (!page.IsDisposed)
                {
                    mDocuments.TabPages.Remove(page);
                    page.Dispose();
                }
            };
            mDocuments.TabPages.Add(page);
            mDocuments.SelectedTab = page;
        }

        void ShowContainedEditor(Editor editor)
        {
            TabPage page = mDocuments.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == editor);
            if (page != null)
            {
                mDocuments.SelectedTab = page;
            }
        }

        /// <summary>
        /// The contained editor on the selected tab; null when another page or none is there.
        /// </summary>
        Editor ActiveDocument
        {
            get { return mDocuments.SelectedTab == null ? null : mDocuments.SelectedTab.Tag as Editor; }
        }

        /// <summary>
        /// Commands start at the active document's editor.
        /// </summary>
        public override IResponder GetFirstResponder()
        {
            Editor active = ActiveDocument;
            if (active != null)
            {
                return active.GetFirstResponder();
            }
            Pane pane = mDocuments.SelectedTab == null ? null : mDocuments.SelectedTab.Controls.OfType<Pane>().FirstOrDefault();
            return pane == null ? this : pane.GetFirstResponder();
        }

        /// <summary>
        /// Closes every contained editor but except.
        /// </summary>
        public void CloseAllContainedEditors(Editor except)
        {
            foreach (Editor editor in ContainedEditors.Where(e => e != except).ToList())
            {
                editor.Close();
            }
        }

        public void CloseAllContainedEditors()
        {
            CloseAllContainedEditors(null);
        }

        /// <summary>
        /// Asks whether to save the changed contained editors and saves those the user says yes to;
        /// false when the user cancelled or a save failed.
        /// </summary>
        public bool SaveDirtyContainedEditors()
        {
            return SaveDirtyContainedEditors(true, false);
        }

        /// <summary>
        /// Saves the changed contained editors, asking first for each when ask, and closes them
        /// after when close; false when the user cancelled or a save failed.
        /// </summary>
        public bool SaveDirtyContainedEditors(bool ask, bool close)
        {
            foreach (Editor editor in ContainedEditors.ToList())
            {
                if (editor.HasChangesToSave())
                {
                    DialogResult answer = ask ? AskSave(editor) : DialogResult.Yes;
                    if (answer == DialogResult.Cancel)
                    {
                        return false;
                    }
                    if (answer == DialogResult.Yes && !SaveWithBackup(editor))
                    {
                        return false;
                    }
                }
                if (close)
                {
                    editor.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Asks whether to save this editor's changes: Yes, No or Cancel.
        /// </summary>
        public DialogResult SaveBeforeClose()
        {
            return AskSave(this);
        }

        DialogResult AskSave(Editor editor)
        {
            string name = editor.CurrentUrl == null ? editor.Text : editor.CurrentUrl.ToUIString();
            return MessageBox.Show(this, string.Format("Save the changes to {0}?", name), "Lingo", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Copies the saved file into the backups folder (SupportsBackupsFolder), then saves editor.
        /// </summary>
        bool SaveWithBackup(Editor editor)
        {
            IUrl url = editor.CurrentUrl;
            if (SupportsBackupsFolder && url != null && url.DoesFileExist())
            {
                IUrl backup = BackupsFolder.AddFolder(url.NameWithoutExtension + "." + DateTime.Now.ToString("yyyyMMdd-HHmmss") + "." + url.Extension);
                FileSystem.Shared.CopyFile(url, FileSystem.Shared.GenerateUniqueUrl(backup));
            }
            return editor.Save();
        }

        /// <summary>
        /// The files may be changed: read-only ones are made writable when the user agrees (there
        /// is no source control here). Abort when the user cancelled.
        /// </summary>
        public DialogAllResult TryCheckOut(UrlList files, CheckOutAction action, bool silent)
        {
            List<Url> readOnly = files.Where(f => FileSystem.Shared.IsReadOnly(f)).ToList();
            if (readOnly.Count == 0)
            {
                return DialogAllResult.Yes;
            }
            if (!silent)
            {
                DialogResult answer = MessageBox.Show(this, string.Format("{0} files are read-only. Make them writable?", readOnly.Count), "Lingo", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                {
                    return DialogAllResult.Abort;
                }
                if (answer == DialogResult.No)
                {
                    return DialogAllResult.No;
                }
            }
            foreach (Url file in readOnly)
            {
                FileSystem.Shared.SetReadOnly(file, false);
            }
            return DialogAllResult.Yes;
        }

        /// <summary>
        /// Whether url may be replaced wholesale by another file: any file may.
        /// </summary>
        protected virtual bool AllowReplaceFile(IUrl url)
        {
            return url != null;
        }

        #endregion

        #region Projects, recent lists, open documents

        /// <summary>
        /// Closes the project, asking to save changed documents first; false when cancelled.
        /// </summary>
        public virtual bool CloseCurrentProject()
        {
            if (!SaveDirtyContainedEditors())
            {
                return false;
            }
            CloseProject();
            return true;
        }

        /// <summary>
        /// Stores the open documents (GetOpenDocumentsRegistry), closes them and releases the lock
        /// of the current project.
        /// </summary>
        protected virtual void CloseProject()
        {
            Registry documents = GetOpenDocumentsRegistry();
            if (documents != null)
            {
                documents.Set("Documents", string.Join(ListSeparator, ContainedEditors.Where(e => e.CurrentUrl != null && !(e.CurrentUrl.Tag is IProject)).Select(e => e.CurrentUrl.ToString())));
            }
            CloseAllContainedEditors();
            IProject project = GetCurrentProject();
            ReleaseLock(project == null ? null : project.SourceUrl);
        }

        /// <summary>
        /// After a project opened: the documents open when it was closed open again.
        /// </summary>
        protected override void OnOpened()
        {
            Registry documents = GetOpenDocumentsRegistry();
            if (documents != null)
            {
                foreach (Url url in ReadList(documents, "Documents"))
                {
                    if (url.DoesFileExist())
                    {
                        OpenContainedEditor(url);
                    }
                }
            }
            base.OnOpened();
        }

        /// <summary>
        /// Locks url for this program (a file url.lock naming this process); false when another
        /// running program holds it. CloseProject releases the lock of the project it closes.
        /// </summary>
        public bool LockProject(IUrl url)
        {
            string lockFile = url.ToFileSystemPath() + ".lock";
            int me = Process.GetCurrentProcess().Id;
            if (File.Exists(lockFile))
            {
                string[] holder = File.ReadAllText(lockFile).Split(' ');
                int pid;
                if (holder.Length == 2 && holder[0] == Environment.MachineName && int.TryParse(holder[1], out pid) && pid != me && IsRunning(pid))
                {
                    return false;
                }
            }
            File.WriteAllText(lockFile, Environment.MachineName + " " + me);
            if (!mLockedUrls.Any(u => u.EqualsPlainNoCase(url)))
            {
                mLockedUrls.Add(url);
            }
            return true;
        }

        static bool IsRunning(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        void ReleaseLock(IUrl url)
        {
            IUrl locked = url == null ? null : mLockedUrls.FirstOrDefault(u => u.EqualsPlainNoCase(url));
            if (locked != null)
            {
                File.Delete(locked.ToFileSystemPath() + ".lock");
                mLockedUrls.Remove(locked);
            }
        }

        static UrlList ReadList(Registry registry, string key)
        {
            string joined = registry.GetString(key, string.Empty);
            return new UrlList(joined.Split(new[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries).Select(s => (IUrl)new Url(s)));
        }

        /// <summary>
        /// Puts url last in the list under key (oldest first), keeping RecentListSize entries.
        /// </summary>
        static void AddToList(Registry registry, string key, IUrl url)
        {
            UrlList list = ReadList(registry, key);
            list.RemoveAll(u => u.EqualsPlainNoCase(url));
            list.Add(url);
            WriteList(registry, key, list.Skip(Math.Max(0, list.Count - RecentListSize)));
        }

        static void WriteList(Registry registry, string key, IEnumerable<Url> list)
        {
            registry.Set(key, string.Join(ListSeparator, list.Select(u => u.ToString())));
        }

        /// <summary>
        /// Where the recent files are kept; null for none.
        /// </summary>
        protected virtual Registry GetRecentFilesRegistry()
        {
            return new Registry(Registry, "RecentFiles");
        }

        /// <summary>
        /// Where the documents open at closing are kept; null for none.
        /// </summary>
        protected virtual Registry GetOpenDocumentsRegistry()
        {
            return new Registry(Registry, "OpenDocuments");
        }

        public void AddRecentFile(IUrl url)
        {
            Registry registry = GetRecentFilesRegistry();
            if (registry != null)
            {
                AddToList(registry, "Files", url);
            }
        }

        /// <summary>
        /// The recent files, the oldest first.
        /// </summary>
        public UrlList GetRecentFiles()
        {
            Registry registry = GetRecentFilesRegistry();
            return registry == null ? new UrlList() : ReadList(registry, "Files");
        }

        public void AddRecentProject(IUrl url)
        {
            AddToList(Registry, "RecentProjects", url);
        }

        /// <summary>
        /// The recent projects, the oldest first.
        /// </summary>
        public virtual UrlList GetRecentProjects()
        {
            return ReadList(Registry, "RecentProjects");
        }

        /// <summary>
        /// The recent list the start page shows: the recent files.
        /// </summary>
        protected virtual UrlList GetStartPageUrls()
        {
            return GetRecentFiles();
        }

        /// <summary>
        /// A file changed on disk, not through this program: the document showing it is read again
        /// unless it has changes of its own.
        /// </summary>
        protected virtual void OnFileSystemChangedOutside(FileSystemEventArgs e)
        {
            if (DisableFileSystemEvents > 0 || IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<FileSystemEventArgs>(OnFileSystemChangedOutside), e);
                return;
            }
            Editor editor = FindContainedEditor(new Url(e.FullPath));
            if (editor != null && editor.CanAutoReload && !editor.HasChangesToSave() && File.Exists(e.FullPath))
            {
                CommandRouter.TryInvoke(editor, this, new FileReloadCommand());
            }
        }

        /// <summary>
        /// Files were added to or taken from the project's folders: the panes read their lists again.
        /// </summary>
        protected virtual void OnFileSetEvent(FileSystemEventArgs e)
        {
            if (DisableFileSystemEvents > 0 || IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new Action<FileSystemEventArgs>(OnFileSetEvent), e);
                return;
            }
            foreach (Pane pane in mPaneDock.Panes)
            {
                CommandRouter.TryInvoke(pane, this, new FileReloadCommand());
            }
        }

        #endregion

        #region Packages

        /// <summary>
        /// Sets up the package of the current project: its type, extension and folders.
        /// </summary>
        protected virtual void InitFilePackageController(IFilePackageCreator p)
        {
            p.SourceUrl = GetCurrentProject().SourceUrl;
            p.PackageFileType = "Package";
            p.PackageExtension = "zip";
        }

        /// <summary>
        /// Sets up the unpacking of a package: the documents it opens.
        /// </summary>
        protected virtual void InitFileUnpackerController(IFilePackageUnpacker p)
        {
            p.ProjectPattern = "*.*";
        }

        bool OpenPackage(IUrl url)
        {
            FilePackageController unpacker = new FilePackageController();
            InitFileUnpackerController(unpacker);
            IUrl folder = FileSystem.Shared.GenerateUniqueUrl(url.ToFolder().AddFolder(url.NameWithoutExtension));
            IUrl project = unpacker.Unpack(url, folder);
            if (project == null)
            {
                UA.ReportException(string.Format("{0} holds no document to open.", url.ToUIString()));
                return false;
            }
            return OpenContainedEditor(project);
        }

        #endregion

        #region Find in files

        /// <summary>
        /// The wildcard patterns of a Find in Files filter: "topics" the HTML files, else every file.
        /// </summary>
        public virtual string GetFindFilePatterns(string controlString)
        {
            return controlString == "topics" ? "*.htm;*.html;*.xhtml" : "*.*";
        }

        /// <summary>
        /// Fills the filters of the Find in Files dialog.
        /// </summary>
        public virtual void LoadFindFileFilters(Dialog dlg, ComboBox patterns)
        {
            dlg.AddList(patterns, "topics", "Topics");
            dlg.AddList(patterns, "all", "All Files");
        }

        /// <summary>
        /// Searches url in a worker editor (CreateWorkerEditor), not among the documents.
        /// </summary>
        public override void FindInFile(Url url, FindAndReplaceContext context)
        {
            using (Editor editor = CreateWorkerEditor(url))
            {
                editor.FindInFile(url, context);
            }
        }

        /// <summary>
        /// Searches the files the filter filterKey names (IFileSearchProvider.CollectSearchFiles,
        /// each through FindInFile) for context's phrase; the hits are in context's Results and the
        /// files with hits are listed in the output.
        /// </summary>
        public void FindInFiles(FindAndReplaceContext context, string filterKey)
        {
            IFileSearchProvider provider = this as IFileSearchProvider;
            context.FindingInFiles = true;
            UrlList files = provider == null || provider.GetSearchRoot() == null ? new UrlList()
                : provider.CollectSearchFiles(GetFindFilePatterns(filterKey), null, FileTreeOperation.AllChildrenOnly);
            foreach (Url file in files)
            {
                FindInFile(file, context);
            }
            ExecContext.LogStandard("Find in Files: \"{0}\", {1} hits in {2} files searched.", context.Phrase, context.Results.Count, files.Count);
            foreach (IGrouping<string, IUrl> hits in context.Results.GroupBy(u => u.ToFileSystemPath()))
            {
                ExecContext.LogStandard("{0}\t{1} hits", hits.Key, hits.Count());
            }
        }

        protected bool OnEditFindInFilesCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SupportsFindInFiles && this is IFileSearchProvider && ((IFileSearchProvider)this).GetSearchRoot() != null;
                return true;
            }
            using (FindInFilesDialog dialog = new FindInFilesDialog())
            {
                if (dialog.Run(this) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
                OpenPane("Output", DockStyle.Bottom);
                FindInFiles(new FindAndReplaceContext { Phrase = dialog.Phrase, MatchCase = dialog.MatchCase }, dialog.FilterKey);
            }
            return true;
        }

        #endregion

        #region Log entries

        /// <summary>
        /// Opens the file a log entry names, as text.
        /// </summary>
        public virtual void OpenLogEntry(LogEntry e)
        {
            if (string.IsNullOrEmpty(e.File) || !File.Exists(e.File))
            {
                UA.ReportException(string.Format("The file {0} of this entry does not exist.", e.File));
                return;
            }
            Url url = new Url(e.File);
            url.OpenAs = "text";
            OpenContainedEditor(url);
        }

        #endregion

        #region Commands

        public override bool OnCommand(CommandContext cc)
        {
            bool handled = OnFrameworkCommand(cc);
            if (!handled)
            {
                foreach (IResponder controller in ResponderControllers)
                {
                    if (controller.OnCommand(cc))
                    {
                        handled = true;
                        break;
                    }
                }
            }
            if (!handled)
            {
                handled = base.OnCommand(cc);
            }
            if (handled && !cc.InUpdate)
            {
                SyncTranslationMemory();
            }
            return handled;
        }

        /// <summary>
        /// The translation memory the controller chose is the one the documents use.
        /// </summary>
        void SyncTranslationMemory()
        {
            if (LingoAdminController != null)
            {
                TranslationMemory = LingoAdminController.TranslationMemory;
            }
        }

        bool OnFrameworkCommand(CommandContext cc)
        {
            Command c = cc.Command;
            if (c is FileOpenThisFileCommand) return OnFileOpenThisFileCommand(cc);
            if (c is FileOpenCommand) return OnFileOpenCommand(cc);
            if (c is FileSaveCommand) return OnFileSaveCommand(cc);
            if (c is FileSaveAllCommand) return OnFileSaveAllCommand(cc);
            if (c is FileCloseCommand) return OnFileCloseCommand(cc);
            if (c is FileCloseProjectCommand) return OnFileCloseProjectCommand(cc);
            if (c is FileExitCommand) return OnFileExitCommand(cc);
            if (c is FileOpenRecentFileCommand) return OnFileOpenRecentCommand(cc, GetRecentFiles());
            if (c is FileOpenRecentProjectCommand) return OnFileOpenRecentCommand(cc, GetRecentProjects());
            if (c is MenuRecentFilesCommand || c is MenuRecentProjectsCommand) return OnMenuCommand(cc, true);
            if (c is ToolsManageRecentFilesCommand) return OnToolsManageRecentCommand(cc, GetRecentFilesRegistry(), "Files", "Recent Files");
            if (c is ToolsManageRecentProjectsCommand) return OnToolsManageRecentCommand(cc, Registry, "RecentProjects", "Recent Projects");
            if (c is MenuSendToCommand) return OnMenuSendToCommand(cc);
            if (c is MenuBackupsCommand) return OnMenuBackupsCommand(cc);
            if (c is ViewOpenStartPageCommand) return OnViewOpenPaneCommand(cc, "StartPage", DockStyle.Fill, true);
            if (c is ViewOpenOutputCommand) return OnViewOpenPaneCommand(cc, "Output", DockStyle.Bottom, true);
            if (c is ViewOpenBackupsFolderPaneCommand) return OnViewOpenPaneCommand(cc, "BackupsFolder", DockStyle.Right, SupportsBackupsFolder);
            if (c is EditFindAndReplaceCommand) return OnViewOpenPaneCommand(cc, "FindAndReplace", DockStyle.Bottom, SupportsFind);
            if (c is ViewToggleShowStatusBarCommand) return OnViewToggleShowStatusBarCommand(cc);
            if (c is ViewOpenToolStripCommand) return OnViewOpenToolStripCommand(cc);
            if (c is ViewOpenSelectionCommand) return OnViewOpenSelectionCommand(cc);
            if (c is EditUndoCommand || c is EditRedoCommand) return OnEditUndoRedoCommand(cc, c is EditUndoCommand);
            if (c is EditCutCommand || c is EditCopyCommand || c is EditPasteCommand) return OnEditClipboardCommand(cc);
            if (c is HelpContentsCommand || c is HelpSearchCommand) return OnHelpViewerCommand(cc, c is HelpSearchCommand);
            if (c is HelpBrowseVideoTutorialsCommand) return OnOpenLinkCommand(cc, Application.Shared == null ? null : Application.Shared.VideoTutorialsUrl);
            if (c is HelpGotoUserForumsCommand) return OnOpenLinkCommand(cc, Application.Shared == null ? null : Application.Shared.UserForumsUrl);
            if (c is MenuPdfGuidesCommand) return OnMenuPdfGuidesCommand(cc);
            if (c is DebugReportBugCommand) return OnDebugReportBugCommand(cc);
            if (c is DebugFocusCommand) return OnDebugFocusCommand(cc);
            if (c is ToolsOptionsCommand) return OnToolsOptionsCommand(cc);
            if (c is EditFindInFilesCommand) return OnEditFindInFilesCommand(cc);
            if (c is ToolsHyphenateEditRulesCommand) return OnToolsHyphenateEditRulesCommand(cc);
            if (c is ToolsHyphenatePaneCommand) return OnToolsHyphenateEditRulesCommand(cc);
            return false;
        }

        protected bool OnFileOpenThisFileCommand(CommandContext cc)
        {
            IUrl url = cc.Argument as IUrl;
            if (cc.InUpdate)
            {
                cc.Enabled = url != null;
                return true;
            }
            if (!OpenContainedEditor(url))
            {
                cc.Failed = true;
            }
            return true;
        }

        /// <summary>
        /// Sets up the Open dialog; by default for every file.
        /// </summary>
        protected virtual void InitOpenFileDialog(OpenFileDialog dlg)
        {
            Dialog.AddFilterAll(dlg);
        }

        protected bool OnFileOpenCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                InitOpenFileDialog(dlg);
                Dialog.RestoreNamedFileDialog(dlg, "Open");
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
                Dialog.StoreNamedFileDialog(dlg, "Open");
                OpenContainedEditor(new Url(dlg.FileName));
            }
            return true;
        }

        protected bool OnFileSaveCommand(CommandContext cc)
        {
            Editor active = ActiveDocument;
            if (cc.InUpdate)
            {
                cc.Enabled = active != null && active.CanSave && active.HasChangesToSave();
                return true;
            }
            if (!SaveWithBackup(active))
            {
                cc.Failed = true;
            }
            return true;
        }

        protected bool OnFileSaveAllCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = ContainedEditors.Any(e => e.HasChangesToSave());
                return true;
            }
            if (!SaveDirtyContainedEditors(false, false))
            {
                cc.Failed = true;
            }
            return true;
        }

        protected bool OnFileCloseCommand(CommandContext cc)
        {
            Editor active = ActiveDocument;
            if (cc.InUpdate)
            {
                cc.Enabled = active != null;
                return true;
            }
            if (active.HasChangesToSave())
            {
                DialogResult answer = AskSave(active);
                if (answer == DialogResult.Cancel || (answer == DialogResult.Yes && !SaveWithBackup(active)))
                {
                    cc.Aborted = true;
                    return true;
                }
            }
            active.Close();
            return true;
        }

        protected bool OnFileCloseProjectCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = GetCurrentProject() != null;
                return true;
            }
            if (!CloseCurrentProject())
            {
                cc.Aborted = true;
            }
            return true;
        }

        protected bool OnFileExitCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            if (!CloseCurrentProject())
            {
                cc.Aborted = true;
                return true;
            }
            Form form = FindForm();
            if (form != null)
            {
                form.Close();
            }
            else
            {
                Close();
                ShutDownHost();
            }
            return true;
        }

        /// <summary>
        /// Ends the WPF application hosting this editor.
        /// </summary>
        static void ShutDownHost()
        {
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// A recent list as the command's items; run with one, opens it (a missing one is offered
        /// for removal).
        /// </summary>
        bool OnFileOpenRecentCommand(CommandContext cc, UrlList recent)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = recent.Count > 0 || cc.Argument != null;
                if (cc.LoadNewItems)
                {
                    DialogItemList items = new DialogItemList();
                    foreach (Url url in Enumerable.Reverse(recent))
                    {
                        items.Add(new DialogItem(url, url.ToUIString()));
                    }
                    cc.Items = items;
                }
                return true;
            }
            IUrl chosen = cc.Argument as IUrl;
            if (chosen == null)
            {
                cc.Aborted = true;
                return true;
            }
            if (!chosen.DoesFileExist())
            {
                UA.ReportException(string.Format("{0} does not exist any more.", chosen.ToUIString()));
                cc.Failed = true;
                return true;
            }
            if (!OpenContainedEditor(chosen))
            {
                cc.Failed = true;
            }
            return true;
        }

        bool OnMenuCommand(CommandContext cc, bool enabled)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = enabled;
            }
            return true;
        }

        bool OnToolsManageRecentCommand(CommandContext cc, Registry registry, string key, string title)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = registry != null;
                return true;
            }
            using (ManageRecentListDialog dlg = new ManageRecentListDialog(ReadList(registry, key)))
            {
                dlg.Text = "Manage " + title;
                if (dlg.Run(this) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
                WriteList(registry, key, dlg.Urls);
            }
            return true;
        }

        /// <summary>
        /// Packs the current project into a package file the user names.
        /// </summary>
        protected bool OnMenuSendToCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SupportsPackaging && GetCurrentProject() != null;
                return true;
            }
            FilePackageController creator = new FilePackageController();
            InitFilePackageController(creator);
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                Dialog.AddFilterExtension(dlg, creator.PackageFileType, creator.PackageExtension);
                dlg.FileName = creator.Source.NameWithoutExtension + "." + creator.PackageExtension;
                Dialog.RestoreNamedFileDialog(dlg, "SendTo");
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
                Dialog.StoreNamedFileDialog(dlg, "SendTo");
                if (!SaveDirtyContainedEditors())
                {
                    cc.Aborted = true;
                    return true;
                }
                creator.Pack(new Url(dlg.FileName));
            }
            return true;
        }

        /// <summary>
        /// The backups of the active document as the command's items; run with one, opens it.
        /// </summary>
        protected bool OnMenuBackupsCommand(CommandContext cc)
        {
            Editor active = ActiveDocument;
            if (cc.InUpdate)
            {
                UrlList backups = active == null || active.CurrentUrl == null ? new UrlList()
                    : FileSystem.Shared.CollectFiles(BackupsFolder, active.CurrentUrl.NameWithoutExtension + ".*." + active.CurrentUrl.Extension, FileTreeOperation.JustDirectChildFolder);
                cc.Enabled = SupportsBackupsFolder && (backups.Count > 0 || cc.Argument != null);
                if (cc.LoadNewItems)
                {
                    DialogItemList items = new DialogItemList();
                    foreach (Url url in Enumerable.Reverse(backups))
                    {
                        items.Add(new DialogItem(url, url.Name));
                    }
                    cc.Items = items;
                }
                return true;
            }
            IUrl backup = cc.Argument as IUrl;
            if (backup == null)
            {
                return OnViewOpenPaneCommand(cc, "BackupsFolder", DockStyle.Right, true);
            }
            OpenContainedEditor(backup);
            return true;
        }

        /// <summary>
        /// Enabled as enabled says, checked while the pane called name is there; run, brings it up
        /// (OpenPane).
        /// </summary>
        internal bool OnViewOpenPaneCommand(CommandContext cc, string name, DockStyle dock, bool enabled)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = enabled;
                cc.Checked = PaneDock.FindPane(name) != null;
                return true;
            }
            OpenPane(name, dock);
            return true;
        }

        protected bool OnViewToggleShowStatusBarCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = StatusBar != null;
                cc.Checked = cc.Enabled && StatusBar.Visible;
                return true;
            }
            StatusBar.Visible = !StatusBar.Visible;
            Registry.Set("UI/ShowStatusBar", StatusBar.Visible);
            return true;
        }

        /// <summary>
        /// Shows or hides the tool strip named by the argument.
        /// </summary>
        protected bool OnViewOpenToolStripCommand(CommandContext cc)
        {
            CustomToolStrip strip = ToolStrips.Values.FirstOrDefault(s => s.Name == cc.Argument as string);
            if (cc.InUpdate)
            {
                cc.Enabled = strip != null;
                cc.Checked = strip != null && strip.Visible;
                return true;
            }
            strip.Visible = !strip.Visible;
            Registry.Set("ToolStrip." + strip.Name, strip.Visible);
            return true;
        }

        /// <summary>
        /// Opens the file the argument names (a line of the output, a link).
        /// </summary>
        protected virtual bool OnViewOpenSelectionCommand(CommandContext cc)
        {
            return OnFileOpenThisFileCommand(cc);
        }

        bool OnEditUndoRedoCommand(CommandContext cc, bool undo)
        {
            Editor active = ActiveDocument;
            if (cc.InUpdate)
            {
                cc.Enabled = active != null && (undo ? active.OperationManager.CanUndo : active.OperationManager.CanRedo);
                return true;
            }
            if (undo)
            {
                active.OperationManager.Undo();
            }
            else
            {
                active.OperationManager.Redo();
            }
            return true;
        }

        /// <summary>
        /// Cut, copy and paste in the text box that has the focus.
        /// </summary>
        bool OnEditClipboardCommand(CommandContext cc)
        {
            TextBoxBase box = FocusedControl() as TextBoxBase;
            if (cc.InUpdate)
            {
                if (cc.Command is EditPasteCommand)
                {
                    cc.Enabled = box != null && !box.ReadOnly && Clipboard.ContainsText();
                }
                else
                {
                    cc.Enabled = box != null && box.SelectionLength > 0 && (cc.Command is EditCopyCommand || !box.ReadOnly);
                }
                return true;
            }
            if (cc.Command is EditCutCommand)
            {
                box.Cut();
            }
            else if (cc.Command is EditCopyCommand)
            {
                box.Copy();
            }
            else
            {
                box.Paste();
            }
            return true;
        }

        Control FocusedControl()
        {
            Control control = this;
            ContainerControl container;
            while ((container = control as ContainerControl) != null && container.ActiveControl != null)
            {
                control = container.ActiveControl;
            }
            return control == this ? null : control;
        }

        bool OnHelpViewerCommand(CommandContext cc, bool search)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = HelpViewer != null;
                return true;
            }
            HelpViewer.Show(this, search);
            return true;
        }

        /// <summary>
        /// Opens the argument (a location), else link, in the program the system has for it: a
        /// page of the help files, a web address.
        /// </summary>
        bool OnOpenLinkCommand(CommandContext cc, IUrl link)
        {
            IUrl url = cc.Argument as IUrl ?? link;
            if (cc.InUpdate)
            {
                cc.Enabled = url != null;
                return true;
            }
            OpenInSystem(url.ToString().Contains("://") ? url.ToString() : url.ToFileSystemPath());
            return true;
        }

        void OpenInSystem(string target)
        {
            try
            {
                if (!target.Contains("://") && !File.Exists(target))
                {
                    throw new FileNotFoundException("The file does not exist.", target);
                }
                Process.Start(target);
            }
            catch (Exception e)
            {
                UA.ReportException(string.Format("Could not open {0}.\n\n{1}", target, e.Message));
            }
        }

        /// <summary>
        /// The program's PDF guides as the command's items; run with one, opens it (without one,
        /// the page listing them).
        /// </summary>
        protected bool OnMenuPdfGuidesCommand(CommandContext cc)
        {
            Application application = Application.Shared;
            if (cc.InUpdate && cc.LoadNewItems && application != null && application.HelpGuides.Count > 0)
            {
                DialogItemList items = new DialogItemList();
                foreach (Url guide in application.HelpGuides)
                {
                    items.Add(new DialogItem(guide, guide.Title ?? guide.NameWithoutExtension));
                }
                cc.Items = items;
            }
            return OnOpenLinkCommand(cc, application == null ? null : application.HelpGuidesUrl);
        }

        /// <summary>
        /// Opens the program's bug report page, naming the file the bug concerns (the argument).
        /// </summary>
        protected bool OnDebugReportBugCommand(CommandContext cc)
        {
            IUrl page = Application.Shared == null ? null : Application.Shared.DebugReportUrl;
            if (cc.InUpdate)
            {
                cc.Enabled = page != null;
                return true;
            }
            string address = page.ToString();
            IUrl file = cc.Argument as IUrl;
            if (file != null)
            {
                address += (address.Contains("?") ? "&" : "?") + "file=" + Uri.EscapeDataString(file.ToUIString());
            }
            OpenInSystem(address);
            return true;
        }

        /// <summary>
        /// Tells which control has the focus, with the controls holding it.
        /// </summary>
        protected bool OnDebugFocusCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            Control focused = FocusedControl();
            List<string> chain = new List<string>();
            for (Control c = focused; c != null; c = c.Parent)
            {
                chain.Add(string.Format("{0} ({1})", c.Name, c.GetType().Name));
            }
            UA.ConfirmOK(chain.Count == 0 ? "No control has the focus." : string.Join(Environment.NewLine, chain), "Focus");
            return true;
        }

        /// <summary>
        /// The options dialog (LoadOptionsDialog); accepted, the settings are read again.
        /// </summary>
        protected bool OnToolsOptionsCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            using (PropertiesDialog dialog = new PropertiesDialog())
            {
                dialog.Text = "Options";
                dialog.Caller = this;
                dialog.Size = new Size(520, 420);
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
                Button ok = new Button { Name = "mOK", Text = "OK", Anchor = AnchorStyles.Top | AnchorStyles.Right };
                Button cancel = new Button { Name = "mCancel", Text = "Cancel", Anchor = AnchorStyles.Top | AnchorStyles.Right };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                ok.SetBounds(buttons.Width - 170, 8, 75, 23);
                cancel.SetBounds(buttons.Width - 88, 8, 75, 23);
                dialog.Controls.Add(buttons);
                LoadOptionsDialog(dialog);
                dialog.ShowPage(null);
                if (dialog.Run(this) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
            }
            LoadSettings();
            return true;
        }

        /// <summary>
        /// Opens the hyphenation rules (a word a line, "hy-phen-ation") as text.
        /// </summary>
        protected bool OnToolsHyphenateEditRulesCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = SupportsHyphenation;
                return true;
            }
            IUrl rules = Url.CompanyUserApplicationDataPath.AddFolder("Hyphenation.txt");
            if (!rules.DoesFileExist())
            {
                File.WriteAllText(rules.ToFileSystemPath(), string.Empty);
            }
            Url text = rules.ToUrl();
            text.OpenAs = "text";
            OpenContainedEditor(text);
            return true;
        }

        #endregion
    }
}
