/*
 * A wizard page where the user picks the source files or project to translate and, optionally, a
 * translation memory connection. Picked files become rows in a grid, and each row's Tag holds the
 * file's IUrl, which the add, remove and validation code reads back. The provider dropdown lists
 * stored connection URLs plus "browse" and "install" entries. Choosing an entry disposes the
 * current controller and builds a new one by reflection from an assembly loaded on first use.
 * Setting TranslationMemory saves the connection to the shared registry and hands it to the caller
 * editor. Moving forward validates the TM choice and every file, and cancels at the first problem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.FramePluginKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.MsPowerPointInteropKit;
using TELTATRO.MsWordInteropKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.HtmlKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.XliffKit;
using TELTATRO.XmlKit;
using TELTATRO.LingoControlsKit;
using System.Reflection;

namespace TELTATRO.LingoControlsKit {
	public class NewProjectStartDialogPage : Dialog
	{
		#region Protected Properties

		/// <summary>
		/// True when the FramePlugin set in the constructor reports any installed FrameMaker
		/// version; validation uses it to reject .fm and .book files.
		/// </summary>
		protected bool IsFrameMakerInstalled {
			get { 
				return FrameMakerPlugin.LookupHighestFrameMakerVersion() != null;
			}
		}

		protected FramePlugin FrameMakerPlugin {
			get;
			set;
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Loads the assembly from the application folder on the first call and caches it in
		/// mLazyAssembly, so later calls reuse it; a missing file throws ApplicationException
		/// instead of returning null.
		/// </summary>
		private Assembly LazyTranslationMemoryAssembly 
		{
			get
			{
				if (mLazyAssembly != null)
					return mLazyAssembly;
				Url t = new Url("app:TELTATRO.Kits.dll");
				if (!t.DoesFileExist()) {
					throw new ApplicationException("Could not find TELTATRO.Kits.dll");
				}
				mLazyAssembly = Assembly.LoadFile (t.ToFileSystemPath ());
				return mLazyAssembly;
			}
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// True when any row's Tag is an IUrl that IsProjectFile accepts; rows without an IUrl tag
		/// are skipped. OnUpdateUI uses it to disable Add once a project is listed.
		/// </summary>
		bool HasProjectFile
		{
			get
			{
				if (this.sync_attribute_SourceFiles == null || this.sync_attribute_SourceFiles.RowCount == 0)
					return false;
				IUrl projectFile = (from row in sync_attribute_SourceFiles.Rows.Cast<DataGridViewRow>()
				                     select new { Row = row, Url = row.Tag as IUrl }
				                     into a
				                     where a.Url != null && IsProjectFile(a.Url)
				                     select a.Url).FirstOrDefault();
				return projectFile != null;
			}
		}

		#endregion

		#region Public Properties


		/// <summary>
		/// Assigning the instance already held does nothing. Otherwise the setter stores the value,
		/// writes its connection URL (or "none" when it or its URL is null) to the shared registry,
		/// and passes it to the caller editor's admin controller when both exist.
		/// </summary>
		internal ITranslationMemoryController TranslationMemory 
		{
			get { return mTranslationMemory; }
			set { 
				if(mTranslationMemory == value)
					return;
				mTranslationMemory = value;
				Registry.SharedMadCap.SetProtected(GlobalVariables.TranslationMemoryConnectionKey,  mTranslationMemory == null || mTranslationMemory.ConnectionUrl == null ? "none" : mTranslationMemory.ConnectionUrl.ToString());
				Editor e = FindCallerEditor();
				if(e != null && e.LingoAdminController != null)
					e.LingoAdminController.TranslationMemory = mTranslationMemory;
			}
		}

	
		#endregion
	
		#region Internal Fields

		/// <summary>
		/// Caches the assembly loaded by LazyTranslationMemoryAssembly; null until the first TM
		/// controller is created.
		/// </summary>
		Assembly mLazyAssembly = null;

		#endregion
	
		#region Protected Fields
	
		/// <summary>
		/// Backing field for TranslationMemory; the page disposes the controller it holds when the
		/// provider selection changes.
		/// </summary>
		ITranslationMemoryController mTranslationMemory;

		#endregion

		#region Designer Fields

		private System.ComponentModel.IContainer components = null;
		private Label label1;
		private DataGridView sync_attribute_SourceFiles;
		private Button mAdd;
		private Button mRemove;
		private ComboBox mProviders;
		private CheckBox sync_attribute_ApplyTM;

		#endregion
	
		#region Constructors

		public NewProjectStartDialogPage() 
		{
			InitializeComponent();
			HelpSystemCSHID = "Start_New_Project_Wizard_Source_Project_Page";
			FrameMakerPlugin = new FramePlugin ();

		}
		#endregion
		
		#region Public Methods

		public override object GetDefaultValue(Control c)
		{
			return base.GetDefaultValue(c);
		}

		#endregion
	
		#region Protected Methods

		/// <summary>
		/// Remove deletes the selected rows. Add opens a multi-select file dialog. A cancelled
		/// dialog still returns true, and the filter index is saved only on OK. If any chosen file
		/// has an unsupported extension, the method returns false and adds none of them.
		/// </summary>
		protected override bool OnControlClicked(Control c)
		{
			if (c == mRemove) {
				DeleteFiles();
				return true;
			} else if (c == mAdd) {
				using(OpenFileDialog dlg = new OpenFileDialog())
				{
					SetupFileDialog(dlg);
					RestoreFileDialog(dlg, "SourceProject");
					dlg.Title = "Select file(s) or project to translate:";
					// Set again after RestoreFileDialog, so the filter saved under
					// "SourceProjectFilter" is the one shown.
					dlg.FilterIndex = Registry.GetInt("SourceProjectFilter", 0);
					DialogResult result = dlg.ShowDialog();
					StoreFileDialog(dlg, "SourceProject");
					if(result == DialogResult.OK)
					{
						Registry.Set("SourceProjectFilter", dlg.FilterIndex);
						if(!ExtensionsOfFilesAreSupported(dlg.FileNames))
						{
							return false;
						}
						AddFiles(dlg.FileNames);
						return true;
					}
					return true;
				}
			}
			return base.OnControlClicked(c);
		}

		/// <summary>
		/// Each activation points the wizard at the "SelectLanguage" page, reselects the current TM
		/// connection in the dropdown and gives Add the focus.
		/// </summary>
		protected override void OnDialogActivated(EventArgs e)
		{
			base.OnDialogActivated(e);
			if(WizardDialog != null)
			{
				WizardDialog.WizardSubheading = "Select files or project to translate...";
				WizardDialog.SetNextPage("SelectLanguage");
			}
			if(TranslationMemory != null)
			{
				SetControl(mProviders, TranslationMemory.ConnectionUrl);
			}
			mAdd.Select();
		}
		
		/// <summary>
		/// Sets up the grid's value-list properties and columns before base.OnDialogInit runs. The
		/// "File" column is the grid width minus 20, and a read-only filler column takes the
		/// remaining space.
		/// </summary>
		protected override void OnDialogInit(EventArgs e)
		{
			SetControlProperty(sync_attribute_SourceFiles, "valueList", true);
			SetControlProperty(sync_attribute_SourceFiles, "delimiter", "|");
			SetControlProperty(sync_attribute_SourceFiles, "valueColumn", "rowTag");
			sync_attribute_SourceFiles.RowHeadersVisible = false;
			sync_attribute_SourceFiles.AllowUserToResizeRows = false;
			sync_attribute_SourceFiles.AllowUserToDeleteRows = true;
			sync_attribute_SourceFiles.AllowUserToAddRows = false;
			sync_attribute_SourceFiles.BackgroundColor = Color.White;
			sync_attribute_SourceFiles.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			sync_attribute_SourceFiles.Columns.Clear();
			DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn {
				Name = "File",  
				HeaderText = "Files", 
				MinimumWidth = 150, 
				Width = sync_attribute_SourceFiles.Width-20, 
				AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet,
				Resizable = DataGridViewTriState.True,
				Visible = true,
				ReadOnly = true
			};
			sync_attribute_SourceFiles.Columns.Add(column);
			
			DataGridViewTextBoxColumn filler = new DataGridViewTextBoxColumn {
				Name = "Filler",  
				HeaderText = string.Empty,
				Visible = true,
				ReadOnly = true,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
			};
			sync_attribute_SourceFiles.Columns.Add(filler);
			
			base.OnDialogInit (e);			
			SetControlProperty(mProviders, ControlProperties.autoAdd, true);
			SetControlProperty(sync_attribute_ApplyTM, "savevalue", true);
			// Order matters: InitProviders selects TranslationMemory.ConnectionUrl when a
			// controller exists, so the controller has to be set first.
			InitTranslationMemory();
			InitProviders();
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
		}
		
		/// <summary>
		/// Every selection change disposes the current controller first. For "install" or "browse"
		/// it then assigns the new controller and rebuilds the list, which reselects the new
		/// connection. For a URL it creates a fresh controller, even when the same URL is picked
		/// again.
		/// </summary>
		protected override void OnSelectedIndexChanged(Control c)
		{
			if (c == mProviders)
			{
				DisposeTranslationMemoryController();
				object o = GetControl (mProviders);
				if (o is string) {
					string s = o as string;
					if(s.Equals("install"))
					{
						TranslationMemory = InstallNewTranslationMemory();
						InitProviders();
					} 
					else if (s.Equals("browse"))
					{
						TranslationMemory = BrowseForTranslationMemory();						
						InitProviders();
					}
				} else if (o is IUrl){					
					IUrl u = o as IUrl;
					if(u == null)
						TranslationMemory = null;		
					else
						TranslationMemory = LazyLoadTranslationMemoryController(u);
				}
			}
			base.OnSelectedIndexChanged(c);
		}
		
		protected override void OnUpdateUI(Control c)
		{
			// Add is disabled while a project file is listed, Remove needs a selected row, and the
			// provider list follows the Apply TM checkbox.
			mAdd.Enabled = !HasProjectFile;
			mRemove.Enabled = sync_attribute_SourceFiles.SelectedRows.Count > 0;
			mProviders.Enabled = sync_attribute_ApplyTM.Checked;
			base.OnUpdateUI(c);
		}

		/// <summary>
		/// Going back skips all checks. The Apply TM flag is written to the PropertyBag before any
		/// check, so it is stored even when validation later cancels. Each check below reports its
		/// problem, sets Cancel and returns at the first failure.
		/// </summary>
		protected override void OnValidateInput(CancelEventArgs e)
		{
			if (WizardDialog.IsGoingBack) {
				base.OnValidateInput(e);
				return;
			}
			
			RootDialog.PropertyBag ["attribute_UseTranslationMemory"] = sync_attribute_ApplyTM.Checked;

			if (sync_attribute_ApplyTM.Checked) {
				object o = GetControl(mProviders);
				// The "browse" and "install" entries are strings, so only a selected connection
				// URL passes this check.
				if(!(o is IUrl)){
					UA.ReportException("Apply TM is checked, but no Translation Memory has been selected.");
					e.Cancel = true;
					return;
				}
			}
			
			// Stops here on an empty list, which also keeps the image count check below from
			// matching 0 == 0.
			if(sync_attribute_SourceFiles.RowCount == 0)
			{
				UA.ReportWarning("There are no source files or projects to translate.");
				e.Cancel = true;
				return;
			}
			UrlList imagesWithoutPropertyFile = new UrlList();
			foreach(DataGridViewRow row in sync_attribute_SourceFiles.Rows)
			{
				// Every row added through InsertFile carries its IUrl in Tag.
				IUrl url = row.Tag as IUrl;

				if(!url.DoesFileExist())
				{
					UA.Format("Missing source file: {0}", url.ToFileSystemPath());
					UA.ReportException();
					e.Cancel = true;
					return;
				}
				if(url.HasExtensionIn(LingoProject.ExtensionList))
				{
					UA.ReportWarning("Lingo project files can not be added to another Lingo project. Remove this project from the list:\n\n" + url.ToFileSystemPath());
					e.Cancel = true;
					return;
				}
				// Archive files also need the .NET check from UA to pass.
				if(url.IsFileArchive && !UA.CheckDotNetThree(string.Format("{0} file support", url.Extension)))
				{
					e.Cancel = true;
					return;
				}
				if(url.HasExtensionIn("fm;book") && !IsFrameMakerInstalled)
				{
					UA.ReportWarning("Adobe FrameMaker is required to translate FrameMaker documents with the .fm and .book extensions.");
					e.Cancel = true;
					return;
				}

				if(this.LackingOffice(url)) {
					e.Cancel = true;
					return;
				}

				// Only files outside every known group (CSS, Office, image, archive, Flare
				// project, HTML) that XmlDocumentWrapper identifies as XML are parsed. For
				// example, a .xml topic is loaded, while an .htm file skips the parse. A parse
				// failure cancels the page.
				bool couldBeXmlFile =
					!url.HasExtensionIn(CatapultCssFile.ExtensionList) &&
						!url.HasExtensionIn(LingoProject.OfficeDocumentExtensionList) &&
						!url.HasExtensionIn(LingoProject.ImageExtensionList) &&
						!url.IsFileArchive &&
						!url.HasExtensionIn(CatapultProject.AllExtensionList) &&
						!url.HasExtensionIn(CatapultTopicFile.HtmlExtensionList) &&
						XmlDocumentWrapper.IsXmlFile(url);

				if(couldBeXmlFile)
				{
					var xd = new XmlDocument();
					try
					{
						XmlDocumentWrapper.LoadWithoutDocType(xd, url);
					}
					catch(XmlException) {
						UA.ReportException(string.Format("File should be XML but is not valid: {0}", url.ToUIString()), "Invalid XML");
						e.Cancel = true;
						return;
					}
				}

				// Collects images that have no file-property file beside them; they are counted
				// below, not rejected one by one.
				if(url.HasExtensionIn(LingoProject.ImageExtensionList) && !FileSystem.Shared.GetFilePropertyFile(url).DoesFileExist()) {
					imagesWithoutPropertyFile.Add(url);
				}

			}

			// The page cancels only when every row is such an image. For example, two images with
			// no property files give 2 == 2 and cancel, while one such image plus a .docx gives 1
			// != 2 and proceeds.
			if(imagesWithoutPropertyFile.Count == sync_attribute_SourceFiles.RowCount) {
				UA.ReportWarning("Lingo only supports translating images created by MadCap Capture.");
				e.Cancel = true;
				return;
			}
			
			base.OnValidateInput(e);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	
		#region Private Methods

		/// <summary>
		/// Rebuilds the dropdown: stored provider strings become Url items captioned by their
		/// PlainPath, followed by the literal "browse" and "install" values that
		/// OnSelectedIndexChanged compares against. The current controller's URL is reselected
		/// last.
		/// </summary>
		protected void InitProviders()
		{
			StringList p = Registry.SharedMadCap.GetProtectedStringList(GlobalVariables.TranslationMemoryProvidersKey);
			
			DialogItemList list = new DialogItemList();
			foreach(string s in p)
			{
				Url u = new Url(s);
				DialogItem di = new DialogItem(u, u.PlainPath);
				list.Add(di);
			}
			ClearList(mProviders);
			AddList(mProviders, list, false);
			AddList(mProviders, "browse", "Browse for TM...");
			AddList(mProviders, "install", "Install New TM...");

			if(TranslationMemory != null)
			{
				SetControl(mProviders, TranslationMemory.ConnectionUrl);
			}
		}

		protected void InitTranslationMemory()
		{
			// This needs a caller editor whose root editor has an admin controller; neither is
			// checked for null here.
			Editor ed = FindCallerEditor();
			// Assigning through the property rather than the field also saves the connection key
			// to the registry and hands the controller to the caller editor.
			TranslationMemory = ed.RootEditor.LingoAdminController.TranslationMemory;
		}

		/// <summary>
		/// Clearing through the property, not the field, also writes "none" to the registry and
		/// sets the caller editor's admin controller to null.
		/// </summary>
		protected void DisposeTranslationMemoryController()
		{
			if(TranslationMemory != null)
			{
				TranslationMemory.Dispose();
				TranslationMemory = null;
			}
		}

		/// <summary>
		/// Runs the install command; only when it reports success does the root editor's admin
		/// controller supply the new controller, otherwise the result is null.
		/// </summary>
		private ITranslationMemoryController InstallNewTranslationMemory()
		{
			if(CommandRouter.TryInvoke(this, this, new ToolsInstallDatabaseCommand()))
			{
				return FindCallerEditor().RootEditor.LingoAdminController.TranslationMemory;
			}
			return null;
		}
	
		/// <summary>
		/// New files go right after the last entry in SelectedRows, or at the end when nothing is
		/// selected. For example, with 4 rows and row 1 selected, files are inserted at 2, 3, and
		/// so on. URLs already listed are skipped, and XML files of an unknown type are reported
		/// and skipped.
		/// </summary>
		private void AddFiles(string[] p)
		{
			int i = sync_attribute_SourceFiles.RowCount;
			if(sync_attribute_SourceFiles.SelectedRows.Count > 0)
			{
				i = sync_attribute_SourceFiles.SelectedRows[sync_attribute_SourceFiles.SelectedRows.Count - 1].Index;
				i++;
			}
			UrlList list = new UrlList(GetList(sync_attribute_SourceFiles));
			bool force = false;
			IUrl url;
			foreach(string s in p)
			{
				url = new Url(s);
				if(IsProjectFile(url))
				{
					// A project file picked with other files, or into a non-empty list, needs
					// confirmation. "No" skips it. "Yes" clears every row, restarts insertion at
					// 0, and ends the loop after the project, so the remaining picked files are
					// ignored. A lone project added to an empty list goes in without a prompt.
					if(p.Length > 1 || sync_attribute_SourceFiles.RowCount > 0)
					{
						force = UA.ConfirmYesNo(url.Name + " is a project file." + Environment.NewLine +
						              	"If you want to translate this project, the other individual files you have selected will be removed or ignored." + Environment.NewLine +
						              "Click 'Yes' to translate this project, or 'No' to skip it and translate the other files you have chosen.");
						if(!force)
							continue;
						// Rows is copied into a new list first, so the removals don't change the
						// collection being walked.
						DeleteFiles(new List<DataGridViewRow>(sync_attribute_SourceFiles.Rows.Cast<DataGridViewRow>()));
						i = 0;
					}
				}
				if(!list.Contains(url))
				{
					if(url.HasExtensionIn("xml") && XmlDocumentWrapper.GetFileType(url) == KnownXmlFileType.Other) {
						UA.ReportException(url.Name + " is not a supported XML file.");
						continue;
					}
					InsertFile(i, url);
					i++;
				}
				if(force)
					break;
			}
			
			if(RootDialog.AcceptPropertyBag != null)
				RunOperation(sync_attribute_SourceFiles);
			OnUpdateUI(null);
		}

		/// <summary>
		/// Treats as a project any extension ending in "prj" (such as "flprj"), a .book or MIF
		/// book, an .idml file or an .mcapp file.
		/// </summary>
		bool IsProjectFile(IUrl u)
		{
			if(u.Extension.EndsWith("prj"))
				return true;
			if(u.HasExtensionIn("book"))
				return true;
			if(u.IsMifBook())
				return true;
			if(u.HasExtensionIn("idml"))
				return true;
			if(u.HasExtensionIn("mcapp"))
				return true;
			return false;
		}

		private void DeleteFiles()
		{
			DeleteFiles(sync_attribute_SourceFiles.SelectedRows);
		}

		/// <summary>
		/// Removes each row in the given list, then runs the same property-bag operation and UI
		/// refresh as AddFiles.
		/// </summary>
		private void DeleteFiles(IList list)
		{
			for(int i = 0; i < list.Count; i++)
			{
				var row = list[i] as DataGridViewRow;
				sync_attribute_SourceFiles.Rows.Remove(row);
			}

			if(RootDialog.AcceptPropertyBag != null)
				RunOperation(sync_attribute_SourceFiles);
			OnUpdateUI(null);
		}

		/// <summary>
		/// The IUrl is both the cell's value and the row's Tag; HasProjectFile, AddFiles and
		/// validation read it from Tag.
		/// </summary>
		protected void InsertFile(int index, IUrl url)
		{
			sync_attribute_SourceFiles.Rows.Insert(index, new object[]{url});
			DataGridViewRow r = sync_attribute_SourceFiles.Rows[index];
			r.Tag = url;
		}

		/// <summary>
		/// Builds the filter list with "All" first and the Flare extensions joined by ';'.
		/// Multiselect lets several files be added in one pass.
		/// </summary>
		void SetupFileDialog(OpenFileDialog dlg)
		{
			StringList flare = new StringList(';');
			flare.Add(CatapultProject.FlareExtensionList);
			
			Dialog.AddFilterAll(dlg);
			Dialog.AddFilterExtensionList(dlg, "Flare Projects", flare.ToString());
			Dialog.AddFilterExtensionList(dlg, "Mimic Files", MimicLingoProject.TranslationCandidateExtensions);
			Dialog.AddFilterExtensionList(dlg, "Capture Images", LingoProject.ImageExtensionList);
			Dialog.AddFilterExtensionList(dlg, "MadCap Contributor Files", "mcdoc;mcdoct");
			Dialog.AddFilterExtensionList(dlg, "Microsoft Word Documents", LingoProject.WordDocumentExtensionList);
			Dialog.AddFilterExtensionList(dlg, "Microsoft PowerPoint Documents", LingoProject.PowerPointExtensionList);
			Dialog.AddFilterExtensionList(dlg, "HTML Documents", "htm;html");
			Dialog.AddFilterExtensionList(dlg, "Adobe FrameMaker Documents", FrameLingoProject.TranslationCandidateExtensions);
			Dialog.AddFilterExtensionList(dlg, "Adobe InDesign Documents", "idml");
			Dialog.AddFilterExtensionList(dlg, "XLIFF Files", XliffFile.ExtensionList);
			Dialog.AddFilterExtensionList(dlg, "Text Files", "txt");
			Dialog.AddFilterExtensionList(dlg, "Microsoft .NET Resource Files", "resx");
			Dialog.AddFilterExtensionList(dlg, "Rich Text Files", "rtf");
			Dialog.AddFilterExtensionList(dlg, "DITA Files", DitaLingoProject.TranslationCandidateExtensions);
			Dialog.AddFilterExtensionList(dlg, "Lingo bundles", "zip");

			dlg.FilterIndex = Registry.GetInt("SourceProjectFilter", 0);
			dlg.Multiselect = true;
			dlg.RestoreDirectory = true;
		}
		
		/// <summary>
		/// Reports the first file whose extension matches none of the accepted groups and returns
		/// false; an empty sequence returns true.
		/// </summary>
		bool ExtensionsOfFilesAreSupported(IEnumerable<string> files)
		{
			foreach(string file in files)
			{
				var u = new Url(file);
				if(!u.HasExtensionIn(CatapultProject.FlareExtensionList) &&
				   !u.HasExtensionIn(MimicLingoProject.TranslationCandidateExtensions) &&
				   !u.HasExtensionIn(LingoProject.ImageExtensionList) &&
				   !u.HasExtensionIn(LingoProject.TranslationCandidateExtensions) &&
				   !u.HasExtensionIn("mcdoc") &&
				   !u.HasExtensionIn(LingoProject.WordDocumentExtensionList) &&
				   !u.HasExtensionIn(LingoProject.PowerPointExtensionList) &&
				   !u.HasExtensionIn("htm;html") &&
				   !u.HasExtensionIn(FrameLingoProject.TranslationCandidateExtensions) &&
				   !u.HasExtensionIn("idml") &&
				   !u.HasExtensionIn(XliffFile.ExtensionList) &&
				   !u.HasExtensionIn("txt") &&
				   !u.HasExtensionIn("resx") &&
				   !u.HasExtensionIn(DitaLingoProject.TranslationCandidateExtensions) &&
				   !u.HasExtensionIn("zip") &&
				   !u.HasExtensionIn("mcapp")
				  )
				{
					UA.ConfirmOK(string.Format("File extension \"{0}\" of the file \"{1}\" is not supported", u.Extension.ToString(), u.ToString()));
					return false;
				}
			}
			return true;
		}
		
		#endregion

		#region Private Lazy Methods

		private ITranslationMemoryController LazyLoadTranslationMemoryController(IUrl url)
		{
			// Finds the controller type by name in the lazily loaded assembly and calls its static
			// Create(IUrl) by reflection.
			Type lazyType = LazyTranslationMemoryAssembly.GetType ("TELTATRO.LingoTranslationMemoryInterfaceKit.TranslationMemoryController");
			MethodInfo create = lazyType.GetMethod ("Create", new Type[] { typeof(IUrl) });
			ITranslationMemoryController t = null;
			try {
				// An exception thrown by Create is reported and leaves the result null. Callers
				// then see no translation memory at all.
				t = (ITranslationMemoryController)create.Invoke (null, new object[] { url });
			} catch (Exception e) {
				UA.ReportException("Unable to connect to the database:" + Environment.NewLine + (e.InnerException ?? e).Message);
			}

			return t;
		}

		/// <summary>
		/// Creates a controller through the static Create(string) overload with "lingo", then lets
		/// the user pick a connection in its dialog. Any result other than Abort returns the
		/// controller, and an exception from Create is reported and returns null.
		/// </summary>
		private ITranslationMemoryController BrowseForTranslationMemory()
		{
			Type lazyType = LazyTranslationMemoryAssembly.GetType ("TELTATRO.LingoTranslationMemoryInterfaceKit.TranslationMemoryController");
			MethodInfo create = lazyType.GetMethod ("Create", new Type[] { typeof(string) });
			ITranslationMemoryController t = null;
			try {
				t = (ITranslationMemoryController)create.Invoke (null, new object[] { "lingo" });
			} catch (Exception e) {
				UA.ReportException("Unable to connect to the database:" + Environment.NewLine + (e.InnerException ?? e).Message);
				return null;
			}
			DialogResult dr = t.RunConnectionDialog(this);
			// Abort from the connection dialog means the connection failed, so the last
			// exception's message is shown, the controller disposed and null returned.
			if (dr == DialogResult.Abort) {
				UA.ReportException("Unable to connect to the database:" + Environment.NewLine + t.LastException.Message);
				t.Dispose();
				return null;
			}
			return t;
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// The grid here disallows row deletion, but OnDialogInit later turns deletion on and
		/// replaces the columns.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.sync_attribute_SourceFiles = new DataGridView();
			this.mAdd = new Button();
			this.mRemove = new Button();
			this.mProviders = new ComboBox();
			this.sync_attribute_ApplyTM = new CheckBox();
			((ISupportInitialize)(this.sync_attribute_SourceFiles)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new Size(167, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Source Language Files or Project:";
			// 
			// sync_attribute_SourceFiles
			// 
			this.sync_attribute_SourceFiles.AllowUserToAddRows = false;
			this.sync_attribute_SourceFiles.AllowUserToDeleteRows = false;
			this.sync_attribute_SourceFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.sync_attribute_SourceFiles.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.sync_attribute_SourceFiles.EditMode = DataGridViewEditMode.EditProgrammatically;
			this.sync_attribute_SourceFiles.Location = new Point(12, 35);
			this.sync_attribute_SourceFiles.Name = "sync_attribute_SourceFiles";
			this.sync_attribute_SourceFiles.Size = new Size(330, 198);
			this.sync_attribute_SourceFiles.TabIndex = 3;
			// 
			// mAdd
			// 
			this.mAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.mAdd.Location = new Point(348, 35);
			this.mAdd.Name = "mAdd";
			this.mAdd.Size = new Size(106, 21);
			this.mAdd.TabIndex = 1;
			this.mAdd.Text = "Add...";
			// 
			// mRemove
			// 
			this.mRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.mRemove.Location = new Point(348, 62);
			this.mRemove.Name = "mRemove";
			this.mRemove.Size = new Size(106, 21);
			this.mRemove.TabIndex = 2;
			this.mRemove.Text = "Remove";
			// 
			// mProviders
			// 
			this.mProviders.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mProviders.DropDownStyle = ComboBoxStyle.DropDownList;
			this.mProviders.FormattingEnabled = true;
			this.mProviders.Location = new Point(12, 272);
			this.mProviders.Name = "mProviders";
			this.mProviders.Size = new Size(442, 21);
			this.mProviders.TabIndex = 5;
			// 
			// sync_attribute_ApplyTM
			// 
			this.sync_attribute_ApplyTM.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.sync_attribute_ApplyTM.AutoSize = true;
			this.sync_attribute_ApplyTM.Location = new Point(12, 249);
			this.sync_attribute_ApplyTM.Name = "sync_attribute_ApplyTM";
			this.sync_attribute_ApplyTM.Size = new Size(252, 17);
			this.sync_attribute_ApplyTM.TabIndex = 4;
			this.sync_attribute_ApplyTM.Text = "Apply Translation Memory when creating project";
			this.sync_attribute_ApplyTM.UseVisualStyleBackColor = true;
			// 
			// NewProjectStartDialogPage
			// 
			this.ClientSize = new Size(466, 305);
			this.Controls.Add(this.sync_attribute_ApplyTM);
			this.Controls.Add(this.mProviders);
			this.Controls.Add(this.mRemove);
			this.Controls.Add(this.mAdd);
			this.Controls.Add(this.sync_attribute_SourceFiles);
			this.Controls.Add(this.label1);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(434, 176);
			this.Name = "NewProjectStartDialogPage";
			this.SizeGripStyle = SizeGripStyle.Show;
			this.Text = "Start";
			((ISupportInitialize)(this.sync_attribute_SourceFiles)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
