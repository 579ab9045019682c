/*
 * Collects a project name and a parent folder on one wizard page and checks them before the wizard
 * moves on. The folder starts as My Projects under the user's documents. When the name is still
 * empty, it is filled from the first source file listed in the root dialog's
 * attribute_SourceFiles, and Browse picks a folder. Validation runs only when going forward; it
 * refuses empty fields, names with characters not allowed in file names, and a target that already
 * exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoControlsKit
{
    /// <summary>
    /// Wizard page "Folder": the name of a new project and the folder that gets a folder of that
    /// name for it. The folder is remembered; the name is proposed from the first source file.
    /// </summary>
    public class NewProjectFolderDialogPage : Dialog
    {
        readonly TextBox sync_attribute_Name = new TextBox { Name = "sync_attribute_Name" };
        readonly TextBox sync_attribute_Folder = new TextBox { Name = "sync_attribute_Folder" };
        readonly Button mBrowse = new Button { Name = "mBrowse", Text = "Browse..." };

        public NewProjectFolderDialogPage()
        {
            Controls.Add(new Label { Text = "Project &name:", AutoSize = true, Location = new Point(12, 12) });
            sync_attribute_Name.SetBounds(12, 30, 442, 20);
            Controls.Add(new Label { Text = "Project &folder:", AutoSize = true, Location = new Point(12, 64) });
            sync_attribute_Folder.SetBounds(12, 82, 355, 20);
            mBrowse.SetBounds(373, 80, 81, 23);
            sync_attribute_Name.Anchor = sync_attribute_Folder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            mBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Controls.AddRange(new Control[] { sync_attribute_Name, sync_attribute_Folder, mBrowse });
            ClientSize = new Size(466, 305);
            Name = "NewProjectFolderDialogPage";
            Text = "Folder";
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // The default is My Projects inside the user's documents folder.
            SetControl(sync_attribute_Folder, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "My Projects"));
            // Only the folder control gets the savevalue property, not the name.
            SetControlProperty(sync_attribute_Folder, "savevalue", true);
        }

        protected override void OnDialogActivated(EventArgs e)
        {
            base.OnDialogActivated(e);
            WizardDialog.WizardSubheading = "Name the project and choose where to create it...";
            string files = RootDialog.PropertyBag.GetString("attribute_SourceFiles");
            // A name is proposed only while the box is empty, so a typed name survives going back
            // and forth; files is '|'-separated, so a.resx|b.xml proposes a.
            if (GetControlString(sync_attribute_Name).Length == 0 && !string.IsNullOrEmpty(files))
                SetControl(sync_attribute_Name, new Url(files.Split('|')[0]).NameWithoutExtension);
        }

        protected override bool OnControlClicked(Control c)
        {
            // Clicks on other controls go to the base handler; Browse is handled here, and
            // returning true reports it handled.
            if (c != mBrowse)
                return base.OnControlClicked(c);
            // The picker opens at the current folder, and cancelling it leaves the field
            // unchanged.
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = GetControlString(sync_attribute_Folder) })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    SetControl(sync_attribute_Folder, dlg.SelectedPath);
            }
            return true;
        }

        protected override void OnValidateInput(CancelEventArgs e)
        {
            // Going back skips all checks, so an unfinished page never blocks leaving it backward.
            if (WizardDialog.IsGoingBack)
            {
                base.OnValidateInput(e);
                return;
            }
            // The checks run in order and stop at the first failure, setting Cancel so the wizard
            // stays on this page.
            if (!ValidateNonEmpty(sync_attribute_Name, "The project name") || !ValidateNonEmpty(sync_attribute_Folder, "The project folder"))
            {
                e.Cancel = true;
                return;
            }
            string name = GetControlString(sync_attribute_Name);
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                // Characters at or below space are left out of the shown list because they can't
                // be displayed.
                UA.ReportWarning("The project name can't hold any of these characters: " + string.Join(" ", Path.GetInvalidFileNameChars().Where(ch => ch > ' ')));
                e.Cancel = true;
                return;
            }
            // The project gets its own folder, named after the project, inside the chosen folder;
            // name Demo under My Projects gives My Projects\Demo.
            string folder = Path.Combine(GetControlString(sync_attribute_Folder), name);
            // An existing file of that name is refused as well as a folder, since either blocks
            // creating the project folder.
            if (Directory.Exists(folder) || File.Exists(folder))
            {
                UA.ReportWarning(folder + " already exists. Choose another name or folder.");
                e.Cancel = true;
                return;
            }
            // Base validation runs only after every check here has passed.
            base.OnValidateInput(e);
        }
    }
}
