/*
 * Shows a two-column grid of Left and Right language entries drawn from a database wrapper. When
 * the editor opens, it creates and connects a wrapper if none is set. Search runs the stored
 * filter through that wrapper and records the hit count. LoadData uses the count either to fill
 * the grid or to show an empty note. After each do or undo operation, the editor rechecks the row
 * count to keep that note current.
 */
using System.Windows.Forms;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.GridViewEditorKit;

namespace TELTATRO.LingoDatabaseEditorKit
{
    public abstract class LingoDatabaseGridViewEditor : GridViewEditor
    {
        /// <summary>
        /// Called by OnOpened only when no wrapper has been assigned yet; OnOpened connects the
        /// result.
        /// </summary>
        protected abstract IDatabaseWrapper CreateDatabaseWrapper();

        public override string RegistryRoot
        {
            get { return "LingoDatabaseGridViewEditor"; }
        }

        public override string TypeLabel
        {
            get { return "Database View"; }
        }

        public override bool CanRunProperties
        {
            get { return true; }
        }

        public LingoDatabaseGridViewEditor()
        {
            HideExtension = true;
            CanPaste = false;
            CanDelete = true;
            MarkDeleted = true;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Treats only the attributes matching the Left and Right column names as child-node
        /// attributes; any other name, including a differently cased one, returns false.
        /// </summary>
        public override bool IsChildNodeAttribute(XmlNode root, string attribute)
        {
            return (attribute == "Left" || attribute == "Right");
        }

        #region Init and document creation
        public override void Init()
        {
            base.Init();
        }

        protected override void PostInitCapabilities()
        {
            base.PostInitCapabilities();
            
            // These are set after the base call, so they override whatever the base capability
            // setup chose, leaving save-in-place as the only save option.
            CanSave = true;
            CanSaveAs = false;
            CanSaveTo = false;
        }
        #endregion

        protected override void Search()
        {
            // Both counts are zeroed first, so with no wrapper LoadData sees a count of zero and
            // shows the empty note.
            SearchResultFullCount = 0;
            SearchResultCount = 0;

            if (DatabaseWrapper != null)
            {
                // The filter comes from the editor's stored settings and falls back to "*" when
                // none is saved.
                string filter = Registry.GetString("Filter", "*");
                DatabaseDocument = DatabaseWrapper.Search(filter);
                // This relies on LastFullCount; OnOpened turns on ComputeFullCount for any wrapper
                // it creates.
                SearchResultCount = DatabaseWrapper.LastFullCount;
            }
        }

        protected override void LoadData()
        {
            try
            {
                // Loading is raised for the whole reload and lowered in finally, so an exception
                // in base.LoadData cannot leave it raised.
                Loading++;

                // Both the editor's row list and the grid's rows are cleared, so an empty result
                // leaves no stale rows behind the note.
                Rows.Clear();
                GridView.Rows.Clear();

                if (SearchResultCount == 0)
                {
                    SetEmptyNote("(no results found)");
                }
                else
                {
                    ResetEmptyNote();
                    base.LoadData();
                }
            }
            finally
            {
                Loading--;
            }
        }

        protected override GridViewPaneView CreateGridView()
        {
            LingoDatabaseGridViewPaneView view = new LingoDatabaseGridViewPaneView();
            return view;
        }

        public override void OnAfterDoOperation(Operation op)
        {
            base.OnAfterDoOperation(op);
            // Rechecked after every operation because a delete can empty the grid, or an undo can
            // refill it, without a new search.
            if (GridView.RowCount == 0)
            {
                SetEmptyNote("(no results found)");
            }
            else
            {
                ResetEmptyNote();
            }
        }

        public override void OnAfterUndoOperation(Operation op)
        {
            base.OnAfterUndoOperation(op);
            if (GridView.RowCount == 0)
            {
                SetEmptyNote("(no results found)");
            }
            else
            {
                ResetEmptyNote();
            }
        }

        protected override void BuildStandardToolStripItems(ToolStrip strip)
        {
            base.BuildStandardToolStripItems(strip);

            // The filter and count commands follow a separator placed after the standard items.
            Command.AddSeparatorTo(strip);
            new ViewSearchFilterCommand().AddTo(this, strip);
            new ViewSearchViewCountCommand().AddTo(this, strip);
        }

        protected override void OnOpened()
        {
            if (DatabaseWrapper == null)
            {
                // The wrapper receives its exec context and full-count flag before Connect;
                // OwnsDatabaseWrapper records that this editor created it, unlike a wrapper
                // supplied beforehand.
                DatabaseWrapper = this.CreateDatabaseWrapper();
                DatabaseWrapper.ExecContext = ExecContext;
                DatabaseWrapper.ComputeFullCount = true;
                OwnsDatabaseWrapper = true;
                DatabaseWrapper.Connect();
            }

            base.OnOpened();
        }

        protected override void LoadColumns(GridViewPaneView view)
        {
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                {
                    column.DefaultCellStyle = new DataGridViewCellStyle();
                    column.HeaderText = "Left Language";
                    column.Name = "Left";
                    column.Resizable = DataGridViewTriState.True;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    column.ReadOnly = false;
                    column.Visible = true;
                }
                // Only the Left column is registered as searchable; Right is added without this
                // call.
                view.SetSearchable(column, true);
                view.Columns.Add(column);
            }
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                {
                    column.DefaultCellStyle = new DataGridViewCellStyle();
                    column.HeaderText = "Right Language";
                    column.Name = "Right";
                    column.Resizable = DataGridViewTriState.True;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    column.ReadOnly = false;
                    column.Visible = true;
                }
                view.Columns.Add(column);
            }
            // A filler column is appended after the two language columns.
            LoadFillerColumn(view);
        }
    }
}
