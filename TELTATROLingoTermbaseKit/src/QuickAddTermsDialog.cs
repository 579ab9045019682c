/*
 * Collects two languages, two terms and a destination termbase, and on OK adds the pair through
 * the termbase's Add as two TermbaseTerm values. OnDialogInit fills the controls from the public
 * properties, OnValidateInput requires every field, and OnAcceptInput writes the choices back to
 * those properties before adding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.ControlsKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Adds one pair of terms (Language1, Language2) to a termbase as a new concept; OK adds it.
    /// </summary>
    public class QuickAddTermsDialog : Dialog
    {
        ComboBox mLanguage1;
        ComboBox mLanguage2;
        TextBox mTerm1;
        TextBox mTerm2;
        ComboBox mTermbase;
        Button mOK;
        Button mCancel;

        public QuickAddTermsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Offers its termbases as destinations.
        /// </summary>
        public ITermbaseAdminController TermbaseAdminController { get; set; }

        /// <summary>
        /// The termbase the pair goes to; after OK the one chosen.
        /// </summary>
        public ITermbase DestinationTermbase { get; set; }

        /// <summary>
        /// The language code of the first term; after OK the one chosen.
        /// </summary>
        public string Language1 { get; set; }

        /// <summary>
        /// The language code of the second term; after OK, the one chosen.
        /// </summary>
        public string Language2 { get; set; }

        void InitializeComponent()
        {
            mLanguage1 = new LanguageComboBox { Name = "mLanguage1", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            mLanguage2 = new LanguageComboBox { Name = "mLanguage2", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            mTerm1 = new TextBox { Name = "mTerm1", Dock = DockStyle.Fill };
            mTerm2 = new TextBox { Name = "mTerm2", Dock = DockStyle.Fill };
            mTermbase = new ComboBox { Name = "mTermbase", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(table, "Language 1:", mLanguage1);
            AddRow(table, "Term 1:", mTerm1);
            AddRow(table, "Language 2:", mLanguage2);
            AddRow(table, "Term 2:", mTerm2);
            AddRow(table, "Termbase:", mTermbase);

            mOK = new Button { Name = "mOK", Text = "Add", AutoSize = true };
            mCancel = new Button { Name = "mCancel", Text = "Cancel", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { mCancel, mOK });

            Controls.Add(table);
            Controls.Add(buttons);
            ClientSize = new System.Drawing.Size(420, 200);
            MinimizeBox = false;
            MaximizeBox = false;
            Text = "Quick Add Terms";
        }

        static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            SetControl(mLanguage1, Language1);
            SetControl(mLanguage2, Language2);
            // Without a controller, only DestinationTermbase is offered; with neither, the list is
            // empty.
            List<ITermbase> termbases = TermbaseAdminController != null ? TermbaseAdminController.Termbases.ToList() : new[] { DestinationTermbase }.Where(t => t != null).ToList();
            AddList(mTermbase, termbases.Select(t => new DialogItem(t, ((Termbase)t).Name)), true);
            // Selected by reference: termbases do not tell themselves apart by text.
            mTermbase.SelectedIndex = termbases.IndexOf(DestinationTermbase);
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // The || chain stops at the first empty field, so later fields are not checked on that
            // pass.
            if (!ValidateNonEmpty(mLanguage1, "Language 1") || !ValidateNonEmpty(mTerm1, "Term 1")
                || !ValidateNonEmpty(mLanguage2, "Language 2") || !ValidateNonEmpty(mTerm2, "Term 2")
                || !ValidateNonEmpty(mTermbase, "Termbase"))
            {
                e.Cancel = true;
                return;
            }
            base.OnValidateInput(e);
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            Language1 = GetControlString(mLanguage1);
            Language2 = GetControlString(mLanguage2);
            // The properties are set before the add, so callers can read the choices even when the
            // pair already exists.
            DestinationTermbase = (ITermbase)GetControl(mTermbase);
            // Both terms are trimmed before the add, so surrounding spaces never reach the
            // termbase; the third TermbaseTerm argument is null for both.
            string term1 = mTerm1.Text.Trim(), term2 = mTerm2.Text.Trim();
            UploadStatus status = DestinationTermbase.Add(new TermbaseTerm(Language1, term1, null), new TermbaseTerm(Language2, term2, null));
            // An existing pair is only reported and other statuses pass silently; in every case
            // the dialog still goes on to the base acceptance.
            if (status == UploadStatus.ERROR_ALREADY_EXISTS)
            {
                UA.ConfirmOK(string.Format("\"{0}\" and \"{1}\" are in the termbase already.", term1, term2));
            }
            base.OnAcceptInput(e);
        }
    }
}
