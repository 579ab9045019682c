using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XliffKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Exports a project: every file of its target folder goes to the chosen output folder, at
    /// its path there, each topic written from its XLIFF into the project, plain, and into the
    /// folder (XliffFile.Restore, which scrambles the folder's in a trial). The XLIFF and
    /// skeleton files stay behind. OK closes the dialog once the export has completed; the folder
    /// is remembered per project.
    /// </summary>
    public class ExportProjectDialog : Dialog
    {
        const string FolderKey = "ExportFolder";

        readonly TextBox mFolder = new TextBox { Name = "mFolder" };
        readonly Button mBrowse = new Button { Name = "mBrowse", Text = "Browse..." };

        public ExportProjectDialog()
        {
            Button ok = new Button { Name = "mOK", Text = "Export" };
            Button cancel = new Button { Name = "mCancel", Text = "Cancel" };
            Controls.Add(new Label { Text = "Export the translated files to this &folder:", AutoSize = true, Location = new Point(12, 12) });
            mFolder.SetBounds(12, 32, 355, 20);
            mBrowse.SetBounds(373, 30, 81, 23);
            ok.SetBounds(298, 72, 75, 23);
            cancel.SetBounds(379, 72, 75, 23);
            Controls.AddRange(new Control[] { mFolder, mBrowse, ok, cancel });
            ClientSize = new Size(466, 107);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportProjectDialog";
            Text = "Export Project";
        }

        public LingoProject Project { get; set; }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            Text = "Export to " + Project.ExportApplicationName;
            mFolder.Text = Project.GetProjectRegistry().GetString(FolderKey, Project.BaseUrl.AddFolder("Export").ToFileSystemPath());
        }

        protected override bool OnControlClicked(Control c)
        {
            if (c != mBrowse)
                return base.OnControlClicked(c);
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = mFolder.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    mFolder.Text = dlg.SelectedPath;
            }
            return true;
        }

        /// <summary>The input holds when a folder is given and the export into it completed.</summary>
        protected override void OnValidateInput(CancelEventArgs e)
        {
            if (!ValidateNonEmpty(mFolder, "The export folder"))
            {
                e.Cancel = true;
                return;
            }
            Project.GetProjectRegistry().Set(FolderKey, mFolder.Text);
            using (ThreadProgressDialog progress = new ThreadProgressDialog { Text = Text })
            {
                progress.Controller = new ProjectJob(job => Export(job, mFolder.Text));
                if (progress.Run(this) != DialogResult.OK)
                    e.Cancel = true;
            }
        }

        void Export(ProjectJob job, string folder)
        {
            UrlList files = FileSystem.CollectFiles(Project.TargetFolder, FileTreeOperation.AllChildrenOnly);
            string root = Project.TargetFolder.ToFileSystemPath().TrimEnd('/', '\\');
            for (int i = 0; i < files.Count; i++)
            {
                if (files[i].HasExtensionIn(XliffFile.ExtensionList + ";skl"))
                    continue;
                job.Step(i, files.Count, "Exporting " + Project.GetDisplayName(files[i]));
                XliffFile xliff = XliffFile.GetXliff(files[i], Project.SourceLanguage, Project.Language);
                string output = Path.Combine(folder, files[i].ToFileSystemPath().Substring(root.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(output));
                if (xliff == null)
                {
                    File.Copy(files[i].ToFileSystemPath(), output, true);
                    continue;
                }
                // The project's own topic is written plain, as the preview writes it; only the
                // one in the export folder is scrambled in a trial.
                bool trial = GlobalVariables.InTrial;
                try
                {
                    GlobalVariables.InTrial = false;
                    xliff.Restore();
                }
                finally
                {
                    GlobalVariables.InTrial = trial;
                }
                xliff.Restore(new Url(output));
            }
            job.ExecContext.LogStandard("Exported {0} to {1}", Project.SourceUrl.Name, folder);
        }
    }
}
