/*
 * Lets the user pick a TBX or XML file and a destination termbase. On Import it hands both to a
 * TBXImportController and shows its counts in mResult, leaving the dialog open. The property named
 * TermbaseManager supplies the termbases, and OnUpdateUI keeps Import disabled until a path is
 * typed and a termbase is selected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Imports a TBX file into a termbase as new concepts (TBXImportController) and shows what
    /// came in; Close ends the dialog.
    /// </summary>
    public class TBXImportDialog : Dialog
    {
        TextBox mFile;
        Button mBrowse;
        ComboBox mTermbase;
        Label mResult;
        Button mImport;
        Button mCancel;

        public TBXImportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Offers its termbases as destinations.
        /// </summary>
        public ITermbaseAdminController TermbaseManager { get; set; }

        /// <summary>
        /// The termbase to import into; after an import the one chosen.
        /// </summary>
        public Termbase DestinationTermbase { get; set; }

        void InitializeComponent()
        {
            mFile = new TextBox { Name = "mFile", Dock = DockStyle.Fill };
            mFile.TextChanged += (s, e) => OnUpdateUI(mFile);
            mBrowse = new Button { Name = "mBrowse", Text = "Browse...", AutoSize = true };
            mTermbase = new ComboBox { Name = "mTermbase", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            mResult = new Label { Name = "mResult", AutoSize = true, MaximumSize = new System.Drawing.Size(440, 0) };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.Controls.Add(new Label { Text = "TBX file:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(mFile, 1, 0);
            table.Controls.Add(mBrowse, 2, 0);
            table.Controls.Add(new Label { Text = "Termbase:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(mTermbase, 1, 1);
            table.Controls.Add(mResult, 0, 2);
            table.SetColumnSpan(mResult, 3);

            mImport = new Button { Name = "mImport", Text = "Import", AutoSize = true };
            mCancel = new Button { Name = "mCancel", Text = "Close", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { mCancel, mImport });

            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = mImport;
            ClientSize = new System.Drawing.Size(460, 170);
            MinimizeBox = false;
            MaximizeBox = false;
            Text = "Import TBX";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // Only Termbase instances are listed; without TermbaseManager, only
            // DestinationTermbase if it is set. IndexOf gives -1 when it is absent, leaving
            // nothing selected.
            List<Termbase> termbases = (TermbaseManager != null ? TermbaseManager.Termbases.OfType<Termbase>() : new[] { DestinationTermbase }.Where(t => t != null)).ToList();
            AddList(mTermbase, termbases.Select(t => new DialogItem(t, t.Name)), true);
            // Selected by reference: termbases do not tell themselves apart by text.
            mTermbase.SelectedIndex = termbases.IndexOf(DestinationTermbase);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mBrowse)
            {
                // The file dialog opens on the path already in the box.
                using (var dlg = new OpenFileDialog { Filter = "TBX files (*.tbx)|*.tbx|XML files (*.xml)|*.xml|All files (*.*)|*.*", FileName = mFile.Text })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        mFile.Text = dlg.FileName;
                    }
                }
                return true;
            }
            if (c == mImport)
            {
                Import();
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            mImport.Enabled = mFile.Text.Trim().Length > 0 && mTermbase.SelectedIndex >= 0;
            base.OnUpdateUI(c);
        }

        void Import()
        {
            IUrl url = new Url(mFile.Text.Trim());
            // A missing file ends the import before DestinationTermbase changes or a controller is
            // made.
            if (!url.DoesFileExist())
            {
                mResult.Text = string.Format("There is no file {0}.", url.ToUIString());
                return;
            }
            DestinationTermbase = (Termbase)GetControl(mTermbase);
            // A fresh controller is made for each click, so the counts shown belong to this import
            // alone.
            var controller = new TBXImportController { Url = url, Termbase = DestinationTermbase };
            Cursor = Cursors.WaitCursor;
            try
            {
                controller.Import();
                // The text labels the controller's ExceptionCount as errors; it is shown only when
                // Import returns normally.
                mResult.Text = string.Format("Imported {0} concepts with {1} terms into {2} ({3} warnings, {4} errors).",
                    controller.NewConceptCount, controller.NewTermCount, DestinationTermbase.Name, controller.WarningCount, controller.ExceptionCount);
            }
            catch (Exception x)
            {
                // Any exception from the import is shown in the label, and the finally block
                // restores the cursor in every case.
                mResult.Text = "The import failed: " + x.Message;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
