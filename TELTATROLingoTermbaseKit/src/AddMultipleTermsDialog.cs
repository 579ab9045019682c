/*
 * OnDialogInit puts the term lists side by side in a two-column grid, padding the shorter list
 * with empty cells, and shows the contexts, the language names and the termbases. OnValidateInput
 * first commits any open cell edit, then requires a termbase and at least one complete pair.
 * OnAcceptInput replaces SourceTerms and TargetTerms with the trimmed complete pairs, so equal
 * indices form a pair again, and reads the chosen termbase. Pairs reads the grid afresh on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Shows the term pairs picked in a segment (SourceTerms[i] with TargetTerms[i]) with their
    /// segments as context, lets the user edit and add pairs and choose the termbase. After OK the
    /// term lists hold the complete pairs, for the caller to add to DestinationTermbase.
    /// </summary>
    public class AddMultipleTermsDialog : Dialog
    {
        DataGridView mTerms;
        TextBox mSourceContext;
        TextBox mTargetContext;
        ComboBox mTermbase;
        Button mOK;
        Button mCancel;

        public AddMultipleTermsDialog()
        {
            InitializeComponent();
            // The lists start empty, so OnDialogInit can read their Count even when the caller
            // sets no terms.
            SourceTerms = new StringList();
            TargetTerms = new StringList();
        }

        /// <summary>
        /// Offers its termbases as destinations; the writable one comes chosen.
        /// </summary>
        public ITermbaseAdminController TermbaseAdminController { get; set; }

        /// <summary>
        /// The termbase chosen.
        /// </summary>
        public ITermbase DestinationTermbase { get; set; }

        public ITokenizedString SourceContext { get; set; }

        public ITokenizedString TargetContext { get; set; }

        /// <summary>
        /// Where the source terms were picked in SourceContext, if known.
        /// </summary>
        public object SourceSelection { get; set; }

        public object TargetSelection { get; set; }

        public StringList SourceTerms { get; set; }

        public StringList TargetTerms { get; set; }

        /// <summary>
        /// The language code of the source terms.
        /// </summary>
        public string Language1 { get; set; }

        public string Language2 { get; set; }

        /// <summary>
        /// The table has four rows; the third, holding the grid, takes all the spare height, so
        /// only the grid grows when the dialog is resized. The button panel flows right to left, so
        /// Cancel sits rightmost with Add to its left.
        /// </summary>
        void InitializeComponent()
        {
            mSourceContext = new TextBox { Name = "mSourceContext", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Height = 40 };
            mTargetContext = new TextBox { Name = "mTargetContext", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Height = 40 };
            mTerms = new DataGridView { Name = "mTerms", Dock = DockStyle.Fill, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            mTerms.Columns.Add("Source", "Source");
            mTerms.Columns.Add("Target", "Target");
            mTermbase = new ComboBox { Name = "mTermbase", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(new Label { Text = "Source context:", AutoSize = true }, 0, 0);
            table.Controls.Add(mSourceContext, 1, 0);
            table.Controls.Add(new Label { Text = "Target context:", AutoSize = true }, 0, 1);
            table.Controls.Add(mTargetContext, 1, 1);
            table.Controls.Add(new Label { Text = "Terms:", AutoSize = true }, 0, 2);
            table.Controls.Add(mTerms, 1, 2);
            table.Controls.Add(new Label { Text = "Termbase:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 3);
            table.Controls.Add(mTermbase, 1, 3);

            mOK = new Button { Name = "mOK", Text = "Add", AutoSize = true };
            mCancel = new Button { Name = "mCancel", Text = "Cancel", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { mCancel, mOK });

            Controls.Add(table);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(520, 340);
            MinimizeBox = false;
            Text = "Add Terms to Termbase";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // Only the header text changes; the column names Source and Target are still used to
            // find cells in Pairs.
            mTerms.Columns["Source"].HeaderText = XmlLanguageManager.Shared.GetFullName(Language1);
            mTerms.Columns["Target"].HeaderText = XmlLanguageManager.Shared.GetFullName(Language2);
            SetControl(mSourceContext, SourceContext == null ? null : SourceContext.DisplayString);
            SetControl(mTargetContext, TargetContext == null ? null : TargetContext.DisplayString);
            // With 3 source terms and 2 target terms this adds 3 rows, the last with an empty
            // target cell. Pairs drops such a row unless the user fills it in.
            for (int i = 0; i < Math.Max(SourceTerms.Count, TargetTerms.Count); i++)
            {
                mTerms.Rows.Add(i < SourceTerms.Count ? SourceTerms[i] : null, i < TargetTerms.Count ? TargetTerms[i] : null);
            }
            // Without a controller the termbase list stays empty, so validation fails on the
            // termbase.
            if (TermbaseAdminController != null)
            {
                // If DestinationTermbase is null and no termbase is writable, IndexOf gets null
                // and returns -1, which leaves nothing selected.
                List<ITermbase> termbases = TermbaseAdminController.Termbases.ToList();
                // Each item shows the termbase Name and stores the termbase itself as its value,
                // which GetControl returns on accept.
                AddList(mTermbase, termbases.Select(t => new DialogItem(t, ((Termbase)t).Name)), true);
                // Selected by reference: termbases do not tell themselves apart by text.
                mTermbase.SelectedIndex = termbases.IndexOf(DestinationTermbase ?? termbases.FirstOrDefault(t => t.IsWritable));
            }
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // EndEdit commits a cell still being edited, so a term typed without leaving its cell
            // is included in Pairs.
            mTerms.EndEdit();
            if (!ValidateNonEmpty(mTermbase, "Termbase"))
            {
                e.Cancel = true;
                return;
            }
            if (!Pairs().Any())
            {
                UA.ReportException("Enter at least one pair of a source and a target term.");
                e.Cancel = true;
                return;
            }
            base.OnValidateInput(e);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            // Pairs runs twice over the unchanged grid, so both lists get the same rows in the
            // same order.
            SourceTerms = new StringList(Pairs().Select(p => p[0]));
            TargetTerms = new StringList(Pairs().Select(p => p[1]));
            DestinationTermbase = (ITermbase)GetControl(mTermbase);
            base.OnAcceptInput(e);
        }

        /// <summary>
        /// The rows with both terms filled in, trimmed.
        /// </summary>
        IEnumerable<string[]> Pairs()
        {
            // IsNewRow leaves out the blank row where new entries are typed. A row whose source or
            // target is empty or whitespace is dropped, and ("  printer ", "Drucker") becomes
            // ["printer", "Drucker"].
            return from DataGridViewRow row in mTerms.Rows
                   where !row.IsNewRow
                   let pair = new[] { GetCell<string>(row.Cells["Source"]), GetCell<string>(row.Cells["Target"]) }
                   where !string.IsNullOrWhiteSpace(pair[0]) && !string.IsNullOrWhiteSpace(pair[1])
                   select new[] { pair[0].Trim(), pair[1].Trim() };
        }
    }
}
