/*
 * Hosts one translation project at a time inside an MDI shell. It routes commands to handlers,
 * builds the menus, toolbars and shortcut keys, and decides which contained editor opens each url.
 * Variable, condition-tag, file-property and search queries are passed on to the open project. All
 * of this shares the Project property, which is null while no project is open. Handlers use a
 * two-pass pattern: the update pass (cc.InUpdate) sets Enabled, Checked or captions and returns
 * true, and the execution pass assumes the update pass has already required a project. Opening a
 * project file saves, locks, closes the old project, creates and possibly upgrades the new one,
 * then attaches file watching; CloseProject undoes this in reverse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.CodeEditorKit;
using TELTATRO.ImageViewerKit;
using TELTATRO.LexiconKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoProjectEditorKit;
using TELTATRO.MoviePlayerKit;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.XmlKit;
using TELTATRO.LogFileViewerKit;
using TELTATRO.HelpViewerKit;
using TELTATRO.XmlTextKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.LingoEditorKit;
using TELTATRO.LingoFileBrowserKit;

using WinPoint = System.Drawing.Point;
using Application = TELTATRO.AppKit.Application;

namespace TELTATRO.LingoMdiEditorKit {
  /// <summary>
  /// Besides the shell behaviour it inherits, the class answers the provider interfaces listed here
  /// by passing each query on to the current Project. Each of those answers has a fallback (null,
  /// White or true) for when no project is open.
  /// </summary>
  public class LingoMdiEditor : MdiEditor, IFilePropertyProvider, IVariableProvider, IVariableSource, IFileSearchProvider, IConditionTagProvider {
    /// <summary>
    /// Splits the long name into a set part and a name part and uses only the set. It asks the
    /// project for that set's url and opens it through a FileOpenThisFileCommand routed to this
    /// editor, with this editor also as sender. Does nothing while no project is open.
    /// </summary>
    public void EditVariableSet(string longname) {
      if (Project == null) return;

      String set, name;
      VariableFormatter.SplitLongVariable(longname, out set, out name);
      IUrl files = Project.GetVariableSetUrl(set);
      FileOpenThisFileCommand cmd = new FileOpenThisFileCommand();
      cmd.DefaultArgument = files;
      CommandRouter.TryInvoke(this, this, cmd);
    }

    /// <summary>
    /// Returns null when no project is open, so preview callers must handle a missing value as well
    /// as an unknown variable.
    /// </summary>
    public string GetVariableValue(string longname) // gets the non-xml text of a variable definition (for preview of variable links)
    {
      if (Project == null) return null;
      return Project.GetVariableValue(longname);
    }

    public string PickVariable(string current, object refw, out bool success) // asks the user to pick one 
    {
      throw new NotImplementedException();
    }

    public string LookupVariable(string set, string name) // for variable popups: returns simple text of definition for name in set
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Uses the same two-pass shape as the other handlers. The execution pass dereferences Project
    /// directly and relies on the update pass having disabled the command when no project is open.
    /// </summary>
    protected bool OnViewOpenConceptEditorCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null; 
        return true;
      }

      // ToUrl gives a Url whose OpenAs can be set to "forceOpen". The command is routed to
      // RootEditor rather than to this editor.
      Url url = Project.ConceptMapUrl.ToUrl();
      url.OpenAs = "forceOpen";
      FileOpenThisFileCommand cmd = new FileOpenThisFileCommand(url);
      CommandRouter.TryInvoke(RootEditor, this, cmd);
      return true;
    }
    /// <summary>
    /// The pane lookup runs in both passes, so the menu check mark shows whether a "FileList" pane
    /// currently exists. Executing either raises an existing pane or creates a new one.
    /// </summary>
    protected bool OnViewOpenFileListCommand(CommandContext cc) {
      Pane pane = PaneDock.FindPane("FileList");
      if (cc.InUpdate) {
        cc.Enabled = true;
        cc.Checked = pane != null;
        return true;
      }

      if (pane != null) {
        pane.BringPaneToFrontAndFocus();
        return true;
      }

      // InstallProjectFileListPane only creates and docks the empty pane. LoadPaneView must follow
      // so the pane gets its view, and only then is it brought to the front.
      pane = InstallProjectFileListPane(PaneDock);
      LoadPaneView(pane);
      pane.BringPaneToFrontAndFocus();

      return true;
    }

    /// <summary>
    /// Mirrors the concept editor handler but uses the project's IndexMapUrl. The execution pass
    /// likewise assumes a project is open.
    /// </summary>
    protected bool OnViewOpenIndexEditorCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null;
        return true;
      }

      Url url = Project.IndexMapUrl.ToUrl();
      url.OpenAs = "forceOpen";
      FileOpenThisFileCommand cmd = new FileOpenThisFileCommand(url);
      CommandRouter.TryInvoke(RootEditor, this, cmd);
      return true;
    }

    // IConditionTagProvider implementation -----------------------------

    public Color GetConditionTagBackgroundColor(string longname) {
      // White is the fallback colour when no project is open; otherwise the project decides the
      // colour for the tag's long name.
      if (Project == null) return Color.White;
      return Project.GetConditionTagBackgroundColor(longname);
    }

    public bool GetConditionTagDefaultState(string longname) {
      // The answer does not depend on longname or on whether a project is open.
      return true; // default mode for Lingo
    }

    public StringList GetConditionTags() {
      throw new System.NotImplementedException();
    }

    public IUrl GetUserConditionTagExpressionsFile() {
      throw new System.NotImplementedException();
    }

    public StringList SelectConditionTags(StringList current, object refw, ref string action, out bool success) {
      success = false;
      throw new System.NotImplementedException();
    }

    public StringList SelectConditionTags(StringList current, object refw, out bool success) {
      success = false;
      throw new System.NotImplementedException();
    }

    public StringList GetAllConditionsForFile(IUrl u) {
			throw new System.NotImplementedException();
    }

    public StringList GetConditionsForFile(IUrl u) {
			throw new System.NotImplementedException();
    }

    public IUrl ConditionTagSetFolder {
      get { throw new System.NotImplementedException(); }
    }

    public UrlList CollectConditionTagSets() {
      throw new System.NotImplementedException();
    }

    // IConditionTagProvider implementation -----------------------------
        
    public override bool OnCommand(CommandContext cc) {
      if (cc.Command is FileNewProjectCommand)
        return OnFileNewProjectCommand(cc);

      if (cc.Command is FileGettingStartedCommand)
        return OnFileGettingStartedCommand(cc);      

      if (cc.Command is FileExportProjectCommand)
        return OnFileExportProjectCommand(cc);      

      if (cc.Command is FileSendForReviewCommand)
        return OnFileSendForReviewCommand(cc);      

      if (cc.Command is ProjectRunDiffCommand)
        return OnProjectRunDiffCommand(cc);

      if (cc.Command is EditDatabaseCommand)
        return OnEditDatabaseCommand(cc);

      if (cc.Command is ViewOpenFileListCommand)
        return OnViewOpenFileListCommand(cc);

      if (cc.Command is ViewOpenIndexEditorCommand)
        return OnViewOpenIndexEditorCommand(cc);

      if (cc.Command is ViewOpenConceptEditorCommand)
        return OnViewOpenConceptEditorCommand(cc);

      if (cc.Command is ViewOpenToolStripCommand)
        return OnViewOpenToolStripCommand(cc);

      if (cc.Command is ProjectPropertiesCommand)
        return OnProjectPropertiesCommand(cc);      

      if (cc.Command is ToolsSuggestProjectStringsCommand)
        return OnToolsSuggestProjectStringsCommand(cc);      

      if (cc.Command is ToolsComputeStatisticsCommand) 
        return OnToolsComputeStatisticsCommand(cc);      

      if (cc.Command is ProjectChangeLanguagesCommand)
        return OnProjectChangeLanguagesCommand(cc);

      if (cc.Command is FileCreateBundleCommand)
        return OnFileCreateBundleCommand(cc);

      if (cc.Command is FileMergeBundleCommand)
        return OnFileMergeBundleCommand(cc);

      if (cc.Command is ToolsUploadProjectStringsCommand)
        return OnToolsUploadProjectStringsCommand(cc);

      return base.OnCommand(cc);      
    }

    /// <summary>
    /// The start page's recent list is the filtered recent-projects list below, not recent files.
    /// </summary>
    protected override UrlList GetStartPageUrls() {
      return GetRecentProjects();
    }

    public override UrlList GetRecentProjects() {
      // The base list is filtered in place after it is fetched, so only callers of this override
      // see the shorter list.
      UrlList list = base.GetRecentProjects();
      list.RemoveFileWithExtensions(TELTATRO.AlignProjectKit.AlignProject.ExtensionList); // otherwise we have indistinguishible alp/flprj in the recent list
      return list;
    }

    /// <summary>
    /// Loads the start page editor by kit and type name and reaches its view through the IStartPage
    /// interface. Each AddTask call binds a cell to a command instance, and the cell's text and
    /// tooltip are then overridden here. The recent list is loaded last, after all tasks are added.
    /// </summary>
    protected override IPaneView NewStartPaneView(Pane pane) {
      pane.Title = "Start Page";
      Editor startPage = Editor.LoadEditorFrom("TELTATRO.StartPageKit", "StartPage");
      IStartPage c = startPage as IStartPage;

      startPage.SmallTypeImage = new ViewOpenStartPageCommand().Image;
      c.StartPageView.RecentListControl.Text = "Recent Projects";
      c.StartPageView.DownloadUrl = Application.Shared.StartPageUrl;

      ControlCell tasks = c.StartPageView.AddTask(new FileGettingStartedCommand());
      tasks.Text = "Launch the Getting Started Wizard";
      tasks.ToolTipText = "Launch the Getting Started Wizard";

      ControlCell create_project = c.StartPageView.AddTask(new FileNewProjectCommand());      
      create_project.Text = "Create a New Project";
      create_project.ToolTipText = "Start the Create New Project Wizard";
      
      ControlCell open_help_contents = c.StartPageView.AddTask(new HelpContentsCommand());
      open_help_contents.Text = "Browse the Help System";
      open_help_contents.ToolTipText  = "Open the Help System TOC Pane";

      ControlCell open_help_search = c.StartPageView.AddTask(new HelpSearchCommand());
      open_help_search.Text = "Search the Help System";
      open_help_search.ToolTipText = "Open the Help System Search Pane";

      ControlCell open_help_videos = c.StartPageView.AddTask(new HelpBrowseVideoTutorialsCommand());
      open_help_videos.Text = "Browse Video Tutorials";
      open_help_videos.ToolTipText = "Browse available video tutorials";

      ControlCell open_help_pdfs = c.StartPageView.AddTask(new MenuPdfGuidesCommand());
      open_help_pdfs.Text = "Browse PDF Guides";
      open_help_pdfs.ToolTipText = "Browse available PDF manuals";

      ControlCell open_help_forum = c.StartPageView.AddTask(new HelpGotoUserForumsCommand());
      open_help_forum.Text = "Visit the Help Community";
      open_help_forum.ToolTipText = "Point the web browser to the Lingo Help Community";

      // The bug-report task appears only in builds whose ReleaseStatus is not Final. The "***"
      // markers and the dark red colour set it apart from the normal tasks.
      if (GlobalVariables.ReleaseStatus != ReleaseStatus.Final) {
        var bug = new DebugReportBugCommand();
        var bug_report = c.StartPageView.AddTask(bug); 
        bug_report.Text = "*** " + bug.MenuTitle + " ***";
        bug_report.ToolTipText = new DebugReportBugCommand().ToolTipText;
        bug_report.ForeColor = Color.DarkRed;
      }

      c.StartPageView.LoadRecentList(this.GetStartPageUrls());
      return startPage;
    }

  public IUrl GetSearchRoot() {
    // Null means there is no search root while no project is open.
    if (Project == null) return null;
    return Project.BaseUrl;
  }

  /// <summary>
  /// Needs an open project, because Project.CollectFiles is called without a null check. When
  /// baseFolder is null, the root is the project's BaseUrl. Every project file is first filtered by
  /// the wildcard patterns and then by fileOp. For example, with root folder R, a file in R/sub
  /// passes AllChildrenOnly because R is a prefix of its path, but fails JustDirectChildFolder
  /// because its folder is R/sub, not R. Any other fileOp value keeps every file that matches the
  /// patterns.
  /// </summary>
  public UrlList CollectSearchFiles(string patterns = null, IUrl baseFolder = null, FileTreeOperation fileOp = FileTreeOperation.AllChildrenOnly) {
    IUrl root = baseFolder ?? GetSearchRoot();
    UrlList files = Project.CollectFiles();
    UrlList searchFiles = new UrlList();
    foreach (var file in files) {
      bool isMatch = file.DoesFileNameMatchWildCardPatterns(patterns);
      if (!isMatch) continue;
      if (fileOp == FileTreeOperation.AllChildrenOnly) {
        if (!root.IsPrefixOf(file)) continue;
      } else if (fileOp == FileTreeOperation.JustDirectChildFolder) {
        if (!root.Equals(file.ToFolder())) continue;
      }
      // Results are converted with ToUrl, so the returned list holds Url instances.
      searchFiles.Add(file.ToUrl());
    }
    return searchFiles;
  }
    
    /// <summary>
    /// Returns without searching when no project is open.
    /// </summary>
    public override void FindInFile(Url url, FindAndReplaceContext context) {
      if (Project == null) return;

      // Files under the project's source folder are skipped, as are files the project's Evaluator
      // rejects. Only the remaining files reach a worker editor.
      if (Project.SourceFolder.IsPrefixOf(url)) return;
      if (!Project.Evaluator(url)) return;

      // A fresh worker editor is created for each file and disposed as soon as that file has been
      // searched.
      using (Editor editor = CreateWorkerEditor(url)) {
        editor.FindInFile(url, context);
      }
    }

    /// <summary>
    /// The keys match the filter entries added in LoadFindFileFilters. "translatables" asks the
    /// project for its patterns and "pagelayouts" uses a fixed list. Every other key, including
    /// "topics", is left to the base class.
    /// </summary>
    public override string GetFindFilePatterns(string controlString) {
      switch (controlString) {
        case "translatables": return Project.GetFindFilePatterns();
        case "pagelayouts": return "*.flpgl;*.blpgl";
      }
      return base.GetFindFilePatterns(controlString);
    }

    public override void LoadFindFileFilters(Dialog dlg, ComboBox patterns) {
      // The first argument of each entry is the key that GetFindFilePatterns later receives; the
      // second is the text shown in the combo box.
      dlg.AddList(patterns, "translatables", "Translation Candidates");
      dlg.AddList(patterns, "topics", "Topics");
      dlg.AddList(patterns, "pagelayouts", "Page Layouts");
    }
    
    public override string OpenPackageExtensionList {
      get { return LingoProject.OpenPackageExtensionList; }
    }

    /// <summary>
    /// Describes the package to build: the project's source url, three root folders to include, and
    /// files matching *.fluser excluded. Project must be non-null when this is called.
    /// </summary>
    protected override void InitFilePackageController(IFilePackageCreator p) {
      p.SourceUrl = Project.SourceUrl;
      p.PackageFileType = "Lingo Project Package";
      p.PackageExtension = LingoProject.PackageExtension;
      p.RootFolders.Add("Source");
      p.RootFolders.Add("Target");
      p.RootFolders.Add("Data");
      p.ExcludeFilesPattern = "*.fluser";
    }

    protected override void InitFileUnpackerController(IFilePackageUnpacker p) {
      // The unpacker recognises a project inside a package by the project extension list turned
      // into a wildcard pattern list.
      p.ProjectPattern = Url.ExtensionListToPatternList(LingoProject.ExtensionList);
    }

    /// <summary>
    /// Base shortcuts are registered first and these are added afterwards. The translation-insert
    /// commands use their own default keys, while move up and move down are bound explicitly to
    /// Ctrl+Up and Ctrl+Down.
    /// </summary>
    protected override void BuildAcceleratorTable() {
      base.BuildAcceleratorTable();

			AddAccelerator(new EditInsertTranslationCommand());
			AddAccelerator(new EditInsertTranslationMoveDownCommand());
			AddAccelerator(new EditInsertTranslationMoveUpCommand());
			AddAccelerator(new EditInsertTranslationMoveNextCommand());
			AddAccelerator(new EditMoveUpCommand(), Keys.Up | Keys.Control);
			AddAccelerator(new EditMoveDownCommand(), Keys.Down | Keys.Control);
			AddAccelerator(new ViewTogglePreviewModeCommand());
			AddAccelerator(new ToolsUploadAllStringsCommand());
			AddAccelerator(new ToolsUploadStringsCommand());
      
      // Each digit key selects a zero-based slot, with 0 standing for the tenth slot. For example,
      // Ctrl+1 retrieves suggestion 0 and Ctrl+0 retrieves suggestion 9. The keypad digits repeat
      // the same mapping.
      AddRetrieveAccelerators(Keys.D1, 0);
      AddRetrieveAccelerators(Keys.D2, 1);
      AddRetrieveAccelerators(Keys.D3, 2);
      AddRetrieveAccelerators(Keys.D4, 3);
      AddRetrieveAccelerators(Keys.D5, 4);
      AddRetrieveAccelerators(Keys.D6, 5);
      AddRetrieveAccelerators(Keys.D7, 6);
      AddRetrieveAccelerators(Keys.D8, 7);
      AddRetrieveAccelerators(Keys.D9, 8);
      AddRetrieveAccelerators(Keys.D0, 9);
      AddRetrieveAccelerators(Keys.NumPad1, 0);
      AddRetrieveAccelerators(Keys.NumPad2, 1);
      AddRetrieveAccelerators(Keys.NumPad3, 2);
      AddRetrieveAccelerators(Keys.NumPad4, 3);
      AddRetrieveAccelerators(Keys.NumPad5, 4);
      AddRetrieveAccelerators(Keys.NumPad6, 5);
      AddRetrieveAccelerators(Keys.NumPad7, 6);
      AddRetrieveAccelerators(Keys.NumPad8, 7);
      AddRetrieveAccelerators(Keys.NumPad9, 8);
      AddRetrieveAccelerators(Keys.NumPad0, 9);
    }

    /// <summary>
    /// Registers two bindings for one digit. Ctrl plus the digit retrieves the suggestion at index,
    /// and Ctrl+Shift+Alt plus the digit retrieves the termbase term at index. For D3 with index 2,
    /// Ctrl+3 gives suggestion 2 and Ctrl+Shift+Alt+3 gives term 2. Each binding gets its own
    /// command instance because each carries its own DefaultArgument.
    /// </summary>
    private void AddRetrieveAccelerators(Keys numeric, int index) {
      Keys suggestKeys = numeric | Keys.Control;
      var suggestCmd = new EditRetrieveSuggestionCommand(); suggestCmd.DefaultArgument = index;
      AddAccelerator(suggestCmd, suggestKeys);
      
      Keys terminologyKeys = numeric | Keys.Control | Keys.Shift | Keys.Alt;
      var terminologyCmd = new EditRetrieveTermbaseTermCommand(); terminologyCmd.DefaultArgument = index;
      AddAccelerator(terminologyCmd, terminologyKeys);
    }

    protected override void BuildEditMenuItems(ToolStripMenuItem menu) {
      base.BuildEditMenuItems(menu);
    }

    /// <summary>
    /// Builds the File menu entirely here, without calling base, so the order of the calls is the
    /// order of the menu. The recent files and recent projects submenus each get a manage command,
    /// a separator, and then the open-recent command that lists the entries.
    /// </summary>
    protected override void BuildFileMenuItems(ToolStripMenuItem menu) {    
      new FileGettingStartedCommand().AddTo(this, menu);
      new FileNewProjectCommand().AddTo(this, menu);
			new ProjectRunDiffCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      new FileOpenCommand().AddTo(this, menu);

      // The test-folders menu is added only in builds that are not Final, matching the bug-report
      // task on the start page.
      if (GlobalVariables.ReleaseStatus != ReleaseStatus.Final) {
        BuildMainTestFoldersMenu(menu);
      }

      Command.AddSeparatorTo(menu);
			new ProjectPropertiesCommand().AddTo(this, menu);
			new ToolsComputeStatisticsCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
      
      new FileCloseCommand().AddTo(this, menu);
      new FileCloseProjectCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
      new FileSaveCommand().AddTo(this, menu);
      new FileSaveAllCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      new FileExportProjectCommand().AddTo(this, menu);
      new FileSendForReviewCommand().AddTo(this, menu);
      // SupportsBackupsFolder is set in the constructor, so this entry normally appears; a
      // subclass that clears the flag loses it.
      if (SupportsBackupsFolder)
        new MenuBackupsCommand().AddTo(this, menu);

      Command.AddSeparatorTo(menu);
      new MenuSendToCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      ToolStripMenuItem rf = new MenuRecentFilesCommand().AddMenuTo(this, menu);
      new ToolsManageRecentFilesCommand().AddTo(this, rf);
      Command.AddSeparatorTo(rf);
      new FileOpenRecentFileCommand().AddTo(this, rf);

      ToolStripMenuItem rp = new MenuRecentProjectsCommand().AddMenuTo(this, menu);
      new ToolsManageRecentProjectsCommand().AddTo(this, rp);
      Command.AddSeparatorTo(rp);
      new FileOpenRecentProjectCommand().AddTo(this, rp);

      Command.AddSeparatorTo(menu);
      new FileExitCommand().AddTo(this, menu);
    }

    /// <summary>
    /// Termbase entries depend on SupportsTermbase, which the constructor copies from LingoProject,
    /// so the View menu, the Tools menu and the standard toolbar all show or hide them together.
    /// </summary>
    protected override void BuildViewMenuItems(ToolStripMenuItem menu) {
      BuildToolbarsMenu(menu);
      Command.AddSeparatorTo(menu);

      new ViewOpenFileListCommand().AddTo(this, menu);
      if (SupportsTermbase) {
        new ViewOpenTermbasePaneCommand().AddTo(this, menu);
      }
      new ViewOpenSuggestionsPaneCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      new ViewTogglePreviewModeCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      new ViewOpenStartPageCommand().AddTo(this, menu);
      new ViewOpenOutputCommand().AddTo(this, menu);
      if (SupportsBackupsFolder)
        new ViewOpenBackupsFolderPaneCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);

      new ViewToggleShowInfoBarCommand().AddTo(this, menu);
      new ViewToggleShowStatusBarCommand().AddTo(this, menu);
    }

    /// <summary>
    /// Hyphenation and termbase groups each add their own leading separator, so a hidden group
    /// leaves no empty separator behind.
    /// </summary>
    protected override void BuildToolsMenuItems(ToolStripMenuItem menu) {
      new ToolsSpellCheckWhileTypingCommand().AddTo(this, menu);
      new ToolsSpellCheckIgnoredWordsDialogCommand().AddTo(this, menu);
      if (SupportsHyphenation) {
        Command.AddSeparatorTo(menu);
        new ToolsHyphenatePaneCommand().AddTo(this, menu);
        new ToolsHyphenateEditRulesCommand().AddTo(this, menu);
      }

      if (SupportsTermbase) {
        Command.AddSeparatorTo(menu);
        new ToolsManageTermbasesCommand().AddTo(this, menu);
        new ToolsLaunchAlignCommand().AddTo(this, menu);
      }

      Command.AddSeparatorTo(menu);
      new ToolsOptionsCommand().AddTo(this, menu);
    }

    /// <summary>
    /// Virtual, so a subclass can replace the whole Translation Memory menu. Items are added to the
    /// menu item returned by AddTo on the main menu strip.
    /// </summary>
    protected virtual void BuildTranslationMemoryMenu(MenuStrip mainmenu) {
      var menu = new MenuTranslationMemoryCommand().AddTo(this, mainmenu);
			new EditInsertTranslationMoveDownCommand().AddTo(this, menu);
			new EditInsertTranslationMoveNextCommand().AddTo(this, menu);
			new EditInsertTranslationMoveUpCommand().AddTo(this, menu);
			Command.AddSeparatorTo(menu);
			new ToolsUploadTermbaseTermCommand().AddTo(this, menu);
			new ToolsQuickAddTermbaseTermsCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
			new EditCopySourceCommand().AddTo(this, menu);
			new EditRetrieveTagCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
      new EditDatabaseCommand().AddTo(this, menu);
			new ToolsInstallDatabaseCommand().AddTo(this, menu);
			new ToolsPickProviderCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
			new ToolsSuggestProjectStringsCommand().AddTo(this, menu);
			new ToolsUploadStringsCommand().AddTo(this, menu);
			Command.AddSeparatorTo(menu);
			new ToolsImportTMXCommand().AddTo(this, menu);
      new ToolsExportTMXCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
			new FileCreateBundleCommand().AddTo(this, menu);
      new FileMergeBundleCommand().AddTo(this, menu);
    }

    /// <summary>
    /// The order of these calls is the order of the top-level menus; the Translation Memory menu
    /// sits between Edit and View.
    /// </summary>
    protected override void BuildMainMenu(MenuStrip menu) {
      BuildFileMenu(menu);
      BuildEditMenu(menu);
      BuildTranslationMemoryMenu(menu);
      BuildViewMenu(menu);
      BuildToolsMenu(menu);
      BuildWindowMenu(menu);
      BuildDebugMenu(menu);
      BuildHelpMenu(menu);
    }

    /// <summary>
    /// The focus command is placed before the base debug items and the translate-selection command
    /// after them.
    /// </summary>
    protected override void BuildDebugMenuItems(ToolStripMenuItem menu) {
      new DebugFocusCommand().AddTo(this, menu);
      Command.AddSeparatorTo(menu);
      base.BuildDebugMenuItems(menu);      
      Command.AddSeparatorTo(menu);

			new EditTranslateSelectionCommand().AddTo(this, menu);
		}

    /// <summary>
    /// Backing field for the one open project; null while none is open.
    /// </summary>
    private LingoProject mProject;
    protected LingoProject Project {
      get { return mProject; }
      // Assigning the same instance does nothing. A new non-null project copies its source and
      // target languages into the termbase admin controller when that controller exists. Assigning
      // null leaves the controller's languages as they were.
      set {
        if (mProject == value) return;
        mProject = value;

        if (TermbaseAdminController != null && mProject != null) {
          TermbaseAdminController.LeftLanguage = mProject.SourceLanguage;
          TermbaseAdminController.RightLanguage = mProject.Language;
        }
      }
    }

    /// <summary>
    /// Fixed name of the registry root under which this editor's settings are kept.
    /// </summary>
    public override string RegistryRoot { 
			[DebuggerStepThrough]
      get { 
        return "LingoMdiEditor"; 
      }
    }

    public override IUrl BackupsFolder { 
      get {
        // With no project open the base folder is used; otherwise backups go to a "Backups" folder
        // under the project's BaseUrl.
        if (Project == null) return base.BackupsFolder;
        return Project.BaseUrl.AddFolder("Backups"); 
      } 
    }

    /// <summary>
    /// Without LingoAdminController the getter returns 100 and the private setter drops the value,
    /// so LoadSettings cannot change it in that state.
    /// </summary>
    public int AcceptFuzzyThreshold {
      get { return LingoAdminController == null ? 100 : LingoAdminController.AcceptFuzzyThreshold; }
      private set { if (LingoAdminController == null) return; LingoAdminController.AcceptFuzzyThreshold = value; }
    }

    protected int SuggestionThreshold {
      // Same pattern as AcceptFuzzyThreshold, with 0 as the value when there is no controller.
      get { return LingoAdminController == null ? 0 : LingoAdminController.SuggestionThreshold; }
      set { if (LingoAdminController == null) return; LingoAdminController.SuggestionThreshold = value; }
    }

    protected bool AcceptSegments {
      // Same pattern again, with true when there is no controller.
      get { return LingoAdminController == null ? true : LingoAdminController.AcceptSegments; }
      set { if (LingoAdminController == null) return; LingoAdminController.AcceptSegments = value; }
    }

    /// <summary>
    /// Sets the feature flags that the menu and toolbar builders later test, registers the pane
    /// view controller for contained editors, and fills in the test folder settings used by the
    /// non-Final test-folders menu.
    /// </summary>
    public LingoMdiEditor() {
      Win32Identifier = "b3-is-madcap-lingo";

      SupportsTranslationMemory = true;
      // Termbase support comes from LingoProject rather than being fixed here, so it drives every
      // SupportsTermbase branch in this class.
      SupportsTermbase = LingoProject.SupportsTermbase;
      SupportsPackaging = true;
      SupportsBackupsFolder = true;
      SupportsSourceControl = true;
      SupportsFind = true;
      SupportsFindInFiles = true;
      ResponderControllers.Add(new LingoEditorPaneViewController(this));
      CanUseRibbons = true;

      TestFolders = new StringList() {
        "R:/TELTATRO/Source.Net/Applications/App.Catapult/TestFolder"
      };

      TestFolderPattern = "*.test;*.flprj";
      TestFilePattern = "*.flprj;*.blprj";

      // The application icon is fetched from the shared resources through the Resources type.
      Icon = ApplicationResources.Shared.GetSharedIcon(typeof(Resources), "Application.Icon");
    }

    public override void Init() {
      // The help system is loaded and its feedback settings read only when the manual resource
      // exists; otherwise HelpViewer keeps its previous value.
      Url resource = new Url("resources:Lingo.mchelpf/Manual.mchelp");
      if (resource.DoesFileExist()) {        
        var help = new HelpSystem();
        help.Load(resource);
        help.GetFeedbackSettings();
        HelpViewer = help;
      }

      // HelpViewer is assigned before base.Init runs.
      base.Init();
    }
    
    /// <summary>
    /// A file may be replaced only if the base class allows it and its extension is in neither the
    /// fixed list nor OfficeDocumentExtensionList; matching either list forbids replacement.
    /// </summary>
    protected override bool AllowReplaceFile(IUrl url) {
      return base.AllowReplaceFile(url) && 
      !url.HasExtensionIn("dita;ditatop;ditacon;ditatas;ditaref;htm;html;flmsp;flsnp;blmsp;blsnp;flpgl;blpgl") &&
      !url.HasExtensionIn(LingoProject.OfficeDocumentExtensionList);
    }

    protected override void AddDefaultPanes(IPaneDock podDock) {
      // Every default layout gets the project file list pane in addition to the base panes.
      base.AddDefaultPanes(podDock);
      InstallProjectFileListPane(podDock);
    }

    protected override IPaneView NewPaneView(Pane pane) {
      // The "FileList" pane gets its view here; every other pane name goes to the base class.
      if (pane.Name == "FileList")
        return NewFileListPaneView(pane);

      return base.NewPaneView(pane);
    }
    
    /// <summary>
    /// Sets the pane's title and image and returns a LingoFileBrowser built on the current Project,
    /// which may be null when no project is open.
    /// </summary>
    protected IPaneView NewFileListPaneView(Pane pane) {
      pane.Title = "File List";
      pane.Image = new ViewOpenFileListCommand().Image;
      ILingoProjectTool pv = null;
      if (pv == null) {
        pv = new LingoFileBrowser(Project);
      } else {
        pv.Open(Project);
      }
      return pv as IPaneView;
    }

    /// <summary>
    /// Builds a tabbed pane named "FileList", docked left and 320 wide. It returns whatever
    /// InstallPane returns, so callers should use that result rather than the local object.
    /// </summary>
    protected Pane InstallProjectFileListPane(IPaneDock podDock) {
      string name = "FileList";
      Pane pv = new Pane();
      pv.Name = name;
      pv.PaneStyle = PaneStyle.Tabbed;
      pv.Dock = DockStyle.Left;
      pv.Width = 320;

      return podDock.InstallPane(pv);
    }
    
    public override void LoadPaneView(Pane pane) {
      // A pane named "Dictionary" is left without a view; every other pane is loaded by the base
      // class.
      if (pane.Name == "Dictionary") {
        return; // do not load for Lingo
      }
      base.LoadPaneView(pane);
    }

    /// <summary>
    /// Standard toolbar items in display order; the termbase button depends on SupportsTermbase, as
    /// in the View menu.
    /// </summary>
    protected override void BuildStandardToolStripItems(ToolStrip strip) {
      new ViewOpenStartPageCommand().AddTo(this, strip);
      Command.AddSeparatorTo(strip);
      new FileNewProjectCommand().AddTo(this, strip);
      new FileOpenCommand().AddTo(this, strip);
      new FileSaveCommand().AddTo(this, strip);
      new FileSaveAllCommand().AddTo(this, strip);
      new MenuSendToCommand().AddTo(this, strip);
      Command.AddSeparatorTo(strip);
      new ProjectPropertiesCommand().AddTo(this, strip);
      new ViewOpenFileListCommand().AddTo(this, strip);
      if (SupportsTermbase) {
        new ViewOpenTermbasePaneCommand().AddTo(this, strip);
      }
      Command.AddSeparatorTo(strip);
      new EditCutCommand().AddTo(this, strip);
      new EditCopyCommand().AddTo(this, strip);
      new EditPasteCommand().AddTo(this, strip);
      new EditDeleteCommand().AddTo(this, strip);
      Command.AddSeparatorTo(strip);
      new EditUndoCommand().AddTo(this, strip);
      new EditRedoCommand().AddTo(this, strip);
    }

    protected override void BuildToolStrips() {
      base.BuildToolStrips();      
    }

    /// <summary>
    /// Null when no project is open; otherwise the registry comes from the project.
    /// </summary>
    public Registry GetProjectRegistry() {
      if (Project == null) return null;
      return Project.GetProjectRegistry();
    }

    /// <summary>
    /// Recent files are stored per project in a "RecentFiles" subkey of the project registry, so
    /// there is no recent-files registry while no project is open.
    /// </summary>
    protected override Registry GetRecentFilesRegistry() {
      if (Project == null) return null;
      return new Registry(GetProjectRegistry(), "RecentFiles");
    }

    /// <summary>
    /// Open documents are remembered per project in an "OpenDocuments" subkey, so each project
    /// restores its own set.
    /// </summary>
    protected override Registry GetOpenDocumentsRegistry() {
      if (Project == null) return null;
      return new Registry(GetProjectRegistry(), "OpenDocuments");
    }

    protected override void LoadSettings() {
      base.LoadSettings();

      // Each current value is passed as the default, so a missing key leaves the value unchanged.
      // When LingoAdminController is null the getters give 0, 100 and true and the setters ignore
      // whatever is read.
      SuggestionThreshold = Registry.GetInt("TM/SuggestionThreshold", SuggestionThreshold);
      AcceptFuzzyThreshold = Registry.GetInt("TM/AcceptFuzzyThreshold", AcceptFuzzyThreshold);
      AcceptSegments = Registry.GetBool("TM/Accept", AcceptSegments);
    }

    /// <summary>
    /// Adds the "Suggestions" and "Dictionaries" pages after the base pages.
    /// </summary>
    protected override void LoadOptionsDialog(PropertiesDialog dialog) {
      base.LoadOptionsDialog(dialog);
      var page = new TranslationMemoryOptionsDialogPage();
      page.HelpSystemCSHID = "CSHXXX";
      dialog.AddPage(page, "Suggestions");

      var tbpage = new DictionaryDialogPage();
      tbpage.HelpSystemCSHID = "CSHXXX";
      dialog.AddPage(tbpage, "Dictionaries");
    }

    protected override void SaveSettings() {
      base.SaveSettings();

      // Writes the same three keys that LoadSettings reads, so the values survive a restart.
      Registry.Set("TM/SuggestionThreshold", SuggestionThreshold);
      Registry.Set("TM/AcceptFuzzyThreshold", AcceptFuzzyThreshold);
      Registry.Set("TM/Accept", AcceptSegments);
    }

    public object LookupInheritedFileProperty(IUrl file, string prop) {
      // Null when no project is open; otherwise the project answers.
      if (Project == null) return null;
      return Project.LookupInheritedFileProperty(file, prop);
    }

    /// <summary>
    /// Returns true immediately when nothing is open. Returns false when the user cancels the save
    /// prompt, and then nothing is closed. Otherwise every contained editor is closed before the
    /// project itself.
    /// </summary>
    public override bool CloseCurrentProject() {
      if (Project == null) return true;
      if (!SaveDirtyContainedEditors())     // cancel pressed
        return false;

      CloseAllContainedEditors(); // i.e. none left
      CloseProject();
      return true;
    }

    protected override void CloseProject() {
      if (Project == null) return;

      // Base cleanup runs first. DetachFromRfs dereferences Project, so it must come before the
      // project is disposed and set to null.
      base.CloseProject();

      DetachFromRfs();

      // Project is checked again after the base call and detaching, before it is disposed and
      // cleared through the property setter.
      if (Project != null) {
        Project.Dispose();
        Project = null;
      }
      // Clearing CurrentUrl means the same project file is no longer treated as already open by
      // OpenContainedEditor.
      CurrentUrl = null;
    }

    /// <summary>
    /// The source url must be read before CloseProject sets Project to null. The project is then
    /// reopened through the recent-project command, which takes the full open path again.
    /// </summary>
    protected void ReloadProject() {
      IUrl url = Project.SourceUrl;
      CloseProject();

      FileOpenRecentProjectCommand cmd = new FileOpenRecentProjectCommand();
      cmd.DefaultArgument = url;
      CommandRouter.TryInvoke(this, this, cmd);
    }

    public override IProject GetCurrentProject() {
      if (Project == null) return null;
      return Project;
    }

    /// <summary>
    /// The dialog offers only project files. FilterIndex is one-based, so 1 selects the "Lingo
    /// Projects" filter.
    /// </summary>
    protected override void InitOpenFileDialog(OpenFileDialog dlg) {
      dlg.Filter = "";
      Dialog.AddFilterExtensionList(dlg, "Lingo Projects", LingoProject.ExtensionList);
      dlg.FilterIndex = 1;
      dlg.RestoreDirectory = true;
    }

    /// <summary>
    /// Urls that need special handling are converted before opening. The translation memory's
    /// connection url is opened as "lidb". A movie file is played in its own MoviePlayer editor,
    /// and null is returned because nothing remains for this shell to open. A movie asked for as
    /// "text" or "xml" goes on to the base class instead.
    /// </summary>
    protected override IUrl OpenConvertedUrl(IUrl url) {
      if (TranslationMemory != null && url.Equals(TranslationMemory.ConnectionUrl)) {
        Url editUrl = url.ToUrl();
        editUrl.OpenAs = "lidb";
        return editUrl;
      }
      if (url.HasExtensionIn("mcmovie;mcmoviesys") && url.OpenAs != "text" && url.OpenAs != "xml") {
        MoviePlayer mp = new MoviePlayer();
        mp.StartUpUrl = url;
        Application.Shared.RunEditor(mp);
        return null;
      }
      return base.OpenConvertedUrl(url);
    }

    /// <summary>
    /// Tries the editor factories in a fixed order and returns the first non-null result. Project
    /// urls come first, then reports, then databases. With a project open, the chain continues with
    /// project editors, text editors, images, plain text when OpenAs is "text", and log files,
    /// before the base default.
    /// </summary>
    protected override Editor NewContainedEditor(IUrl url) {
      // A url tagged with a LingoProject, as OpenContainedEditor and OnProjectPropertiesCommand
      // produce, opens the project editor built on the current Project, not on the tag's object.
      if (url.Tag is LingoProject && url.HasExtensionIn(LingoProject.Extension)) 
        return new LingoProjectEditor(Project);

      if (Project != null && Project.SourceUrl.Equals(url))
        return new LingoProjectEditor(Project);

      // Either an explicit "html" request or the project's own report url tries the report viewer.
      // If the viewer declines, the chain continues.
      if (url.OpenAs == "html" || (Project != null && Project.HasReport && Project.ReportUrl.Equals(url))) {
        Editor reportEd = LingoReportViewer.CreateEditor(url, Project);
        if (reportEd != null) return reportEd;
      }

      Editor ed = LingoDatabaseEditor.CreateEditor(url);
      if (ed != null) return ed;

      // Without a project only the project-independent factories above are tried before the base
      // default.
      if (Project == null)
        return base.NewContainedEditor(url);

      Editor lingoEd = LingoEditor.CreateEditor(url, Project);
      if (lingoEd != null) return lingoEd;

      Editor lingoTextEd = LingoTextEditor.CreateEditor(url, Project);
      if (lingoTextEd != null) return lingoTextEd;

      Editor imageEditor = ImageViewer.CreateEditor(url);
      if (imageEditor != null) return imageEditor;

      if (url.OpenAs == "text") {
        var codeEd = new CodeEditor();
        codeEd.CurrentUrl = url;
        if (codeEd != null) return codeEd;
      }

      Editor logFileEditor = LogFileViewer.CreateEditor(url);
      if (logFileEditor != null) return logFileEditor;

      return base.NewContainedEditor(url);
    }

    protected override void OnAfterRootEditorLaunched() {
      base.OnAfterRootEditorLaunched();

      // GetCommandLineArgs includes the program path as its first element, so a length below 2
      // means no arguments were given. The start page and wizard appear only then, and only if no
      // StartUpUrl was set.
      String[] args = Environment.GetCommandLineArgs();
      if (args.Length < 2 && StartUpUrl == null) {
        // Open Start Page
        ViewOpenStartPageCommand startPage = new ViewOpenStartPageCommand();
        CommandRouter.TryInvoke(this, this, startPage);
        // The wizard is shown unless a shared registry flag has been set to false; the flag
        // defaults to true.
        bool doStartUp = Registry.SharedMadCap.GetBool("UI/ShowOnce/StartUp/DisplayWizard", true);
        if (doStartUp) {
          //Opens Welcome Wizard
          FileGettingStartedCommand cmd = new FileGettingStartedCommand();
          CommandRouter.TryInvoke(this, this, cmd);
        }   
      }
    }

    /// <summary>
    /// Routes each url in order. Explicit view modes, the project's own source and report urls,
    /// tagged project urls and database files open directly. The translation memory url opens after
    /// a schema check. Any other project file switches projects. Every remaining url is mapped to
    /// its target-language counterpart when a project is open.
    /// </summary>
    public override bool OpenContainedEditor(IUrl url) {
      if (url.OpenAs == "helptopic" || url.OpenAs == "html" || url.OpenAs == "text" || url.OpenAs == "fixxml")
        return base.OpenContainedEditor(url);

      if (Project != null && Project.SourceUrl.Equals(url))
        return base.OpenContainedEditor(url);

      if (Project != null && Project.ReportUrl.Equals(url))
        return base.OpenContainedEditor(url);

      if (url.HasExtensionIn(LingoProject.ExtensionList) && url.Tag is LingoProject) 
        return base.OpenContainedEditor(url);

      if (url.HasExtensionIn("litdb;lidb")) 
        return base.OpenContainedEditor(url);

      if (TranslationMemory != null && url.Equals(TranslationMemory.ConnectionUrl)) {
        // A null result from CheckSchema returns true without opening anything. Otherwise the
        // connection url from TranslationMemory is opened, not the url passed in.
        if (CurrentProviderDialog.CheckSchema(TranslationMemory, this) == null) return true;
        return base.OpenContainedEditor(TranslationMemory.ConnectionUrl);
      }

      if (url.HasExtensionIn(LingoProject.ExtensionList)) {
        // Opening the project that is already current counts as success and changes nothing.
        if (url.Equals(CurrentUrl)) return true;

        // Unsaved editors are handled before the lock, so cancelling leaves the current project
        // and its editors untouched.
        if (!SaveDirtyContainedEditors()) return false; // cancel pressed

        // The new file is locked before the old project is closed. If the lock fails, the current
        // project stays open and the failure is reported.
        if (!LockProject(url)) {
          UA.Format("The project {0} is already open in another application.", url.ToUIString());
          UA.ReportException();
          return false;
        }

        CloseProject();
        CloseAllContainedEditors();

        try {
          // The project is created and possibly upgraded in a local variable. Project is assigned
          // only after both succeed, so a failure or cancel never leaves a half-opened project in
          // Project.
          var p = LingoProject.Create(url);
          p.ExecContext = ExecContext;
          // Before the upgrade dialog runs, each office document among the target files is
          // checked. A document outside WordDocumentExtensionList is skipped when a companion url
          // formed with AddExtension("xml") exists. Every other document is passed to
          // LackingOffice, and a true result stops the open with false. The finally block disposes
          // the dialog on every exit, including these early returns.
          if (p.NeedsFormatUpdate) {
            var dlg = new UpgradeProjectFormatDialog(AssureTranslationMemoryProvider());
            try {
              var officeDoes = p.TargetProjectFiles.Where(o => o.HasExtensionIn(LingoProject.OfficeDocumentExtensionList));
              foreach(var f in officeDoes) {
                if (!f.HasExtensionIn(LingoProject.WordDocumentExtensionList)) {
                  var x = f.AddExtension("xml");
                  if (x.DoesFileExist()) continue;
                }
                if (dlg.LackingOffice(f)) return false;
              }
              dlg.Project = p;
              DialogResult rslt = dlg.Run(this);
              // Cancelling the upgrade reports the failure and returns false; Project has not been
              // assigned at that point.
              if (rslt == DialogResult.Cancel) {
                UA.ReportException("Did not update the Lingo project for use with this version.", "Project Update Failure");
                return false;
              }
            } finally {
              if (dlg != null) dlg.Dispose();
            }
          }
          Project = p;
        } catch(Exception ex) {
          UA.ReportException(ex.Message);
          return false;
        }

        // File watching is attached only after Project is set, because AttachToRfs reads
        // Project.RootRfs and Project.BaseUrl.
        AttachToRfs();

        AddRecentProject(url);
        CurrentUrl = url;
        OnOpened();

        // The copy of the url is tagged with the new project, so the tagged-project branches above
        // and in NewContainedEditor pick the project editor for it.
        Url target = new Url(url);
        target.Tag = Project;
        base.OpenContainedEditor(target);  // to open the Project Properties view
        return true;
      }
     
      // With no project open, other urls go to the base class unchanged.
      if (Project == null) return base.OpenContainedEditor(url);
        
      // With a project open, the url is replaced by the project's target url before opening.
      IUrl targetUrl = Project.GetTargetUrl(url);
      return base.OpenContainedEditor(targetUrl);
    }

    protected override bool OnViewOpenSelectionCommand(CommandContext cc) {
      // Only the execution pass is checked; the update pass goes straight to the base class.
      if (!cc.InUpdate) {
        Url url = cc.Argument as Url;
        // A url marked "fixxml" is opened with OpenEditorForUrl and the base handler is skipped.
        if (url != null && url.OpenAs == "fixxml") { // generated output that failed schema validation, always open as text
          OpenEditorForUrl(url);
          return true;
        }
        // An XML file is parsed up front. An XmlException is reported with the file name and
        // parser message, the command is marked Aborted, and true is returned without calling the
        // base class.
        if (url != null && XmlDocumentWrapper.IsXmlFile(url)) { // generated by xsl: always check wellformedness
          try {
            var doc = new XDocument();
            doc.Load(url);
          } catch(System.Xml.XmlException e) {
            if (!cc.InUpdate) {
              UA.Format("{0} contains invalid XML and cannot be opened.\n\n{1}", url.Name, e.Message);
              UA.ReportException();
              cc.Aborted = true;
            }
            return true;
          }      
        }
      }
      return base.OnViewOpenSelectionCommand(cc);
    }
    
    /// <summary>
    /// Subscribes to the project's file system events and starts watching its BaseUrl. It then
    /// lowers each disable counter by one, never below zero. This balances the increments in
    /// DetachFromRfs: after one detach both counters are 1, and the next attach brings them back to
    /// 0.
    /// </summary>
    protected void AttachToRfs() {
      Project.RootRfs.FileSystemChangedOutside += OnFileSystemChangedOutside;
      Project.RootRfs.FileSetEvent += OnFileSetEvent;
      Project.RootRfs.StartWatchingRoot(Project.BaseUrl, true);
      if (Project.RootRfs.DisableFileSetEvents > 0) Project.RootRfs.DisableFileSetEvents--;
      if (Project.RootRfs.DisableWatching > 0) Project.RootRfs.DisableWatching--;
    }

    /// <summary>
    /// Raises both disable counters before unsubscribing and stopping the watcher, so no file set
    /// event or watch callback is handled while detaching. AttachToRfs lowers them again.
    /// </summary>
    protected void DetachFromRfs() {
      Project.RootRfs.DisableFileSetEvents++;
      Project.RootRfs.DisableWatching++;
      Project.RootRfs.FileSystemChangedOutside -= OnFileSystemChangedOutside;
      Project.RootRfs.FileSetEvent -= OnFileSetEvent;
      Project.RootRfs.StopWatchingRoot(Project.BaseUrl);
    }

    public override void OpenLogEntry(LogEntry e) {
      // Log entries whose file does not exist are left to the base class.
      Url url = new Url(e.File);
      if (url == null || !url.DoesFileExist()) {
        base.OpenLogEntry(e);
        return;
      }

      // "Segmenter" entries pass the file to a bug-report command instead of opening it. "Project
      // Copier" entries and every other subsystem open the file as text.
      switch (e.Subsystem) {
        case "Project Copier":
          url.OpenAs = "text";
          break;

        case "Segmenter":
          DebugReportBugCommand bugCmd = new DebugReportBugCommand(url);
          CommandRouter.TryInvoke(this, this, bugCmd);
          return;

        default:
          url.OpenAs = "text";
          break;
      }

      Open(url);
    }

		/// <summary>
		/// Enabled only when a translation memory exists. Executing opens its connection url, which
		/// OpenContainedEditor routes through the schema-check branch.
		/// </summary>
		protected bool OnEditDatabaseCommand(CommandContext cc) {
			if (cc.InUpdate) {
				cc.Enabled = TranslationMemory != null;
				return true;
			}
			OpenContainedEditor(TranslationMemory.ConnectionUrl);
			return true;
		}

    protected bool OnFileExportProjectCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // The caption and tooltip include the project's ExportApplicationName, and they are set
        // only when export is possible.
        if (Project == null || !Project.CanExport)
          cc.Enabled = false;
        else {
          cc.Enabled = true;
          cc.Caption = String.Format("Export to {0}...", Project.ExportApplicationName); 
          cc.ToolTipText = String.Format("Export translated files back to {0}", Project.ExportApplicationName);
        }
        
        return true;
      }

      // If this editor is modified, the user chooses. Cancel aborts, Yes saves and aborts if the
      // save fails, and No continues without saving. Contained editors are saved afterwards, and
      // refusing that also aborts.
      if (Modified != 0) {
        DialogResult saveRslt = SaveBeforeClose();
        if (saveRslt == DialogResult.Cancel) {
          cc.Aborted = true;
          return true;
        } else if (saveRslt == DialogResult.Yes) {
          if(!Save()) {
            cc.Aborted = true;
            return true;
          }
        }
      }
      if (!SaveDirtyContainedEditors(true, false)) {
        cc.Aborted = true;
        return true;
      }
      // The tag dialog appears only when the project uses at least one tag set. Cancel marks the
      // command Failed. OK runs a FileTagUpdaterController in a progress dialog, and if that
      // progress dialog does not return OK the export stops without marking Failed. Any other
      // result continues to the export.
      if (Project.UsedTagSets.Count() > 0) {
        using (PostExportFileTagDialog dialog = new PostExportFileTagDialog(Project)) {
          DialogResult rslt = dialog.Run(this);
          if (rslt == DialogResult.Cancel) {
            cc.Failed = true;
            return true;
          } else if (rslt == DialogResult.OK) {
            FileTagUpdaterController cntrl = new FileTagUpdaterController(Project,
                                                            dialog.NewTagSettings);
            ThreadProgressDialog progressDlg = new ThreadProgressDialog();
            try {
              progressDlg.Controller = cntrl;
              DialogResult progressRslt = progressDlg.Run(this);
              if (progressRslt != DialogResult.OK) return true;
            } finally {
              if (progressDlg != null) progressDlg.Dispose();
            }
          }
        }
      }
      // The scan stops at the first file whose status code is "untranslated" and that has more
      // than zero segments. For example, an untranslated file with zero segments does not clear
      // allTranslated.
      bool allTranslated = true;
      foreach (var file in Project.CollectFiles()) {
        var ts = Project.GetTranslationStatus(file);
        var wc = Project.LookupSegmentCount(file);
        if (ts.Code == "untranslated" && wc > 0) {
          allTranslated = false;
          break;
        }
      }
      // The warning appears only if some file is untranslated and a shared registry flag, which
      // defaults to true, has not been cleared. Cancelling it marks the command Failed.
      if (!allTranslated && Registry.SharedMadCap.GetBool("UI/ShowOnce/Warning/Export", true)) {
        using (ExportProjectWarningDialog warningDlg = new ExportProjectWarningDialog()) {
          DialogResult warningRslt = warningDlg.Run(this);
          if (warningRslt == DialogResult.Cancel) {
            cc.Failed = true;
            return true;
          }
        }
      }
      // Cancelling the export dialog marks the command Failed. Every path returns true, so the
      // command counts as handled.
      using (ExportProjectDialog dialog = new ExportProjectDialog()) {
        dialog.Project = Project;
        DialogResult rslt = dialog.Run(this);
        if (rslt == DialogResult.Cancel) {
          cc.Failed = true;
          return true;
        }
        else
          return true;

      }
    }

    protected bool OnFileSendForReviewCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // Enabled whenever a project is open. The execution pass saves editors first and aborts if
        // the user cancels.
        cc.Enabled = Project != null;        
        return true;
      }

      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }

      // Collects the XHTML files anywhere under the project's target folder. An empty list is
      // reported and marks the command Failed before the wizard opens.
      UrlList fileList = FileSystem.Shared.CollectFiles(Project.TargetFolder, Url.ExtensionListToPatternList(FileExtensions.XhtmlFile), FileTreeOperation.AllChildrenOnly);
      if (fileList.Count == 0) {
        UA.ReportException("The current project contains no HTML files.");
        cc.Failed = true;
        return true;
      }

      using (SaveFilesForReviewWizardDialog wizard = new SaveFilesForReviewWizardDialog(Project)) {
        wizard.ProjectFiles = fileList;
        DialogResult wizardRslt = wizard.Run(this);
        if (wizardRslt == DialogResult.Cancel) {
          cc.Failed = true;
          return true;
        }
      }
      return true;
    }

    /// <summary>
    /// Runs in two stages. The wizard's choices are copied into locals before the wizard is
    /// disposed, and GenerateDialog then builds the project from those values. A result other than
    /// OK in either dialog aborts the command.
    /// </summary>
    protected bool OnFileNewProjectCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = true;
        cc.ToolTipText = "Create a new Lingo project";
        return true;
      }

      string sourceLanguage;
      string targetLanguage;
      UrlList sourceFiles;
      string folder;
      string name;
      string officeMLFile;
      IUrl flareTargetFile = null;
      bool replaceVariables = false;
      bool useTM = false;

      using (NewProjectWizardDialog dlg = new NewProjectWizardDialog()) {
        dlg.Caller = this;
        DialogResult rslt = dlg.Run(this);
        if (rslt != DialogResult.OK) {
          cc.Aborted = true;
          return true;
        }

        sourceLanguage = dlg.SourceLanguage;
        targetLanguage = dlg.TargetLanguage;
        sourceFiles = dlg.SourceFiles;
        folder = dlg.Folder;
        name = dlg.Name;
        officeMLFile = dlg.OfficeMLFile;
        useTM = dlg.UseTranslationMemory;
        replaceVariables = dlg.ReplaceVariables;
        // The target file is read from the wizard only when variable replacement was chosen;
        // otherwise it stays null and GenerateDialog keeps its own value.
        if (replaceVariables) flareTargetFile = dlg.FlareTargetFile;
      }

      using (GenerateDialog nwdlg = new GenerateDialog(sourceLanguage, targetLanguage,
                                                     sourceFiles, folder, name, officeMLFile)) {
        nwdlg.ReplaceVariables = replaceVariables;
        if (flareTargetFile != null)
          nwdlg.FlareTargetFile = flareTargetFile;
        // A translation memory provider is requested only when the user opted in; otherwise
        // GenerateDialog receives null.
        if (!useTM) nwdlg.TranslationMemory = null;
        else nwdlg.TranslationMemory = AssureTranslationMemoryProvider();

        DialogResult rslt = nwdlg.Run(this);
        if (rslt != DialogResult.OK) {
          cc.Aborted = true;
          return true;
        }
        IUrl url = nwdlg.NewProjectUrl;
        CloseProject(); // before we create the new project so the copier has access to the tagsets etc
        Open(url);
        return true;
      }
    }

    protected bool OnFileGettingStartedCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = true;        
        return true;
      }

      // The wizard receives the same filtered recent-projects list as the start page; its result
      // is not used.
      UrlList recentProjects = GetStartPageUrls();
      using (GettingStartedWizardDialog dlg = new GettingStartedWizardDialog(recentProjects)) {
        dlg.Run(this);
      }
      return true;
    }
    
    protected virtual bool OnProjectChangeLanguagesCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null;
        return true;
      }

      // Any dialog result other than OK marks the command Aborted.
      using (var dlg = new ChangeProjectLanguagesDialog(Project)) cc.Aborted = dlg.Run(this) != DialogResult.OK;
      return true;
    }

    protected virtual bool OnFileCreateBundleCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null;
        return true;
      }
      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }
      // Runs only after dirty editors are saved. The dialog gets the project and the current
      // TranslationMemory, and any result other than OK marks the command Aborted.
      using (var dlg = new BundleCreatorProgressDialog(Project, TranslationMemory))
        cc.Aborted = dlg.Run(this) != DialogResult.OK;
      return true;
    }

    /// <summary>
    /// Brings the translations of a returned bundle (a zip BundleCreatorController wrote) back
    /// into the project; the open editors are closed first, so none holds a file the merge rewrites.
    /// </summary>
    protected virtual bool OnFileMergeBundleCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null;
        return true;
      }
      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }
      // Only .zip files are offered. Cancelling the picker aborts before any editor is closed.
      using (var open = new OpenFileDialog { Title = "Merge a bundle", Filter = "Lingo bundles (*.zip)|*.zip" }) {
        if (open.ShowDialog(this) != DialogResult.OK) {
          cc.Aborted = true;
          return true;
        }
        // Editors are closed only after a file has been chosen, and before the merge dialog runs.
        CloseAllContainedEditors(this);
        using (var dlg = new BundleMergeProgressDialog(Project, new Url(open.FileName)))
          cc.Aborted = dlg.Run(this) != DialogResult.OK;
      }
      return true;
    }

    /// <summary>
    /// Uploads every translated segment of the project to the translation memory, conflicts
    /// handled as the user chooses in ConfirmUploadProjectDialog.
    /// </summary>
    protected virtual bool OnToolsUploadProjectStringsCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // Needs both an open project and a translation memory.
        cc.Enabled = Project != null && TranslationMemory != null;
        return true;
      }
      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }
      using (var confirm = new ConfirmUploadProjectDialog()) {
        if (confirm.Run(this) != DialogResult.OK) {
          cc.Aborted = true;
          return true;
        }
        // The controller gets the project's source and target languages, the memory, and the
        // overwrite mode chosen in the confirm dialog. Upload runs synchronously, so the counts
        // are final when the message is built.
        var upload = new BatchUploadController(Project.SourceLanguage, Project.Language, TranslationMemory, confirm.OverwriteMode);
        upload.TranslationsToUpload = Project.CollectTranslations();
        upload.Upload();
        UA.ConfirmOK(string.Format("Uploaded the project's translations: {0} new, {1} updated, {2} unchanged, {3} in conflict with the TM's and not uploaded.",
          upload.NewCount, upload.UpdatedCount, upload.UnchangedCount, upload.CorrectedCount));
      }
      return true;
    }

    protected virtual bool OnToolsComputeStatisticsCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // Enabled only when LingoAdminController exists, because the execution pass uses it to
        // pick a provider and to reach its TranslationMemory.
        cc.Enabled = Project != null && LingoAdminController != null;
        return true;
      }

      // Either declining to choose a provider or cancelling the save prompt aborts. The provider
      // step comes first because of short-circuit evaluation.
      if (!LingoAdminController.SelectTranslationMemoryProvider() || !SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }

      Url statUrl = Project.ReportUrl.ToUrl();
      // Any earlier report is deleted before gathering starts, so a cancelled run leaves no report
      // behind.
      if (Project.HasReport) FileSystem.Shared.DeleteFile(statUrl, true);

      try {
        XmlDocument report;
        using (GatherStatisticsProgressDialog dlg = new GatherStatisticsProgressDialog(Project, LingoAdminController.TranslationMemory)) {

          dlg.Text = "Gathering Statistics...";
          DialogResult rslt = dlg.Run(this);
          // A cancelled or aborted gathering returns true with no report saved or opened.
          if (rslt == DialogResult.Cancel || dlg.Aborted) { 
            // incomplete stats files are in any case removed
            return true;
          }

          report = dlg.Report;
        }
        // The report is saved as XHTML and opened with OpenAs "html", which OpenContainedEditor
        // passes straight to the base class and NewContainedEditor sends to the report viewer.
        XmlDocumentWrapper.SaveAsXhtml(report, statUrl);
        statUrl.OpenAs = "html";
        OpenContainedEditor(statUrl);
        return true;
      } catch(Exception e) {
        UA.ReportException("Failed to compute statistics for project.\n\n" + e.Message);
      }

      return false;
    }

    /// <summary>
    /// Compares the project with a newer version of its first source project file. Editors are
    /// saved and closed first. The user picks the newer file, optionally sets up variable
    /// substitution, and the diff then runs with file system events suppressed, after which the
    /// project is reloaded and the results shown.
    /// </summary>
    protected bool OnProjectRunDiffCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = (Project != null) && Project.CanDiff;
        return true;
      }

      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }

      CloseAllContainedEditors(this);

      // Needs at least one source project file, since First throws on an empty sequence. newUrl
      // starts equal to the original so the read-only check below examines the original file.
      IUrl orgUrl = Project.SourceProjectFiles.First();
      IUrl newUrl = orgUrl;

      // If the original is read-only, the user can clear the flag or stop; stopping returns true
      // with nothing changed.
      if ( FileSystem.Shared.IsReadOnly(newUrl) ) {
        bool ok = UA.ConfirmOKCancel("The project is set to read-only on disk, possibly indicating that the project hasn't been checked out from source control. Do you want to make all read-only files writable and continue updating the project?");
        if (!ok) return true;
        FileSystem.Shared.SetReadOnly(newUrl, false);
      }

      bool goodName = false;
      // Repeats until the chosen file has the original's name or the user confirms a different
      // one. For example, original "a.x" and chosen "b.x" asks for confirmation, and No shows the
      // picker again. Cancelling the picker ends the command.
      while (!goodName) {
        using (OpenFileDialog dlg = new OpenFileDialog()) {
          Dialog.AddFilterExtension(dlg, "Newer version", orgUrl.Extension);
          dlg.FilterIndex = 0;
          dlg.FileName = orgUrl.Name;
          dlg.RestoreDirectory = true;
          dlg.Multiselect = false;
          // The picker's state is restored and stored under "ProjectDiffPicker", so the next run
          // starts where this one ended.
          Dialog.RestoreNamedFileDialog(dlg, "ProjectDiffPicker");
          DialogResult rslt = dlg.ShowDialog();
          Dialog.StoreNamedFileDialog(dlg, "ProjectDiffPicker");
          if (rslt != DialogResult.OK) return true;
          newUrl = new Url(dlg.FileName);
        }

        goodName = (newUrl.Name == orgUrl.Name);
        if (!goodName) goodName = UA.ConfirmYesNo(String.Format("The file you are updating against {0} doesn't have the same name as the original {1}. Are you sure this is the right one?", newUrl.Name, orgUrl.Name));
      }
      
      bool replaceVariables = false;
      IUrl varOverrideSource = null;

      // Variable substitution is offered only when the newer file's extension is in
      // CatapultProject.AllExtensionList. Cancelling that dialog ends the command.
      if (newUrl.HasExtensionIn(CatapultProjectKit.CatapultProject.AllExtensionList)) {
        using (VariableSubstitutionDialog dlg = new VariableSubstitutionDialog(newUrl)) {
          DialogResult rslt = dlg.ShowDialog();
          if (rslt != DialogResult.OK) return true;
          replaceVariables = dlg.ReplaceVariables;
          varOverrideSource = dlg.ChosenOverrideFile;
        }
      }

      try {
        // The counter is raised before ResetDiffs and lowered in the finally block, so it is
        // restored even on the early return when the diff dialog is cancelled.
        DisableFileSystemEvents++;

        Project.ResetDiffs();

        using (ProjectDiffProgressDialog dlg = new ProjectDiffProgressDialog(Project, newUrl, AssureTranslationMemoryProvider())) {
          dlg.ReplaceVariables = replaceVariables;
          dlg.VariableOverrideSource = varOverrideSource;
          DialogResult rslt = dlg.Run(this);

          if (rslt != DialogResult.OK) return true;

          // Each count uses the plural form unless it is exactly 1. For example, 3 new files gives
          // "Found 3 new files.", 1 gives "Found 1 new file." and 0 gives "Found 0 new files.".
          string fileCountResult = String.Format("Found {0} new files.", dlg.NewFiles);
          if (dlg.NewFiles == 1) fileCountResult = "Found 1 new file.";

          string fileChangedResult = String.Format("Found {0} changed files.", dlg.DiffFiles);
          if (dlg.DiffFiles == 1) fileChangedResult = "Found 1 changed file.";
          
          string indexCountResult = String.Format("Found {0} new index keywords.", dlg.NewIndexEntries);
          if (dlg.NewIndexEntries == 1) indexCountResult = "Found 1 new index keyword.";
          
          string conceptCountResult = String.Format("Found {0} new concepts.", dlg.NewConceptEntries);
          if (dlg.NewConceptEntries == 1) conceptCountResult = "Found 1 new concept.";

          StringBuilder sb = new StringBuilder();
          sb.AppendLine(fileCountResult);
          sb.AppendLine(fileChangedResult);
          sb.AppendLine(indexCountResult);
          sb.AppendLine(conceptCountResult);

          // The project is reloaded from its source url before the summary is shown.
          ReloadProject();
          UA.ConfirmOK(sb.ToString(), "Update Project Results");
        }
      } finally {
        DisableFileSystemEvents--;
      }

      return true;
    }

    protected bool OnProjectPropertiesCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = Project != null;
        return true;
      }

      // The project's source url is tagged with Project, so NewContainedEditor opens the project
      // editor for it. The command is routed to RootEditor.
      Url url = Project.SourceUrl.ToUrl();
      url.Tag = Project;

      FileOpenThisFileCommand cmd = new FileOpenThisFileCommand(url);    
      CommandRouter.TryInvoke(RootEditor, this, cmd);
      return true;
    }

    protected bool OnProjectUpdateTopicsCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // Enabled only when the open project supports keywords.
        cc.Enabled = Project != null && Project.SupportsKeywords;
        return true;
      }

      // UA.Format sets the message that the following ConfirmOKCancel call shows. Declining aborts
      // before any editor is saved.
      UA.Format("Update topics with translated keywords and concept terms?" + Environment.NewLine + "(May take a while on large projects.)");
      if (!UA.ConfirmOKCancel()) {
        cc.Aborted = true;
        return true;
      }

      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }

      UpdateTopics(true);
      return true;
    }

    /// <summary>
    /// Runs the link-update progress dialog over the current project. The confirm flag becomes
    /// ShowConfirmation, and the dialog result is not used.
    /// </summary>
    private void UpdateTopics(bool confirm) {      
      using (UpdateLinksProgressDialog dlg = new UpdateLinksProgressDialog()) {
        dlg.ShowConfirmation = confirm;
        dlg.Project = Project;
        dlg.Run(this);
      }
    }

    protected bool OnToolsSuggestProjectStringsCommand(CommandContext cc) {
      if (cc.InUpdate) {
        // The update pass itself calls AssureTranslationMemoryProvider, so the command is enabled
        // only when a provider can be obtained.
        cc.Enabled = Project != null && AssureTranslationMemoryProvider() != null;
        return true;
      }

      if (!SaveDirtyContainedEditors()) {
        cc.Aborted = true;
        return true;
      }

      if (AssureTranslationMemoryProvider() == null) {
        cc.Aborted = true;
        UA.ReportException("No Translation Memory is specified.");
        return true;
      }

      // Every file under the target folder is put through TryCheckOut with the SuggestFile action
      // before suggestions run. An Abort result stops the command.
      DialogAllResult progressRes = TryCheckOut(FileSystem.CollectFiles(Project.TargetFolder, FileTreeOperation.AllChildrenOnly), CheckOutAction.SuggestFile, false);
      if (progressRes == DialogAllResult.Abort) {
        cc.Aborted = true;
        return true;
      }

      using (SuggestProjectProgressDialog dlg = new SuggestProjectProgressDialog(Project)) {
        dlg.TranslationMemory = TranslationMemory;
        DialogResult dlgRslt = dlg.Run(this);
        // Cancelling the suggestion dialog returns before any reload.
        if (dlgRslt == DialogResult.Cancel) return true;
      }

			// Every contained editor, and the file list pane if it exists, receives a
			// FileReloadCommand so it rereads files the suggestion pass may have written.
			foreach (Editor e in ContainedEditors) {
				CommandRouter.TryInvoke(e, this, new FileReloadCommand());
			}

			Pane pane = PaneDock.FindPane("FileList");
      if (pane == null) return true;
      CommandRouter.TryInvoke(pane, this, new FileReloadCommand());

      return true;
    }
    
    protected bool OnEditTranslateTitleCommand(CommandContext cc) {
      if (cc.InUpdate) {
        cc.Enabled = true;
        return true;
      }

      // Only an Editor sender is accepted; any other sender aborts the command. The new title
      // comes from cc.Value as a string.
      Editor ed = cc.Sender as Editor;
      if (ed == null) {
        cc.Aborted = true;
        return true;
      }

      IUrl url = ed.CurrentUrl;
      string newTitle = cc.Value as String;
      // Sets the "title" property of the sender's file. A synthetic Changed event for that file is
      // then passed to OnFileSystemChangedOutside, so the change is handled as if the file had
      // changed on disk.
      Project.SetFileProperty(url, "title", newTitle);
      OnFileSystemChangedOutside(new FileSystemEventArgs(WatcherChangeTypes.Changed, url.ToFolder().ToFileSystemPath(), url.Name));

      return true;
    }
  }
}
