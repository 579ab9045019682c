/*
 * Changes a project's source and target languages in a small fixed-size dialog whose lists start
 * at the project's current languages. The OK button is enabled only while both lists have a
 * selection. Validation first rejects equal languages, then asks the calling MDI editor to save
 * its dirty documents. Only when both steps pass does OnAcceptInput hand the new pair to the
 * project.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.ControlsKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Changes the languages of a project: the source and target language lists show its
    /// languages; OK (with two different languages) saves and closes the documents the calling
    /// editor has open, then updates the project and its XLIFF files (LingoProject.ChangeLanguages).
    /// </summary>
    public class ChangeProjectLanguagesDialog : Dialog
    {
        readonly LingoProject mProject;
        readonly LanguageComboBox mSourceLanguage = new LanguageComboBox();
        readonly LanguageComboBox mTargetLanguage = new LanguageComboBox();

        public ChangeProjectLanguagesDialog(LingoProject project)
        {
            mProject = project;
            Text = "Change Project Languages";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 150);
            AddLanguageList(mSourceLanguage, "mSourceLanguage", "&Source language:", 12);
            AddLanguageList(mTargetLanguage, "mTargetLanguage", "&Target language:", 62);
            // OnUpdateUI finds this button by the name "mOK", so the two must stay in step.
            AddButton("mOK", "OK", 212);
            AddButton("mCancel", "Cancel", 293);
        }

        void AddLanguageList(ComboBox box, string name, string label, int top)
        {
            box.Name = name;
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            box.SetBounds(12, top + 18, 356, 21);
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, top) });
            Controls.Add(box);
        }

        void AddButton(string name, string text, int left)
        {
            Button button = new Button { Name = name, Text = text };
            button.SetBounds(left, 115, 75, 23);
            Controls.Add(button);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            // The initial selection is set before base.OnDialogInit runs.
            SetControl(mSourceLanguage, mProject.SourceLanguage);
            SetControl(mTargetLanguage, mProject.Language);
            base.OnDialogInit(e);
        }

        protected override void OnUpdateUI(Control c)
        {
            Control ok = Controls["mOK"];
            // This checks only that both lists have a selection; whether they are equal is left to
            // validation.
            ok.Enabled = GetControl(mSourceLanguage) != null && GetControl(mTargetLanguage) != null;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            base.OnValidateInput(e);
            // The static object.Equals compares the two values and treats two nulls as equal.
            if (Equals(GetControl(mSourceLanguage), GetControl(mTargetLanguage)))
            {
                UA.ReportException("The source and target languages must differ.");
                e.Cancel = true;
                return;
            }
            // The editor is found from the dialog's Caller, and without an MDI editor the save
            // step is skipped. A false result from SaveDirtyContainedEditors keeps the dialog
            // open.
            MdiEditor editor = CommandRouter.FindEditor(Caller) as MdiEditor;
            if (editor != null && !editor.SaveDirtyContainedEditors(true, true))
            {
                e.Cancel = true;
            }
        }

        protected override void OnAcceptInput(EventArgs e)
        {
            // This runs only after validation has passed, so the two languages differ and dirty
            // documents have been saved. The selected values are cast to string codes.
            mProject.ChangeLanguages((string)GetControl(mSourceLanguage), (string)GetControl(mTargetLanguage));
            base.OnAcceptInput(e);
        }
    }
}
