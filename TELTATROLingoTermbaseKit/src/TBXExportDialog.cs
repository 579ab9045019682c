/*
 * Lets the user pick a termbase and a target file, then exports on the Export button while the
 * dialog stays open. OnDialogInit lists the termbases, and Browse suggests a file name. OnUpdateUI
 * keeps Export disabled until both a path and a termbase are chosen. Export writes the file and
 * puts the outcome in mResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// Writes every entry of a termbase to a TBX file and shows how many; Close ends the dialog.
    /// </summary>
    public class TBXExportDialog : Dialog
    {
        ComboBox mTermbase;
        TextBox mFile;
        Button mBrowse;
        Label mResult;
        Button mExport;
        Button mCancel;

        public TBXExportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Offers its termbases for export.
        /// </summary>
        public ITermbaseAdminController TermbaseAdminController { get; set; }

        /// <summary>
        /// The termbase to export; after an export the one chosen.
        /// </summary>
        public Termbase TermbaseToExport { get; set; }

        void InitializeComponent()
        {
            mTermbase = new ComboBox { Name = "mTermbase", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            mFile = new TextBox { Name = "mFile", Dock = DockStyle.Fill };
            mFile.TextChanged += (s, e) => OnUpdateUI(mFile);
            mBrowse = new Button { Name = "mBrowse", Text = "Browse...", AutoSize = true };
            mResult = new Label { Name = "mResult", AutoSize = true, MaximumSize = new System.Drawing.Size(440, 0) };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(6) };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.Controls.Add(new Label { Text = "Termbase:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            table.Controls.Add(mTermbase, 1, 0);
            table.Controls.Add(new Label { Text = "TBX file:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            table.Controls.Add(mFile, 1, 1);
            table.Controls.Add(mBrowse, 2, 1);
            table.Controls.Add(mResult, 0, 2);
            table.SetColumnSpan(mResult, 3);

            mExport = new Button { Name = "mExport", Text = "Export", AutoSize = true };
            mCancel = new Button { Name = "mCancel", Text = "Close", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.AddRange(new Control[] { mCancel, mExport });

            Controls.Add(table);
            Controls.Add(buttons);
            AcceptButton = mExport;
            ClientSize = new System.Drawing.Size(460, 170);
            MinimizeBox = false;
            MaximizeBox = false;
            Text = "Export TBX";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // Only Termbase instances from the controller are listed; without a controller, only
            // TermbaseToExport if it is set. IndexOf gives -1 when it is absent, which leaves
            // nothing selected.
            List<Termbase> termbases = (TermbaseAdminController != null ? TermbaseAdminController.Termbases.OfType<Termbase>() : new[] { TermbaseToExport }.Where(t => t != null)).ToList();
            AddList(mTermbase, termbases.Select(t => new DialogItem(t, t.Name)), true);
            // Selected by reference: termbases do not tell themselves apart by text.
            mTermbase.SelectedIndex = termbases.IndexOf(TermbaseToExport);
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c == mBrowse)
            {
                Termbase termbase = GetControl(mTermbase) as Termbase;
                using (var dlg = new SaveFileDialog { Filter = "TBX files (*.tbx)|*.tbx|All files (*.*)|*.*", DefaultExt = "tbx" })
                {
                    // A typed path is kept. An empty box with a termbase chosen suggests its name
                    // instead, so a termbase named Legal gives Legal.tbx.
                    dlg.FileName = mFile.Text.Length > 0 || termbase == null ? mFile.Text : termbase.Name + ".tbx";
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        mFile.Text = dlg.FileName;
                    }
                }
                return true;
            }
            if (c == mExport)
            {
                Export();
                return true;
            }
            return base.OnControlClicked(c);
        }

        protected override void OnUpdateUI(Control c)
        {
            // Also called from mFile's TextChanged, so the button follows typing; a path made only
            // of spaces does not count.
            mExport.Enabled = mFile.Text.Trim().Length > 0 && mTermbase.SelectedIndex >= 0;
            base.OnUpdateUI(c);
        }

        void Export()
        {
            // Stored before the export runs, so it holds the choice even when the export fails.
            TermbaseToExport = (Termbase)GetControl(mTermbase);
            IUrl url = new Url(mFile.Text.Trim());
            Cursor = Cursors.WaitCursor;
            try
            {
                // Connect comes before Search. The count shown is read from LastFullCount after
                // the search with *.
                TermbaseToExport.Connect();
                var tbx = new TBXFile();
                tbx.LoadDocument(TermbaseToExport.Search("*"));
                tbx.Save(url);
                mResult.Text = string.Format("Exported {0} entries of {1} to {2}.", TermbaseToExport.LastFullCount, TermbaseToExport.Name, url.ToUIString());
            }
            catch (Exception x)
            {
                // Any failure is shown in the label rather than thrown, and the dialog stays open
                // for another try.
                mResult.Text = "The export failed: " + x.Message;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
