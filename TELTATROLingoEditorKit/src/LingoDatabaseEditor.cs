/*
 * Edits a database document as two linked grids of search results, a source-segment table and a
 * target-segment table, shown one page at a time. OnOpened builds and connects the wrapper from
 * the abstract CreateDatabaseWrapper. Search queries it with the registry filter and, for
 * translation-memory wrappers, a language pair and a page window. It stores the result in
 * DatabaseDocument and the total match count in SearchResultCount, which Count exposes for paging.
 * The language pair comes from the project at Init, from the user through the language command, or
 * from the memory's first pair. Changing page, filter or pair reruns SearchAndLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.LingoDatabaseEditorKit;
using TELTATRO.SqlKit;
using TELTATRO.XmlKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.XmlTextKit;
using System.Reflection;

namespace TELTATRO.LingoEditorKit
{
	public abstract class LingoDatabaseEditor : LingoEditor
	{
		/// <summary>
		/// Assigned in CreatePaneView; Search writes the searched languages into it, so it must
		/// exist before the first search.
		/// </summary>
		LingoDatabaseEditorPaneView mLingoDatabaseEditorPaneView;

		/// <summary>
		/// Called from OnOpened; the wrapper it returns is disposed in Dispose when disposing is
		/// true.
		/// </summary>
		protected abstract IDatabaseWrapper CreateDatabaseWrapper();

		public override bool OnCommand(CommandContext cc)
		{
			if (cc.Command is ToolsChooseLanguagePairCommand)
				return OnToolsChooseLanguagePairCommand(cc);
			else
				return base.OnCommand(cc);
		}

		/// <summary>
		/// Count is the full match total that Search reads from the wrapper's LastFullCount, not
		/// the rows loaded, so page counts cover the whole result.
		/// </summary>
		protected override int Count
		{
			get
			{
				return SearchResultCount;
			}
			set
			{
				SearchResultCount = value;
			}
		}
		/// <summary>
		/// The page must be set before SearchAndLoad so the search fetches that page's rows.
		/// </summary>
		protected override void GoToPage(int p)
		{
			base.CurrentPage = p;
			SearchAndLoad();
			this.UpdateUI();

			// The first row of each non-empty table is selected so both panes show a segment after
			// paging.
			if (this.SourceSegmentTable.Rows.Count > 0)
				this.SourceSegmentTable.Rows[0].Selected = true;
			if (this.TargetSegmentTable.Rows.Count > 0)
				this.TargetSegmentTable.Rows[0].Selected = true;
		}

		protected virtual bool OnToolsChooseLanguagePairCommand(CommandContext cc)
		{
			// In the update pass the command is enabled only once a document is loaded, the pair
			// list is rebuilt only when LoadNewItems asks, and the current filter is shown as the
			// value.
			if (cc.InUpdate)
			{
				cc.Enabled = (this.DatabaseDocument != null);

				if (cc.LoadNewItems)
				{
					DialogItemList list = new DialogItemList();
					LoadLanguagePairs(list);
					cc.Items = list;
				}
				LanguagePair pair = this.LanguagePairFilter;
				cc.Value = pair;
				return true;
			}

			// A null or non-LanguagePair argument leaves the filter null, and Search then takes
			// the memory's first pair.
			LanguagePair passedInPair = cc.Argument as LanguagePair;

			// Reloading drops unsaved rows, so Cancel or a failed Save aborts and keeps the old
			// filter, while No falls through and discards the edits.
			if (this.Modified != 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("You need to save or discard changes before changing the language filter.");
				sb.AppendLine("Select 'Yes' to save changes to database and reload with the new filter.");
				sb.AppendLine("Select 'No' to discard changes and reload with the new filter");

				UA.Format(sb.ToString());

				DialogResult dlgres = UA.ConfirmYesNoCancel();
				if (dlgres == DialogResult.Cancel)
				{
					cc.Aborted = true;
					return true;
				}
				else if (dlgres == DialogResult.Yes)
				{
					if (!Save())
					{
						cc.Aborted = true;
						return true;
					}
				}
			}
			this.LanguagePairFilter = passedInPair;
			// Paging restarts at 0 because the old offset may lie past the end of the new pair's
			// results.
			this.CurrentPage = 0;
			this.SearchAndLoad();
			this.SelectPrimary();
			this.GridView.ClearSelection();
			if (this.GridView.RowCount > 0)
				this.GridView.Rows[0].Selected = true;

			return true;
		}
		protected virtual void LoadLanguagePairs(DialogItemList list)
		{
			list.Clear();
			LingoTranslationMemoryController tmcontroller = this.TranslationMemory as LingoTranslationMemoryController;
			if (tmcontroller == null || tmcontroller.DatabaseWrapper == null)
				return;

			IEnumerable<DialogItem> items;

			// Union adds the current filter even when the memory lists no such pair, for example
			// one taken from the project, so the list can show it; the result is sorted by source,
			// then target language, while the unfiltered list keeps the memory's order.
			if (this.LanguagePairFilter != null)
				items = from p in tmcontroller.GetLanguagePairs().Union(new LanguagePair[] { this.LanguagePairFilter }).OrderBy(p => p.SourceLanguage).ThenBy(p => p.TargetLanguage)
						select new DialogItem(p, p.ToString());
			else
				items = from p in tmcontroller.GetLanguagePairs()
						select new DialogItem(p, p.ToString());
			list.AddRange(items);
		}

		protected override bool OnViewSearchFilterCommand(CommandContext cc)
		{
			// The base returns whether the search text changed; the update pass does nothing more.
			bool changed = base.OnViewSearchFilterCommand(cc);
			if (cc.InUpdate)
				return changed;

			// A changed filter restarts at page 0; the first source row is selected either way.
			if (changed)
				GoToPage(0);

			this.SourceSegmentTable.ClearSelection();
			if (this.SourceSegmentTable.RowCount > 0)
				this.SourceSegmentTable.Rows[0].Selected = true;
			return changed;
		}
		protected override void BuildAcceleratorTable()
		{
			base.BuildAcceleratorTable();
			// Return runs the move-down command, so Enter steps to the next row.
			this.AddAccelerator(new EditMoveDownCommand(), Keys.Return);
		}
		protected override void BuildStandardToolStripItems(ToolStrip strip)
		{
			// The type label goes on the tool strip only when no menu strip is used.
			if (!CanUseMenuStrip)
				if (TypeLabel != null)
					Command.AddLabelTo(strip, TypeLabel);

			if (EnableInfoBar)
				new ViewToggleShowInfoBarCommand().AddTo(this, strip);

			new EditNewCommand().AddTo(this, strip);
			new EditDeleteCommand().AddTo(this, strip);
			Command.AddSeparatorTo(strip);
			Command.AddLabelTo(strip, "Search:");
			new ViewSearchFilterCommand().AddTo(this, strip);
			Command.AddSeparatorTo(strip);
			Command.AddLabelTo(strip, "Language:");
			new ToolsChooseLanguagePairCommand().AddTo(this, strip);
			Command.AddSeparatorTo(strip);
			new NavigateFirstPageCommand().AddTo(this, strip);
			new NavigatePreviousPageCommand().AddTo(this, strip);
			new NavigateNextPageCommand().AddTo(this, strip);
			new NavigateLastPageCommand().AddTo(this, strip);
			Command.AddSeparatorTo(strip);
			new NavigatePageIndexCommand().AddTo(this, strip);
			new NavigatePageCountCommand().AddTo(this, strip);
		}

		protected LanguagePair LanguagePairFilter { get; set; }

		public override string TypeLabel
		{
			get { return "Database Editor"; }
		}
		public override string RegistryRoot
		{
			get { return "LingoDatabaseEditor"; }
		}

		public override string SourceLanguage
		{
			get { return PaneView.SourceLanguage; }
		}
		public override string TargetLanguage
		{
			get { return PaneView.TargetLanguage; }
		}

		public LingoDatabaseEditor()
			: base(null)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (this.DatabaseWrapper != null)
					this.DatabaseWrapper.Dispose();

			base.Dispose(disposing);
		}
		public override string ComputeTitle()
		{
			// The title is the file name without extension plus an asterisk when modified, so an
			// edited "Memory.lidb" shows "Memory*".
			if (this.CurrentUrl == null)
				return base.ComputeTitle();

			string s = this.CurrentUrl.NameWithoutExtension;
			if (this.Modified != 0)
				s += "*";

			return s;
		}

		public override void Init()
		{
			base.Init();

			IProject proj = RootEditor.GetCurrentProject();
			if (proj != null)
			{
				// The project's source and current languages become the starting filter;
				// GetLanguagesFromProject can throw ApplicationException, which is not caught
				// here.
				this.LanguagePairFilter = GetLanguagesFromProject(proj);
			}

		}

		protected override BaseLingoEditorPaneView CreatePaneView()
		{
			mLingoDatabaseEditorPaneView = new LingoDatabaseEditorPaneView();
			return mLingoDatabaseEditorPaneView;
		}
		protected override void PostInitCapabilities()
		{
			base.PostInitCapabilities();

			// The database is saved only in place, and deleted rows are marked rather than removed
			// at once.
			CanSaveAs = false;
			CanSaveTo = false;
			CanSave = true;
			CanAutoReload = false;
			MarkDeleted = true;
			CanDelete = true;
		}

		protected override void LoadColumns(GridViewPaneView view)
		{
			// Each column is added only when absent, so repeated calls do not duplicate them;
			// language columns are read-only and excluded from search, text columns fill the
			// remaining width.
			LoadSortOrderColumn(this.SourceSegmentTable, true);
			LoadSortOrderColumn(this.TargetSegmentTable, false);

			// One wrapping style in the grid's font is shared by all four added columns.
			DataGridViewCellStyle originalTargetTextBoxCellStyle = new DataGridViewCellStyle();
			originalTargetTextBoxCellStyle.WrapMode = DataGridViewTriState.True;
			originalTargetTextBoxCellStyle.Font = view.DefaultCellStyle.Font;

			var sourcelangcolumn = this.SourceSegmentTable.Columns["SourceLanguage"];
			if (sourcelangcolumn == null)
			{
				DataGridViewTextBoxColumn column;

				column = this.SourceSegmentTable.AddStandardTextColumn("SourceLanguage", "Source Language", readonlyFlag: true);
				column.DefaultCellStyle = originalTargetTextBoxCellStyle;
				this.SourceSegmentTable.SetSearchable(column, searchable: false);
			}
			var sourcecolumn = this.SourceSegmentTable.Columns["Source"];
			if (sourcecolumn == null)
			{
				DataGridViewTextBoxColumn column;

				column = this.SourceSegmentTable.AddStandardTextColumn("Source", "Source", readonlyFlag: true);
				column.DefaultCellStyle = originalTargetTextBoxCellStyle;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
			var targetlangcolumn = this.TargetSegmentTable.Columns["TargetLanguage"];
			if (targetlangcolumn == null)
			{
				DataGridViewTextBoxColumn column;

				column = this.TargetSegmentTable.AddStandardTextColumn("TargetLanguage", "Target Language", readonlyFlag: true);
				column.DefaultCellStyle = originalTargetTextBoxCellStyle;
				this.TargetSegmentTable.SetSearchable(column, searchable: false);
			}

			var translationcolumn = this.TargetSegmentTable.Columns["Translation"];
			if (translationcolumn == null)
			{
				DataGridViewTextBoxColumn column;

				column = this.TargetSegmentTable.AddStandardTextColumn("Translation", "Translation", readonlyFlag: true);
				column.DefaultCellStyle = originalTargetTextBoxCellStyle;
				column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}

		}
		protected override object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
		{
			return base.SetRowColumn(index, attribute, rootpath, value);
		}
		protected override object GetRowColumn(int index, string attribute, PropertyPath rootpath)
		{
			// Language columns hold no value of their own: the text comes from the xml:lang
			// attribute of the XmlNode in the cell's Tag, or an empty string when it is absent.
			if (attribute == "SourceLanguage")
			{
				XmlNode xmlnode = SourceSegmentTable[attribute, index].Tag as XmlNode;
				return XmlNodeWrapper.GetAttributeString(xmlnode, "xml:lang", string.Empty);
			}
			if (attribute == "TargetLanguage")
			{
				XmlNode xmlnode = TargetSegmentTable[attribute, index].Tag as XmlNode;
				return XmlNodeWrapper.GetAttributeString(xmlnode, "xml:lang", string.Empty);
			}

			return base.GetRowColumn(index, attribute, rootpath);
		}
		/// <summary>
		/// Left empty; rows are filled by the base LoadData.
		/// </summary>
		protected override void LoadNode(XmlNode node, DataGridViewRow row)
		{
		}
		protected override void LoadData()
		{
			try
			{
				// Counters raised here are lowered in the finally block, so an exception in base
				// LoadData does not leave the tables locked against operations or selection
				// events.
				this.Loading++;
				Rows.Clear();
				SourceSegmentTable.Rows.Clear();
				TargetSegmentTable.Rows.Clear();
				this.SourceSegmentTable.DisableOperations++;
				this.TargetSegmentTable.DisableOperations++;
				this.SourceSegmentTable.InSetSelection++;
				this.TargetSegmentTable.InSetSelection++;

				// With zero matches only the empty note is shown and the base loader is skipped.
				if (SearchResultCount == 0)
					SetEmptyNote("(no results found)");
				else
				{
					ResetEmptyNote();
					base.LoadData();
				}
			}
			finally
			{
				this.SourceSegmentTable.DisableOperations--;
				this.TargetSegmentTable.DisableOperations--;
				this.SourceSegmentTable.InSetSelection--;
				this.TargetSegmentTable.InSetSelection--;
				this.Loading--;
			}

		}
		protected override void LoadRowStyles()
		{
			try
			{
				// The base styles whatever GridView points to, so it runs once with the source
				// table and once after the finally block restores the target table, which stays
				// the GridView afterwards.
				this.GridView = this.SourceSegmentTable;
				base.LoadRowStyles();
			}
			finally
			{
				this.GridView = this.TargetSegmentTable;
			}
			base.LoadRowStyles();
		}
		protected override void Search()
		{
			// Both counts are reset first, so with no wrapper the result is empty.
			SearchResultFullCount = 0;
			SearchResultCount = 0;
			if (this.DatabaseWrapper != null)
			{
				// The filter text is kept in the registry, "*" when none was stored.
				string filter = Registry.GetString("Filter", "*");
				LingoTranslationMemoryDatabaseWrapper wrapper = this.DatabaseWrapper as LingoTranslationMemoryDatabaseWrapper;
				// Wrappers that are not translation-memory wrappers are searched by filter alone,
				// without language or page arguments.
				if (wrapper == null)
				{
					this.DatabaseDocument = this.DatabaseWrapper.Search(filter);
					SearchResultCount = this.DatabaseWrapper.LastFullCount;
					return;
				}
				if (this.LanguagePairFilter != null)
				{
					this.DatabaseDocument = wrapper.Search(filter, this.LanguagePairFilter.SourceLanguage.Code, this.LanguagePairFilter.TargetLanguage.Code, this.Offset, this.RowsPerPage);
				}
				else
				{
					LingoTranslationMemoryController tmcontroller = this.TranslationMemory as LingoTranslationMemoryController;
					// With no filter, the memory's first pair is adopted and kept, so later
					// searches and the language list reuse it; if the memory has none, both
					// languages are passed as null.
					if (tmcontroller != null && tmcontroller.DatabaseWrapper != null && tmcontroller.GetLanguagePairs().Count() != 0)
					{
						this.LanguagePairFilter = tmcontroller.GetLanguagePairs().First();
					}

					if (this.LanguagePairFilter != null)
					{
						this.DatabaseDocument = wrapper.Search(filter, this.LanguagePairFilter.SourceLanguage.Code, this.LanguagePairFilter.TargetLanguage.Code, this.Offset, this.RowsPerPage);
					}
					else
						this.DatabaseDocument = wrapper.Search(filter, null, null, this.Offset, this.RowsPerPage);
				}
				SearchResultCount = wrapper.LastFullCount;
				// The pane view's languages follow the pair searched, whether chosen by the user,
				// taken from the project or picked from the memory; SourceLanguage and
				// TargetLanguage on the editor read them from the pane view.
				if (this.LanguagePairFilter != null)
				{
					mLingoDatabaseEditorPaneView.SourceLanguage = LanguagePairFilter.SourceLanguage.Code;
					mLingoDatabaseEditorPaneView.TargetLanguage = LanguagePairFilter.TargetLanguage.Code;
				}
			}


		}

		/// <summary>
		/// The project's source and current languages are read through reflection on the
		/// TELTATRO.LingoProjectKit.LingoProject type in the TELTATRO.Kits assembly found in the application
		/// folder. ApplicationException is thrown when that file does not exist.
		/// </summary>
		private LanguagePair GetLanguagesFromProject(IProject proj)
		{
			string classname = "LingoProject";
			string namespacename = "TELTATRO.LingoProjectKit";
			string curlangprop = "Language";
			string sourcelangprop = "SourceLanguage";

			Url url = new Url("app:TELTATRO.Kits.dll");
			if (!url.DoesFileExist())
				throw new ApplicationException();
			Assembly assem = Assembly.LoadFile(url.ToFileSystemPath());
			Type type = assem.GetType(string.Format("{0}.{1}", namespacename, classname));
			PropertyInfo sourcelangpropinfo = type.GetProperty(sourcelangprop);
			PropertyInfo curlangpropinfo = type.GetProperty(curlangprop);
			MethodInfo sourcelanggetter = sourcelangpropinfo.GetGetMethod();
			MethodInfo curlanggetter = curlangpropinfo.GetGetMethod();
			// The getters take no arguments, and Invoke needs proj to be an instance of the loaded
			// type.
			string sourcelang = (string)sourcelanggetter.Invoke(proj, new object[] { });
			string curlang = (string)curlanggetter.Invoke(proj,new object[]{});

			return new LanguagePair(sourcelang, curlang);

		}

		/// <summary>
		/// Tag problems are never reported for database documents.
		/// </summary>
		internal override bool ReportTagProblem()
		{
			return false;
		}

		internal override bool ReportTagProblem(int index,ref bool haveNotWarned)
		{
			return false;
		}

		public static Editor CreateEditor(IUrl url)
		{
			// OpenAs wins over the extension, which is checked only when OpenAs is empty: "a.lidb"
			// opened as "litdb" gets the termbase editor; anything else returns null.
			if (url.OpenAs == "litdb")
				return new LingoTermbaseDatabaseEditor();
			else if (string.IsNullOrEmpty(url.OpenAs) && url.HasExtensionIn("litdb"))
				return new LingoTermbaseDatabaseEditor();
			else if (url.OpenAs == "lidb")
				return new LingoTranslationMemoryDatabaseEditor();
			else if (string.IsNullOrEmpty(url.OpenAs) && url.HasExtensionIn("lidb"))
				return new LingoTranslationMemoryDatabaseEditor();
			return null;
		}

		protected override void OnOpened()
		{
			try
			{
				// ComputeFullCount makes the wrapper fill LastFullCount with the total, which
				// paging needs.
				this.DatabaseWrapper = CreateDatabaseWrapper();
				this.DatabaseWrapper.ExecContext = ExecContext;
				this.DatabaseWrapper.ComputeFullCount = true;
				this.DatabaseWrapper.Connect();
			}
			catch (ApplicationException e)
			{
				this.UA.ConfirmOK(e.Message);
			}
			// Both images come from the file's extension.
			this.SmallImage = this.SmallTypeImage = TELTATRO.AppKit.ApplicationResources.Shared.ExternalImageManager.GetSmallImageForExtension(this.CurrentUrl);
			base.OnOpened();
		}
		public override void OnAfterNewAdded(CommandContext cc)
		{
			// The empty note is cleared because a row now exists; the target selection handler is
			// called directly to refresh the panes, then the current cell moves to the first
			// selected row in the same column, which needs a selected row and a current cell.
			ResetEmptyNote();
			base.OnAfterNewAdded(cc);
			TargetSegments_SelectionChanged(null, null);
			TargetSegmentTable.CurrentCell = TargetSegmentTable.SelectedRows[0].Cells[TargetSegmentTable.CurrentCell.ColumnIndex];
		}

		protected override void SetAcceptableTranslation(int rowIndex, ITranslationSuggestion suggestion)
		{
			// An accepted suggestion overwrites both the source and translation text of the row.
			this.SetRowColumn(rowIndex, "Source", new PropertyPath(), suggestion.SourceSegment);
			this.SetRowColumn(rowIndex, "Translation", new PropertyPath(),suggestion.TargetSegment);
		}
		protected override void SetProposedStatus(int rowIndex, SegmentStatus currentStatus, SegmentStatus newStatus)
		{
		}
		/// <summary>
		/// Left empty; the count is set by Search.
		/// </summary>
		protected override void InitCount()
		{
		}
	}
}
