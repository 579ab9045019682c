/*
 * Builds the first page of the new-align-project wizard, with one text box and Browse button for
 * the source and one for its translation. When the page becomes active it sets the wizard's
 * subheading and makes "SelectLanguage" the next page. Before the wizard moves forward,
 * OnValidateInput requires both boxes to be filled. It also requires the two paths to be two
 * folders, or two existing files of a type listed in AlignProject.DocumentExtensionList. Any
 * problem is shown as a warning and stops the move, while going back skips every check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AlignProjectKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.AlignControlsKit
{
    /// <summary>
    /// Wizard page "Start" of a new align project: the source document and its translation
    /// (attribute_SourceFiles, attribute_TargetProject), or a source folder and the folder of
    /// its translations.
    /// </summary>
    public class NewAlignProjectStartDialogPage : Dialog
    {
        /// <summary>
        /// The two path boxes hold the chosen source and translation, and each Browse button fills
        /// the box in its own row.
        /// </summary>
        readonly TextBox sync_attribute_SourceFiles = new TextBox { Name = "sync_attribute_SourceFiles" };
        readonly TextBox sync_attribute_TargetProject = new TextBox { Name = "sync_attribute_TargetProject" };
        readonly Button mBrowseSource = new Button { Name = "mBrowseSource", Text = "Browse..." };
        readonly Button mBrowseTarget = new Button { Name = "mBrowseTarget", Text = "Browse..." };

        public NewAlignProjectStartDialogPage()
        {
            // The rows start 52 pixels apart (top 12 and 64), so the first row's box, at 30 to 50,
            // ends above the second row's label.
            AddRow("&Source file or folder:", sync_attribute_SourceFiles, mBrowseSource, 12);
            AddRow("&Translated file or folder:", sync_attribute_TargetProject, mBrowseTarget, 64);
            ClientSize = new Size(466, 305);
            Name = "NewAlignProjectStartDialogPage";
            Text = "Files";
        }

        /// <summary>
        /// Places a label at top, the box 18 pixels lower and the button 16 pixels lower, so the
        /// taller button is centred on the box.
        /// </summary>
        void AddRow(string label, TextBox box, Button browse, int top)
        {
            Controls.Add(new Label { Text = label, AutoSize = true, Location = new Point(12, top) });
            box.SetBounds(12, top + 18, 355, 20);
            // The box is anchored left and right so it widens with the page, while the button,
            // anchored right, stays beside it.
            box.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            browse.SetBounds(373, top + 16, 81, 23);
            browse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(box);
            Controls.Add(browse);
        }

        protected override void OnDialogActivated(EventArgs e)
        {
            base.OnDialogActivated(e);
            WizardDialog.WizardSubheading = "Choose the files to align with their translations...";
            WizardDialog.SetNextPage("SelectLanguage");
        }

        /// <summary>
        /// Returns true once a Browse click is handled, and passes any other control to the base
        /// class.
        /// </summary>
        protected override bool OnControlClicked(Control c)
        {
            // Pairs the clicked button with the box in its row, and null means the click came from
            // neither Browse button.
            TextBox box = c == mBrowseSource ? sync_attribute_SourceFiles : c == mBrowseTarget ? sync_attribute_TargetProject : null;
            if (box == null)
                return base.OnControlClicked(c);
            // The dialog opens on the box's current text, and closing it with Cancel leaves the
            // box unchanged.
            using (OpenFileDialog dlg = new OpenFileDialog { FileName = GetControlString(box) })
            {
                // Document types are listed first, with an all-files entry after them.
                AddFilterExtensionList(dlg, "Documents", AlignProject.DocumentExtensionList);
                AddFilterAll(dlg);
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SetControl(box, dlg.FileName);
            }
            return true;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // Going back ends the check here, so an incomplete page never blocks the Back button.
            if (WizardDialog.IsGoingBack)
            {
                base.OnValidateInput(e);
                return;
            }
            // The evaluation short-circuits, so an empty source is reported without also checking
            // the translation.
            if (!ValidateNonEmpty(sync_attribute_SourceFiles, "The source") || !ValidateNonEmpty(sync_attribute_TargetProject, "The translation"))
            {
                e.Cancel = true;
                return;
            }
            string source = GetControlString(sync_attribute_SourceFiles);
            string target = GetControlString(sync_attribute_TargetProject);
            string problem = null;
            // A folder paired with a file is refused, and two folders pass without further checks
            // on this page.
            if (Directory.Exists(source) != Directory.Exists(target))
                problem = "Choose two files or two folders.";
            else if (!Directory.Exists(source))
            {
                // Checks the source before the target. For example, with an existing "a.docx" and
                // a missing target, the message names the target.
                foreach (string file in new[] { source, target })
                {
                    // Existence is tested before the extension, so a missing file is reported as
                    // missing whatever its type.
                    if (!File.Exists(file))
                        problem = file + " does not exist.";
                    else if (!new Url(file).HasExtensionIn(AlignProject.DocumentExtensionList))
                        problem = "Files of the type of " + Path.GetFileName(file) + " can't be aligned.";
                    // Stops at the first problem so that only one warning is shown.
                    if (problem != null)
                        break;
                }
            }
            if (problem != null)
            {
                UA.ReportWarning(problem);
                e.Cancel = true;
                return;
            }
            // The base validation runs only when every check above has passed.
            base.OnValidateInput(e);
        }
    }
}
