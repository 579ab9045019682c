using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.GridViewEditorKit
{
    /// <summary>
    /// An editor showing an XML document as a grid: one row per child element of RootDataElement.
    /// With a DatabaseWrapper the document is the result of a search (the "Filter" setting) and is
    /// saved back through the wrapper's Upload.
    /// </summary>
    public abstract class GridViewEditor : Editor
    {
        static readonly ConditionalWeakTable<XmlDocumentFragment, GridViewEditor> smParsed = new ConditionalWeakTable<XmlDocumentFragment, GridViewEditor>();
        readonly List<object> mRows = new List<object>();
        Label mEmptyNote;

        public IDatabaseWrapper DatabaseWrapper { get; set; }

        /// <summary>
        /// Dispose also disposes DatabaseWrapper.
        /// </summary>
        public bool OwnsDatabaseWrapper { get; set; }

        /// <summary>
        /// The document the last search returned.
        /// </summary>
        public XmlDocument DatabaseDocument { get; set; }

        /// <summary>
        /// The number of entries the last search loaded, and the number it matched in all.
        /// </summary>
        public int SearchResultCount { get; set; }

        public int SearchResultFullCount { get; set; }

        /// <summary>
        /// Above zero while the rows are being rebuilt.
        /// </summary>
        public int Loading { get; set; }

        /// <summary>
        /// The rows' items (nodes, or what an editor keeps per row) in load order; a row's source
        /// index is its place here.
        /// </summary>
        public List<object> Rows { get { return mRows; } }

        /// <summary>
        /// The grid the rows show in; a grid set here belongs to the editor.
        /// </summary>
        public GridViewPaneView GridView
        {
            get
            {
                return mGridView;
            }
            protected set
            {
                mGridView = value;
                if (value != null)
                {
                    value.Editor = this;
                }
            }
        }

        GridViewPaneView mGridView;

        /// <summary>
        /// The element whose child elements are the rows: the root of DatabaseDocument, else of Document.
        /// </summary>
        public virtual XmlNode RootDataElement
        {
            get
            {
                XmlDocument doc = DatabaseDocument ?? Document;
                return doc == null ? null : doc.DocumentElement;
            }
        }

        /// <summary>
        /// The selection's rows are the rows' nodes rather than the grid rows.
        /// </summary>
        public virtual bool UseRowNodes { get { return false; } }

        public override void Init()
        {
            base.Init();
            GridView = CreateGridView();
            GridView.Dock = DockStyle.Fill;
            Controls.Add(GridView);
            GridView.BringToFront();
            LoadAllColumns();
        }

        bool mColumnsLoaded;

        /// <summary>
        /// The editor's columns, then the hidden SourceNode column that keeps each row's XML.
        /// </summary>
        void LoadAllColumns()
        {
            LoadColumns(GridView);
            GridView.Columns.Add(new DataGridViewTextBoxColumn { Name = "SourceNode", Visible = false });
            mColumnsLoaded = true;
        }

        protected virtual GridViewPaneView CreateGridView()
        {
            return new GridViewPaneView();
        }

        protected abstract void LoadColumns(GridViewPaneView view);

        protected virtual void LoadFillerColumn(GridViewPaneView view)
        {
            view.AddFillerColumn();
        }

        /// <summary>
        /// Commands go to the grid first.
        /// </summary>
        public override IResponder GetFirstResponder()
        {
            return GridView ?? base.GetFirstResponder();
        }

        protected override void OnOpened()
        {
            if (!mColumnsLoaded && GridView != null)
            {
                LoadAllColumns();
            }
            SearchAndLoad();
            SortOnOpened();
            base.OnOpened();
        }

        /// <summary>
        /// Sorts the rows once the document is loaded; by default they stay in load order.
        /// </summary>
        protected virtual void SortOnOpened()
        {
            if (GridView.SortedColumn != null)
            {
                GridView.Sort(GridView.SortedColumn, GridView.SortOrder == SortOrder.Descending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending);
            }
        }

        #region Search and load

        protected void SearchAndLoad()
        {
            Search();
            LoadData();
            LoadRowStyles();
        }

        /// <summary>
        /// Styles the rows of GridView: a row marked deleted shows grayed out.
        /// </summary>
        protected virtual void LoadRowStyles()
        {
            foreach (DataGridViewRow row in GridView.Rows)
            {
                XmlNode node = row.Tag as XmlNode;
                if (node != null && node.GetAttributeString("Deleted", null) != null)
                {
                    row.DefaultCellStyle.ForeColor = SystemColors.GrayText;
                }
            }
        }

        /// <summary>
        /// A new row of GridView, added at its end.
        /// </summary>
        protected virtual DataGridViewRow SpawnNewRow()
        {
            return GridView.Rows[GridView.Rows.Add()];
        }

        /// <summary>
        /// Takes the row at displayIndex out of the grid.
        /// </summary>
        public virtual void RemoveRow(int displayIndex)
        {
            GridView.Rows.RemoveAt(displayIndex);
        }

        /// <summary>
        /// The grid column that shows the document property attribute: the column of that name.
        /// </summary>
        public virtual string MapPropertyToColumn(string attribute)
        {
            return attribute;
        }

        /// <summary>
        /// Searches DatabaseWrapper with the "Filter" setting ("*" when none) into DatabaseDocument.
        /// </summary>
        protected virtual void Search()
        {
            SearchResultCount = SearchResultFullCount = 0;
            if (DatabaseWrapper == null)
                return;
            DatabaseDocument = DatabaseWrapper.Search(Registry.GetString("Filter", "*"));
            SearchResultFullCount = DatabaseWrapper.LastFullCount;
            XmlNode root = RootDataElement;
            SearchResultCount = root == null ? 0 : root.LookupChildren(null).Count;
        }

        /// <summary>
        /// Rebuilds the rows from RootDataElement.
        /// </summary>
        protected virtual void LoadData()
        {
            mRows.Clear();
            GridView.Rows.Clear();
            LoadData(RootDataElement);
        }

        /// <summary>
        /// Adds a row for each child element of root.
        /// </summary>
        protected virtual void LoadData(XmlNode root)
        {
            if (root != null)
            {
                foreach (XmlNode node in root.LookupChildren(null))
                    AddRow(node);
            }
        }

        /// <summary>
        /// Appends node to Rows and a grid row for it, filled by LoadNode.
        /// </summary>
        public virtual void AddRow(XmlNode node)
        {
            DataGridViewRow row = SpawnNewRow();
            row.Tag = node;
            mRows.Add(node);
            LoadNode(node, row);
        }

        /// <summary>
        /// Fills the row's cells with GetDisplayColumn of their column names.
        /// </summary>
        protected virtual void LoadNode(XmlNode node, DataGridViewRow row)
        {
            foreach (DataGridViewCell cell in row.Cells)
                cell.Value = GetDisplayColumn(node, cell.OwningColumn.Name);
        }

        public XmlNode GetNodeAt(int srcIndex)
        {
            return mRows[srcIndex] as XmlNode;
        }

        /// <summary>
        /// Shows note over the empty grid.
        /// </summary>
        public void SetEmptyNote(string note)
        {
            if (mEmptyNote == null)
            {
                mEmptyNote = new Label { AutoSize = true, BackColor = Color.Transparent, ForeColor = SystemColors.GrayText };
                GridView.Controls.Add(mEmptyNote);
            }
            mEmptyNote.Text = note;
            mEmptyNote.Location = new Point(8, GridView.ColumnHeadersHeight + 8);
            mEmptyNote.Visible = true;
        }

        /// <summary>
        /// The empty note shows.
        /// </summary>
        public bool HasEmptyNote
        {
            get { return mEmptyNote != null && mEmptyNote.Visible; }
        }

        public void ResetEmptyNote()
        {
            if (mEmptyNote != null)
                mEmptyNote.Visible = false;
        }

        #endregion

        #region Columns

        /// <summary>
        /// Whether attribute is held by a child element of root rather than by an attribute.
        /// </summary>
        public virtual bool IsChildNodeAttribute(XmlNode root, string attribute)
        {
            return false;
        }

        public virtual object GetColumn(XmlNode root, string attribute)
        {
            if (!IsChildNodeAttribute(root, attribute))
                return root.GetAttributeString(attribute, null);
            XmlNode child = root.LookupChild(attribute);
            return child == null ? null : child.InnerText;
        }

        public virtual void SetColumn(XmlNode root, string attribute, string value)
        {
            if (IsChildNodeAttribute(root, attribute))
                root.AquireChild(attribute).InnerText = value ?? string.Empty;
            else
                root.SetAttributeString(attribute, value);
        }

        /// <summary>
        /// The text a cell shows for attribute.
        /// </summary>
        public virtual object GetDisplayColumn(XmlNode root, string attribute)
        {
            return GetColumn(root, attribute);
        }

        /// <summary>
        /// The value of attribute in the row at source index.
        /// </summary>
        protected virtual object GetRowColumn(int index, string attribute, PropertyPath rootpath)
        {
            return GetColumn(GetNodeAt(index), attribute);
        }

        /// <summary>
        /// Sets attribute in the row at source index; returns what the cell is to show, or null to
        /// leave the cell as it is.
        /// </summary>
        protected virtual object SetRowColumn(int index, string attribute, PropertyPath rootpath, object value)
        {
            XmlNode node = GetNodeAt(index);
            SetColumn(node, attribute, value as string);
            return GetDisplayColumn(node, attribute);
        }

        /// <summary>
        /// ("row", index, "attribute", name): the value of the row's column (GetRowColumn); other
        /// paths as the editor's.
        /// </summary>
        public override object TryGetProperty(PropertyPath path, object defValue)
        {
            int index;
            if (path.TryGetAt(0) == "row" && path.TryGetAt(2) == "attribute" && int.TryParse(path.TryGetAt(1), out index))
            {
                return GetRowColumn(index, path.TryGetAt(3), path) ?? defValue;
            }
            return base.TryGetProperty(path, defValue);
        }

        /// <summary>
        /// The value of attribute in the row at source index.
        /// </summary>
        public object GetRowColumn(int index, string attribute)
        {
            return GetRowColumn(index, attribute, new PropertyPath("row", index));
        }

        /// <summary>
        /// Sets attribute in the row at source index; returns what the cell is to show.
        /// </summary>
        public object SetRowColumn(int index, string attribute, object value)
        {
            return SetRowColumn(index, attribute, new PropertyPath("row", index), value);
        }

        /// <summary>
        /// Sets the value and shows what SetRowColumn returns in the row's cell.
        /// </summary>
        internal void SetRowValue(int index, string attribute, object value)
        {
            object display = SetRowColumn(index, attribute, new PropertyPath("row", index), value);
            if (display != null)
                GridView[attribute, GridView.SourceIndex2DisplayIndex(index)].Value = display;
        }

        #endregion

        #region New items

        /// <summary>
        /// The XML of a new row; null when the editor makes none.
        /// </summary>
        public virtual string CreateNewItemSource()
        {
            return null;
        }

        /// <summary>
        /// Parses xml into a fragment of the rows' document, ready for InsertGridViewEditorChange.
        /// </summary>
        public XmlDocumentFragment Parse(string xml)
        {
            XmlDocumentFragment fragment = RootDataElement.OwnerDocument.CreateDocumentFragment();
            fragment.InnerXml = xml;
            smParsed.Add(fragment, this);
            return fragment;
        }

        internal static GridViewEditor ParsedBy(XmlDocumentFragment fragment)
        {
            GridViewEditor editor;
            if (!smParsed.TryGetValue(fragment, out editor))
                throw new System.ArgumentException("The fragment was not made by GridViewEditor.Parse.", "fragment");
            return editor;
        }

        /// <summary>
        /// Selects the row just added.
        /// </summary>
        public virtual void OnAfterNewAdded(CommandContext cc)
        {
            if (GridView.RowCount == 0)
                return;
            GridView.ClearSelection();
            GridView.Rows[GridView.RowCount - 1].Selected = true;
        }

        #endregion

        #region Commands

        public override bool OnCommand(CommandContext cc)
        {
            if (cc.Command is EditPropertiesCommand && OnEditPropertiesCommand(cc))
                return true;
            if (cc.Command is ViewSearchFilterCommand && OnViewSearchFilterCommand(cc))
                return true;
            if (cc.Command is FileCloseCommand && OnFileCloseCommand(cc))
                return true;
            if (cc.Command is ViewSearchViewCountCommand)
            {
                if (cc.InUpdate)
                {
                    cc.Enabled = true;
                    cc.Value = SearchResultFullCount > SearchResultCount ? string.Format("{0} of {1}", SearchResultCount, SearchResultFullCount) : SearchResultCount.ToString();
                }
                return true;
            }
            return base.OnCommand(cc);
        }

        /// <summary>
        /// Shows the properties of the selected row; false: the editor has none to show.
        /// </summary>
        protected virtual bool OnEditPropertiesCommand(CommandContext cc)
        {
            return false;
        }

        protected virtual bool OnFileCloseCommand(CommandContext cc)
        {
            return false;
        }

        /// <summary>
        /// Shows the filter as the value; run with a new filter (cc.Argument), stores it and
        /// searches again. Returns whether the filter changed.
        /// </summary>
        protected virtual bool OnViewSearchFilterCommand(CommandContext cc)
        {
            string filter = Registry.GetString("Filter", "*");
            if (cc.InUpdate)
            {
                cc.Enabled = DatabaseWrapper != null;
                cc.Value = filter;
                return true;
            }
            string value = cc.Argument as string;
            if (string.IsNullOrEmpty(value))
                value = "*";
            if (value == filter)
                return false;
            Registry.Set("Filter", value);
            SearchAndLoad();
            return true;
        }

        #endregion

        #region Save

        /// <summary>
        /// Uploads DatabaseDocument through DatabaseWrapper; without a wrapper saves Document.
        /// </summary>
        public override bool SaveTo(IUrl url)
        {
            if (DatabaseWrapper == null)
                return base.SaveTo(url);
            if (DatabaseDocument != null)
                DatabaseWrapper.Upload(DatabaseDocument);
            return true;
        }

        /// <summary>
        /// After the editor holding this one saved: reads the saved entries back, and the undo
        /// history starts anew.
        /// </summary>
        public void OnParentSaved()
        {
            Editor owner = OperationManager.Owner;
            owner.OperationManager = OperationManager = new OperationManager(owner);
            SearchAndLoad();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && OwnsDatabaseWrapper && DatabaseWrapper != null)
                DatabaseWrapper.Dispose();
            base.Dispose(disposing);
        }
    }
}
