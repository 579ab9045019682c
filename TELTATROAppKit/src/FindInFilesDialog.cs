/*
 * Collects the settings for Find in Files. When the dialog starts, it fills the filter list from
 * the calling MdiEditor and restores the last phrase and filter from Registry. Validation refuses
 * an empty phrase, and accepting stores the phrase and filter for next time. Callers read Phrase,
 * FilterKey and MatchCase after the dialog closes with Find.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// Asks what Find in Files looks for: the phrase, the files (a filter of the main editor,
    /// MdiEditor.LoadFindFileFilters) and whether case matters. The phrase and filter are kept for
    /// next time.
    /// </summary>
    public class FindInFilesDialog : Dialog
    {
        readonly TextBox mPhrase = new TextBox { Name = "mPhrase" };
        /// <summary>
        /// DropDownList style allows only the filters the editor put into the list, never typed
        /// text.
        /// </summary>
        readonly ComboBox mFilter = new ComboBox { Name = "mFilter", DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox mMatchCase = new CheckBox { Name = "mMatchCase", Text = "Match &case", AutoSize = true };

        public FindInFilesDialog()
        {
            Text = "Find in Files";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 150);
            Controls.Add(new Label { Text = "Find &what:", AutoSize = true, Location = new Point(12, 12) });
            mPhrase.SetBounds(12, 30, 356, 20);
            Controls.Add(mPhrase);
            Controls.Add(new Label { Text = "&Look in:", AutoSize = true, Location = new Point(12, 58) });
            mFilter.SetBounds(12, 76, 240, 21);
            Controls.Add(mFilter);
            mMatchCase.Location = new Point(264, 78);
            Controls.Add(mMatchCase);
            // Both buttons sit on one row 115 pixels down, and at 75 pixels wide the gap between
            // them (212 to 293) is 6 pixels.
            Controls.Add(NewButton("mOK", "Find", 212));
            Controls.Add(NewButton("mCancel", "Cancel", 293));
        }

        static Button NewButton(string name, string text, int left)
        {
            Button button = new Button { Name = name, Text = text };
            button.SetBounds(left, 115, 75, 23);
            return button;
        }

        public string Phrase
        {
            get { return mPhrase.Text; }
        }

        /// <summary>
        /// The key of the filter chosen ("topics", "translatables" ...).
        /// </summary>
        public string FilterKey
        {
            // Yields null when no filter is chosen or when the chosen value isn't a string.
            get { return GetControl(mFilter) as string; }
        }

        public bool MatchCase
        {
            get { return mMatchCase.Checked; }
        }

        protected override void OnDialogInit(EventArgs e)
        {
            // When the caller's editor isn't an MdiEditor, the filter list stays empty.
            MdiEditor editor = CommandRouter.FindEditor(Caller) as MdiEditor;
            if (editor != null)
            {
                editor.LoadFindFileFilters(this, mFilter);
            }
            mPhrase.Text = Registry.GetString("Phrase", string.Empty);
            // Reselects the filter saved last time, if the list still contains it.
            SetControl(mFilter, Registry.GetString("Filter", null));
            // Falls back to the first filter when none was saved or the saved one is no longer
            // offered.
            if (mFilter.SelectedIndex < 0 && mFilter.Items.Count > 0)
            {
                mFilter.SelectedIndex = 0;
            }
            base.OnDialogInit(e);
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            // The phrase must contain text before the dialog can close with Find.
            e.Cancel = !ValidateNonEmpty(mPhrase, "The phrase");
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            // Values are stored only on accept, so a cancelled dialog keeps the previous ones.
            Registry.Set("Phrase", Phrase);
            Registry.Set("Filter", FilterKey);
            base.OnAcceptInput(e);
        }
    }
}
