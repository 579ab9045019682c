using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Warns that the project still has untranslated files before it is exported; OK goes on,
    /// Cancel stops the export. Checking "Don't show this again" clears the show-once setting
    /// "UI/ShowOnce/Warning/Export" as OK closes it.
    /// </summary>
    public class ExportProjectWarningDialog : Dialog
    {
        public const string ShowOnceKey = "UI/ShowOnce/Warning/Export";

        readonly CheckBox mDontShowAgain = new CheckBox { Name = "mDontShowAgain", Text = "&Don't show this again", AutoSize = true };

        public ExportProjectWarningDialog()
        {
            Button ok = new Button { Name = "mOK", Text = "Export" };
            Button cancel = new Button { Name = "mCancel", Text = "Cancel" };
            Controls.Add(new Label
            {
                Text = "Some files of the project are not translated yet. Their text is exported in the source language.",
                Location = new Point(12, 12),
                Size = new Size(360, 36)
            });
            mDontShowAgain.Location = new Point(12, 56);
            ok.SetBounds(216, 84, 75, 23);
            cancel.SetBounds(297, 84, 75, 23);
            Controls.AddRange(new Control[] { mDontShowAgain, ok, cancel });
            ClientSize = new Size(384, 119);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportProjectWarningDialog";
            Text = "Untranslated Files";
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            base.OnAcceptInput(e);
            if (mDontShowAgain.Checked)
                Registry.SharedMadCap.Set(ShowOnceKey, false);
        }
    }
}
