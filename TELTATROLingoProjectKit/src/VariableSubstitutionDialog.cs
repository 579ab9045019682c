/*
 * Offers a checkbox for replacing variables and a drop-down of targets whose values override the
 * project's own: first a "project's own values" entry that stores null, then every .fltar file
 * found from the project's folder. The drop-down is enabled only while the checkbox is checked. On
 * OK both choices are copied to properties, and ChosenOverrideFile is null either when not
 * replacing or when the first entry is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Asks, for a Flare project a project is updated from, whether its variables are replaced
    /// by their values, and the values of which of its targets (the .fltar files of its folder
    /// tree) override the project's own.
    /// </summary>
    public class VariableSubstitutionDialog : Dialog
    {
        /// <summary>
        /// The extension has no dot; ExtensionListToPatternList turns it into the file pattern used
        /// for the search.
        /// </summary>
        const string TargetExtension = "fltar";

        readonly IUrl mFlareProject;
        readonly CheckBox mReplaceVariables = new CheckBox { Name = "mReplaceVariables", Text = "&Replace variables with their values", AutoSize = true };
        readonly ComboBox mOverrideFile = new ComboBox { Name = "mOverrideFile", DropDownStyle = ComboBoxStyle.DropDownList };

        public VariableSubstitutionDialog(IUrl flareProject)
        {
            mFlareProject = flareProject;
            Button ok = new Button { Name = "mOK", Text = "OK" };
            Button cancel = new Button { Name = "mCancel", Text = "Cancel" };
            mReplaceVariables.Location = new Point(12, 12);
            Controls.Add(new Label { Text = "Take the &values of this target:", AutoSize = true, Location = new Point(12, 44) });
            mOverrideFile.SetBounds(12, 62, 360, 21);
            ok.SetBounds(216, 100, 75, 23);
            cancel.SetBounds(297, 100, 75, 23);
            Controls.AddRange(new Control[] { mReplaceVariables, mOverrideFile, ok, cancel });
            ClientSize = new Size(384, 135);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VariableSubstitutionDialog";
            Text = "Variables";
        }

        public bool ReplaceVariables { get; private set; }

        /// <summary>The chosen target; null for the project's own values.</summary>
        public IUrl ChosenOverrideFile { get; private set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // The null value stands for the project's own values, and this entry is the default.
            AddList(mOverrideFile, null, "(the project's own values)");
            // The search starts at the folder holding the project file. Each item shows the name
            // without its extension, so "Print.fltar" appears as "Print", and stores the Url as
            // its value.
            foreach (Url target in FileSystem.Shared.CollectFiles(mFlareProject.ToFolder(), Url.ExtensionListToPatternList(TargetExtension), FileTreeOperation.AllChildrenOnly))
                AddList(mOverrideFile, target, target.NameWithoutExtension);
            mOverrideFile.SelectedIndex = 0;
        }

        protected override void OnUpdateUI(Control c)
        {
            base.OnUpdateUI(c);
            // Keeps the target list disabled whenever the checkbox is clear.
            mOverrideFile.Enabled = mReplaceVariables.Checked;
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            ReplaceVariables = mReplaceVariables.Checked;
            // When not replacing, any target still chosen in the disabled list is discarded.
            ChosenOverrideFile = ReplaceVariables ? (IUrl)GetControl(mOverrideFile) : null;
        }
    }
}
