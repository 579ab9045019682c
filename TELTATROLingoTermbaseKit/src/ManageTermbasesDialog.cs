/*
 * Shows the termbases of a TermbaseManager in a grid, one row per termbase with the termbase held
 * in the row's Tag, and turns clicks into calls on the manager. Create, Rename and Remove run
 * through Change, which catches file errors and then rebuilds the grid with LoadTermbases,
 * selecting the termbase the change returned. Checkbox edits reach OnCellValueChanged at once. The
 * counter mLoading marks the stretches where code fills the grid, so the handlers ignore the
 * changes that filling causes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Lists the termbases of a TermbaseManager with the ones lookups search (Active) and the one
    /// new terms go to (Writable), and creates, renames and removes termbases (a removed file goes
    /// to the trash). Every change applies at once.
    /// </summary>
    public class ManageTermbasesDialog : Dialog
    {
        DataGridView mTermbases;
        TextBox mName;
        Button mCreate;
        Button mRename;
        Button mRemove;
        Button mCancel;
        /// <summary>
        /// A counter rather than a flag, so nested fills keep the guard up until the outermost one
        /// ends.
        /// </summary>
        int mLoading;

        public ManageTermbasesDialog()
        {
            InitializeComponent();
        }

        public TermbaseManager TermbaseManager { get; set; }

        ITermbase SelectedTermbase
        {
            // Null when no row is selected or the row's Tag is not a termbase.
            get { return mTermbases.SelectedRows.Count == 0 ? null : mTermbases.SelectedRows[0].Tag as ITermbase; }
        }

        /// <summary>
        /// A checkbox edit stays pending until the cell loses focus; committing on the dirty-state
        /// change makes CellValueChanged fire on the click itself.
        /// </summary>
        void InitializeComponent()
        {
            mTermbases = new DataGridView { Name = "mTermbases", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, MultiSelect = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            mTermbases.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name", HeaderText = "Termbase", ReadOnly = true, FillWeight = 300 });
            mTermbases.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Active", HeaderText = "Active" });
            mTermbases.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Writable", HeaderText = "Writable" });
            mTermbases.CurrentCellDirtyStateChanged += (s, e) => { if (mTermbases.IsCurrentCellDirty) mTermbases.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            mTermbases.CellValueChanged += OnCellValueChanged;

            mName = new TextBox { Name = "mName", Width = 200 };
            mCreate = new Button { Name = "mCreate", Text = "Create", AutoSize = true };
            mRename = new Button { Name = "mRename", Text = "Rename", AutoSize = true };
            mRemove = new Button { Name = "mRemove", Text = "Remove", AutoSize = true };
            var nameRow = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            nameRow.Controls.AddRange(new Control[] { new Label { Text = "Name:", AutoSize = true, Anchor = AnchorStyles.Left }, mName, mCreate, mRename, mRemove });

            mCancel = new Button { Name = "mCancel", Text = "Close", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(mCancel);

            Controls.Add(mTermbases);
            Controls.Add(nameRow);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(520, 320);
            MinimizeBox = false;
            Text = "Manage Termbases";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // Nothing is selected at first, so Rename and Remove start disabled.
            LoadTermbases(null);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mCreate)
            {
                string name = mName.Text.Trim();
                if (ValidateNonEmpty(mName, "The name"))
                {
                    Change(() => TermbaseManager.AddTermbaseWithName(name));
                }
                return true;
            }
            if (c == mRename)
            {
                ITermbase termbase = SelectedTermbase;
                string name = mName.Text.Trim();
                // Renaming to the present name is skipped, so no renamed copy is made for it.
                if (termbase != null && ValidateNonEmpty(mName, "The name") && name != ((Termbase)termbase).Name)
                {
                    Change(() =>
                    {
                        // RenameTermbase carries Writable over to the renamed copy; setting it through
                        // the manager keeps that copy the only writable termbase.
                        bool writable = termbase.IsWritable;
                        ITermbase renamed = TermbaseManager.RenameTermbase(termbase, name);
                        if (writable)
                        {
                            TermbaseManager.WritableTermbase = renamed;
                        }
                        return renamed;
                    });
                }
                return true;
            }
            if (c == mRemove)
            {
                ITermbase termbase = SelectedTermbase;
                if (termbase != null)
                {
                    // Returning null leaves no row selected after the removal.
                    Change(() => { TermbaseManager.RemoveTermbase(termbase); return null; });
                }
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnSelectedIndexChanged(Control c)
        {
            // Filling the box with the selected name gives Rename a starting point. This is
            // skipped while the grid is being filled, because LoadTermbases sets the name itself
            // afterwards.
            if (c == mTermbases && mLoading == 0 && SelectedTermbase != null)
            {
                mName.Text = ((Termbase)SelectedTermbase).Name;
            }
            base.OnSelectedIndexChanged(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            mRename.Enabled = mRemove.Enabled = SelectedTermbase != null;
            base.OnUpdateUI(c);
        }

        /// <summary>
        /// Runs a change of the termbase files, then lists the termbases again with the one it
        /// returns selected; a file that cannot be made or moved is reported.
        /// </summary>
        void Change(Func<ITermbase> change)
        {
            ITermbase selected;
            try
            {
                // Only IOException and UnauthorizedAccessException are reported here, and on those
                // the grid is not reloaded; any other exception propagates out of this method.
                selected = change();
            }
            catch (Exception x) when (x is IOException || x is UnauthorizedAccessException)
            {
                UA.ReportException(x.Message);
                return;
            }
            LoadTermbases(selected);
        }

        void LoadTermbases(ITermbase selected)
        {
            mLoading++;
            try
            {
                // Rows are rebuilt from the manager on every call, and the selected termbase is
                // matched by reference.
                mTermbases.Rows.Clear();
                foreach (ITermbase termbase in TermbaseManager.Termbases)
                {
                    DataGridViewRow row = mTermbases.Rows[mTermbases.Rows.Add(((Termbase)termbase).Name, termbase.IsActive, termbase.IsWritable)];
                    row.Tag = termbase;
                    row.Selected = termbase == selected;
                }
            }
            finally
            {
                mLoading--;
            }
            if (selected != null)
            {
                mName.Text = ((Termbase)selected).Name;
            }
            // Refreshes the enabled state of Rename and Remove, which depends on the new
            // selection.
            OnUpdateUI(mTermbases);
        }

        void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores changes made from code, and events with a row index below 0, which come from
            // the header row.
            if (mLoading > 0 || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewRow row = mTermbases.Rows[e.RowIndex];
            ITermbase termbase = (ITermbase)row.Tag;
            bool value = GetCell<bool>(row.Cells[e.ColumnIndex]);
            string column = mTermbases.Columns[e.ColumnIndex].Name;
            if (column == "Active")
            {
                termbase.IsActive = value;
            }
            else if (column == "Writable")
            {
                // Only one termbase is writable: checking one unchecks the others.
                TermbaseManager.WritableTermbase = value ? termbase : null;
                mLoading++;
                try
                {
                    // Redraws every Writable box from IsWritable: with A writable, checking B
                    // leaves only B checked, and unchecking B leaves none. The counter keeps these
                    // SetCell calls from re-entering this handler.
                    foreach (DataGridViewRow r in mTermbases.Rows)
                    {
                        SetCell(r.Cells["Writable"], ((ITermbase)r.Tag).IsWritable);
                    }
                }
                finally
                {
                    mLoading--;
                }
            }
        }
    }
}
