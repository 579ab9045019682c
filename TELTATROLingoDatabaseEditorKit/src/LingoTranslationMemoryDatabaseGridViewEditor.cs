/*
 * Edits a translation memory as a grid in which each row is one tu element under the document's
 * body element, showing its first two variants as source and target with their languages. LoadNode
 * fills the cells and stores either the tuv node (language cells) or the tokenized string (text
 * cells) in each cell's Tag. SetRowColumn writes edits back to the XML through those tags and
 * FetchRelevantNode. The ILingoDoubleTranslationView members let another pane read and write the
 * selected row, and RowBeforeRefresh keeps the last singly selected row so a write still lands
 * while no single row is selected.
 */
using System;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XmlKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoTranslationMemoryInterfaceKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
	public class LingoTranslationMemoryDatabaseGridViewEditor : LingoDatabaseGridViewEditor, ILingoDoubleTranslationView
	{
		/// <summary>
		/// Index of the last row returned as the single selection by
		/// GetSelectedTranslatedSelection; Init sets it to -1, meaning none yet.
		/// </summary>
		private int RowBeforeRefresh { get; set; }

		public override string RegistryRoot
		{
			get { return "LingoTranslationMemoryDatabaseGridViewEditor"; }
		}

		public override string TypeLabel
		{
			get { return "Translation Memory"; }
		}

		public override System.Xml.XmlNode RootDataElement
		{
			get
			{
				if (DatabaseDocument == null)
					return base.RootDataElement;
				// Rows are read from the body child of the document element, not from the document
				// element itself.
				return DatabaseDocument.DocumentElement.LookupChild("body");
			}
		}

		public string SourceLanguage
		{
			get
			{
				// Null unless exactly one row is selected.
				if (GridView.SelectedRows.Count != 1)
					return null;
				return GridView.SelectedRows[0].Cells["SourceLanguage"].Value as string;
			}
			set
			{
				// Requires at least one selected row; its display index is converted to the source
				// index that RunSetOperation takes.
				DataGridViewRow row = GridView.SelectedRows[0];
				int index = GridView.DisplayIndex2SrcIndex(row.Index);
				GridView.RunSetOperation(index, "SourceLanguage", value);
			}
		}

		public string TargetLanguage
		{
			get
			{
				if (GridView.SelectedRows.Count != 1)
					return null;
				return GridView.SelectedRows[0].Cells["TargetLanguage"].Value as string;
			}
			set
			{
				DataGridViewRow row = GridView.SelectedRows[0];
				int index = GridView.DisplayIndex2SrcIndex(row.Index);
				GridView.RunSetOperation(index, "TargetLanguage", value);
			}
		}

		public LingoTranslationMemoryDatabaseGridViewEditor()
		{
			HideExtension = true;
			CanPaste = false;
			CanDelete = true;
			this.MarkDeleted = true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}


		public override bool IsChildNodeAttribute(XmlNode root, string attribute)
		{
			return base.IsChildNodeAttribute(root, attribute);
		}


		public override void Init()
		{
			base.Init();
			// With -1, GetSelectedTranslatedSelection returns null until a single row has been
			// selected.
			RowBeforeRefresh = -1;
		}

		protected override void PostInitCapabilities()
		{
			base.PostInitCapabilities();
		}

		protected override void LoadColumns(GridViewPaneView view)
		{
			// SortOrder holds each row's load position, set in LoadNode, and stays hidden and out
			// of search.
			DataGridViewTextBoxColumn sortorderColumn = 
				view.AddStandardTextColumn("SortOrder", "SortOrder", true);
			sortorderColumn.Visible = false;
			view.SetSearchable(sortorderColumn, false);

			DataGridViewTextBoxColumn sourcelanguageColumn =
				view.AddStandardTextColumn("SourceLanguage", "Source Language", true);
			view.SetSearchable(sourcelanguageColumn, true);

			DataGridViewTextBoxColumn sourceColumn =
				view.AddStandardTextColumn("Source", "Source", true);
			view.SetSearchable(sourceColumn, true);

			DataGridViewTextBoxColumn targetlanguageColumn =
				view.AddStandardTextColumn("TargetLanguage", "Target Language", true);
			view.SetSearchable(targetlanguageColumn, true);

			DataGridViewTextBoxColumn targetColumn =
				view.AddStandardTextColumn("Target", "Target", true);
			view.SetSearchable(targetColumn, true);

			LoadFillerColumn(view);
		}

		protected override IDatabaseWrapper CreateDatabaseWrapper()
		{
			return TranslationMemory.DatabaseWrapper;
		}

		protected override void LoadData(System.Xml.XmlNode root)
		{
			base.LoadData(root);
		}


		public override string CreateNewItemSource()
		{
			// A default missing from the shared registry is written as an empty attribute. With en
			// and de the result is a tu with srclang="en", an en tuv holding New Source and a de
			// tuv holding New Target.
			string srcLang = Registry.Shared.GetString("DefaultLanguages/SourceLanguage", string.Empty);
			string tgtLang = Registry.Shared.GetString("DefaultLanguages/TargetLanguage", string.Empty);
			return string.Format("<tu srclang=\"{0}\"><tuv xml:lang=\"{0}\"><seg>New Source</seg></tuv><tuv xml:lang=\"{1}\"><seg>New Target</seg></tuv></tu>", 
				srcLang, tgtLang);
		}

		public override void SetColumn(System.Xml.XmlNode root, string attribute, string value)
		{
			base.SetColumn(root, attribute, value);
		}

		/// <summary>
		/// Returns the seg of the tuv that plays the requested role. The first tuv is kept for
		/// Source when its language equals srclang, and for Target when it does not; otherwise the
		/// second is used. Example: srclang de with tuvs en then de gives the de tuv for Source and
		/// the en tuv for Target. A second tuv must exist whenever it is chosen.
		/// </summary>
		private XmlNode FetchRelevantNode(XmlNode tunode, string attribute)
		{
			string sourceLang = tunode.GetAttributeString("srclang", null);
			XmlNodeList tuvs = tunode.LookupChildren("tuv");
			XmlNode tuvnode = tuvs[0];
			string lang = tuvnode.GetAttributeString("xml:lang", null);
			if ((attribute == "Source") ^ (sourceLang == lang))
				tuvnode = tuvs[1];

			XmlNode segnode = tuvnode.AquireChild("seg");
			return segnode;
		}

		protected override object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
		{
			// Cell tags are addressed by display row, while the XML node is fetched by source
			// index, so both indexes are needed.
			int displayIndex = GridView.SourceIndex2DisplayIndex(index);
			if (attribute == "Source" || attribute == "Target")
			{
				// Plain text is wrapped in a TokenizedString. The Tag gets the tokenized form, the
				// seg's inner XML gets its TMX form, and the display form becomes the cell value.
				ITokenizedString text = value as ITokenizedString;
				if (text == null)
					text = new TokenizedString(value as string);
				GridView[attribute, displayIndex].Tag = text;
				XmlNode tunode = GetNodeAt(index);
				tunode = FetchRelevantNode(tunode, attribute);
				tunode.InnerXml = text.TmxString;
				return text.DisplayString;
			}

			if (attribute.EndsWith("Language"))
			{
				// The language cell's Tag holds the tuv node set by LoadNode, so the new language
				// is written straight onto that variant. A new source language also becomes the
				// tu's srclang, which FetchRelevantNode compares against.
				XmlNode langNode = GridView[attribute, displayIndex].Tag as XmlNode;
				langNode.SetAttributeString("xml:lang", value as string);
				if (attribute == "SourceLanguage")
					langNode.ParentNode.SetAttributeString("srclang", value as string);
				return value;
			}

			// Other columns, such as SortOrder, are handled by the base editor.
			return base.SetRowColumn(index, attribute, rootpath, value);
		}

		public override object GetColumn(System.Xml.XmlNode root, string attribute)
		{
			if (attribute == "Source" || attribute == "Target")
			{
				XmlNode tunode = root;
				tunode = FetchRelevantNode(tunode, attribute);
				// Returns the seg's inner XML in TMX form, not the display text shown in the cell.
				return tunode.InnerXml;
			}

			return base.GetColumn(root, attribute);
		}

		public override object GetDisplayColumn(System.Xml.XmlNode root, string attribute)
		{
			return base.GetDisplayColumn(root, attribute);
		}

		protected override void LoadNode(XmlNode node, DataGridViewRow row)
		{
			TranslationUnit unit = new TranslationUnit(node);
			if (unit.Count == 0)
				// actually this shouldn't happen, we can only get rows that are tus
				return;

			// SortOrder records the row's position at load time.
			row.Cells["SortOrder"].Value = row.Index;

			// The tags set here are what SetRowColumn and the selection getters read later.
			row.Cells["SourceLanguage"].Value = unit[0].Language;
			row.Cells["SourceLanguage"].Tag = unit[0].Root;
			row.Cells["Source"].Value = unit[0].TokenizedString.DisplayString;
			row.Cells["Source"].Tag = unit[0].TokenizedString;

			// Should mean there are no translations
			if (unit.Count == 1)
			{
				// An empty variant is added so that unit[1] exists for the target cells below.
				TranslationUnitVariant tuv = new TranslationUnitVariant();
				unit.Add(tuv);
			}

			row.Cells["TargetLanguage"].Value = unit[1].Language;
			row.Cells["TargetLanguage"].Tag = unit[1].Root;
			row.Cells["Target"].Value = unit[1].TokenizedString.DisplayString;
			row.Cells["Target"].Tag = unit[1].TokenizedString;
		}

		protected override GridViewPaneView CreateGridView()
		{
			return new LingoTranslationMemoryDatabaseGridViewPaneView();
		}

		protected override bool OnEditPropertiesCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				// Enabled only while a row is selected; otherwise the segment edit pane is opened
				// for the first selected row's display index.
				cc.Enabled = GridView.SelectedRows.Count > 0;
				return true;
			}
			else
			{
				ViewOpenDatabaseSegmentEditPaneCommand command = new ViewOpenDatabaseSegmentEditPaneCommand();
				return CommandRouter.TryInvoke(this, this, command, GridView.SelectedRows[0].Index);
			}
		}

		#region ILingoTranslationView Members

		bool ILingoTranslationView.ReadOnly 
		{
			get { return base.ReadOnly; }
		}

		public virtual ITokenizedString GetSelectedSourceText()
		{
			if (GridView.SelectedRows.Count != 1)
				return null;
			return GridView.SelectedRows[0].Cells["Source"].Tag as ITokenizedString;
		}

		public virtual object GetSelectedTranslatedSelection()
		{
			// With exactly one row selected, its index is remembered and that row returned.
			// Otherwise the remembered row is returned if it is still inside the grid, and null if
			// none was remembered or it is out of range. Example: remembered 7 with a grid of 5
			// rows gives null.
			if (GridView.SelectedRows.Count != 1)
			{
				if (RowBeforeRefresh < 0)
					return null;
				if (RowBeforeRefresh >= GridView.RowCount)
					return null;
			}
			else
				RowBeforeRefresh = GridView.SelectedRows[0].Index;
			return GridView.Rows[RowBeforeRefresh];
		}

		public virtual ITokenizedString GetSelectedTranslatedText()
		{
			if (GridView.SelectedRows.Count != 1)
				return null;
			return GridView.SelectedRows[0].Cells["Target"].Tag as ITokenizedString;
		}

		public virtual void SetSelectedTranslatedText(ITokenizedString translation, object selection, 
			bool propagate)
		{
			if (translation == null)
				return;
			// The selection is expected to be a DataGridViewRow as returned by
			// GetSelectedTranslatedSelection. A row outside the grid, such as one removed from it
			// with index -1, is redirected once to the remembered row; the recursion stops there
			// because that row's index equals RowBeforeRefresh.
			DataGridViewRow selectedRow = (DataGridViewRow)selection;
			if (selectedRow.Index < 0 || selectedRow.Index >= GridView.RowCount)
			{
				if (selectedRow.Index != RowBeforeRefresh)
					SetSelectedTranslatedText(translation, GridView.Rows[RowBeforeRefresh], propagate);
				return;
			}

			// Text equal to the selected row's current target is not written again.
			if (translation.Equals(GetSelectedTranslatedText()))
				return;
			int index = GridView.DisplayIndex2SrcIndex(selectedRow.Index);
			GridView.RunSetOperation(index, "Target", translation);
		}

		public void SetSelectedSourceText(TELTATRO.AppKit.ITokenizedString corrected, object selection, bool propagate)
		{
			if (corrected == null)
				return;
			// Identical text leaves the grid untouched; otherwise the source seg is rewritten
			// through the same set operation as the target.
			if (corrected.Equals(GetSelectedSourceText()))
				return;
			DataGridViewRow selectedRow = (DataGridViewRow)selection;
			if (selectedRow.Index < 0 || selectedRow.Index >= GridView.RowCount)
			{
				if (selectedRow.Index != RowBeforeRefresh)
					SetSelectedSourceText(corrected, GridView.Rows[RowBeforeRefresh], propagate);
				return;
			}
			int index = GridView.DisplayIndex2SrcIndex(selectedRow.Index);
			GridView.RunSetOperation(index, "Source", corrected);
		}

		public virtual void MoveNext()
		{
			// Moves the selection and the current cell to the next row's Target cell; on the last
			// row nothing changes.
			int index = GridView.CurrentRow.Index;
			if (index == GridView.RowCount - 1)
				return;
			GridView.Rows[index].Selected = false;
			GridView.Rows[index + 1].Selected = true;
			GridView.CurrentCell = GridView.Rows[index + 1].Cells["Target"];
		}

		public virtual void MovePrevious()
		{
			int index = GridView.CurrentRow.Index;
			// On the first row nothing changes; otherwise the selection and current cell move to
			// the previous row's Target cell.
			if (index == 0)
				return;
			GridView.Rows[index].Selected = false;
			GridView.Rows[index - 1].Selected = true;
			GridView.CurrentCell = GridView.Rows[index - 1].Cells["Target"];
		}

		public virtual object GetSelectedSourceSelection()
		{
			// Source and target share one row, so the same row object serves as both selections.
			return GetSelectedTranslatedSelection();
		}

		#endregion
	}
}
