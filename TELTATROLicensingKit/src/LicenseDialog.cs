/*
 * Builds a fixed-size licence dialog whose result tells the caller whether the program may run.
 * All text comes from the LicenseController and the days left in the trial: a heading, the
 * limitations and benefits text, a key box with Activate, and the Buy Now, Continue Trial and Quit
 * buttons. OK comes from Continue Trial, which is disabled when no days are left, or from a
 * successful activation. Cancel comes from Quit or from closing the window.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.LicensingKit
{
    /// <summary>
    /// Shown at start-up while the program has no key: the days left in the trial, what the
    /// trial withholds and what registering brings; the user activates a key, buys one or goes
    /// on with the trial (while days are left). OK when the program may run.
    /// </summary>
    public class LicenseDialog : Form
    {
        readonly LicenseController mController;
        readonly TextBox mKey;

        public LicenseDialog(LicenseController controller)
        {
            mController = controller;
            // A fixed title is used when GlobalVariables.ProgramTitle is null; daysLeft is read
            // once and drives both the heading and the Continue Trial button.
            string title = GlobalVariables.ProgramTitle ?? "Lingo";
            int daysLeft = controller.TrialDaysLeft;

            Text = title + " Licence";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(520, 380);
            // The icon is set only when WizardIcon is given and its file exists, so a missing file
            // keeps the default form icon.
            string iconFile = controller.WizardIcon == null ? null : controller.WizardIcon.ToFileSystemPath();
            if (iconFile != null && File.Exists(iconFile))
            {
                Icon = new Icon(iconFile);
            }

            // With 1 day left the plural s is dropped ("1 day left"), 3 gives "3 days left", and 0
            // or fewer days switches the heading to the trial-ended message.
            Label heading = new Label
            {
                Name = "Heading",
                Dock = DockStyle.Top,
                Height = 48,
                Padding = new Padding(12, 0, 12, 0),
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font(Font.FontFamily, 11f, FontStyle.Bold),
                Text = daysLeft > 0
                    ? string.Format(CultureInfo.CurrentCulture, "{0} day{1} left in your trial of {2}.", daysLeft, daysLeft == 1 ? string.Empty : "s", title)
                    : string.Format(CultureInfo.CurrentCulture, "Your trial of {0} has ended.", title)
            };
            if (!string.IsNullOrEmpty(controller.WizardColorTheme))
            {
                // The theme is hex with an optional leading #; six digits get full alpha, so
                // #336699 becomes 0xFF336699, while eight digits keep their own alpha byte.
                heading.BackColor = Color.FromArgb((int)(uint.Parse(controller.WizardColorTheme.TrimStart('#'), NumberStyles.HexNumber) | (controller.WizardColorTheme.Length <= 7 ? 0xFF000000 : 0)));
                heading.ForeColor = Color.White;
            }

            // Missing texts become empty; CRLF is first reduced to \n so it is not doubled, then
            // every \n becomes Environment.NewLine, which a multiline TextBox needs to break
            // lines.
            TextBox information = new TextBox
            {
                Name = "Information",
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Bounds = new Rectangle(12, 60, 496, 200),
                Text = ((controller.TrialLimitations ?? string.Empty) + Environment.NewLine + (controller.RegisterBenefits ?? string.Empty)).Replace("\r\n", "\n").Replace("\n", Environment.NewLine)
            };

            Label keyLabel = new Label { Text = "License key:", Bounds = new Rectangle(12, 275, 90, 20) };
            mKey = new TextBox { Name = "Key", Bounds = new Rectangle(105, 272, 300, 23) };
            Button activate = new Button { Name = "Activate", Text = "Activate", Bounds = new Rectangle(413, 271, 95, 25) };
            activate.Click += OnActivateClick;

            // Buy Now is enabled only when a purchase page is configured.
            Button buy = new Button { Name = "Buy", Text = "Buy Now", Bounds = new Rectangle(12, 340, 95, 25), Enabled = !string.IsNullOrEmpty(controller.ECommercePage) };
            buy.Click += OnBuyClick;
            Button continueTrial = new Button
            {
                Name = "ContinueTrial",
                Text = "Continue Trial",
                Bounds = new Rectangle(290, 340, 110, 25),
                DialogResult = DialogResult.OK,
                Enabled = daysLeft > 0
            };
            Button quit = new Button { Name = "Quit", Text = "Quit", Bounds = new Rectangle(413, 340, 95, 25), DialogResult = DialogResult.Cancel };
            // Enter clicks Continue Trial and Esc clicks Quit.
            AcceptButton = continueTrial;
            CancelButton = quit;

            // The heading is the only docked control; the others use fixed bounds that start at y
            // 60, below its 48-pixel height.
            Controls.AddRange(new Control[] { information, keyLabel, mKey, activate, buy, continueTrial, quit, heading });
        }

        void OnActivateClick(object sender, EventArgs e)
        {
            // A valid key closes the dialog with OK; the message gets the program name by dropping
            // " Licence" from the window text.
            if (mController.Activate(mKey.Text))
            {
                MessageBox.Show(this, "Thank you. " + Text.Replace(" Licence", string.Empty) + " is activated.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                return;
            }
            // After an invalid key the dialog stays open with focus back in the key box for
            // another try.
            MessageBox.Show(this, "This license key is not valid for this version.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            mKey.Focus();
        }

        void OnBuyClick(object sender, EventArgs e)
        {
            try
            {
                // The page is handed to the shell by Process.Start; a failure to open it is shown
                // with the page and the error message instead of being thrown.
                Process.Start(mController.ECommercePage);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Could not open " + mController.ECommercePage + Environment.NewLine + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
