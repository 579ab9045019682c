using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AlignControlsKit;
using TELTATRO.AlignMdiEditorApi;
using TELTATRO.AlignProjectKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// The align commands of the main editor: New Align Project (the wizard, then the new
    /// project opens) and Launch Align (opens an align project, the command's value or one the
    /// user picks). Each project opens in an AlignFileEditor of a window of its own.
    /// </summary>
    public class AlignController : ResponderController
    {
        public AlignController(IResponder responder)
            : base(responder)
        {
        }

        public bool OnCommand(CommandContext cc)
        {
            if (cc.Command is FileAlignProjectCommand)
                return OnFileAlignProjectCommand(cc);
            if (cc.Command is ToolsLaunchAlignCommand)
                return OnToolsLaunchAlignCommand(cc);
            return false;
        }

        protected virtual bool OnFileAlignProjectCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            using (NewAlignProjectWizardDialog wizard = new NewAlignProjectWizardDialog { Caller = Editor })
            {
                if (wizard.Run(Responder as IWin32Window) != DialogResult.OK)
                {
                    cc.Aborted = true;
                    return true;
                }
                IUrl url = wizard.ProjectUrl;
                try
                {
                    AlignProject.Create(url, wizard.SourceLanguage, wizard.TargetLanguage, wizard.Source, wizard.Target);
                }
                catch (Exception e)
                {
                    cc.Aborted = true;
                    UA.ReportException("Could not make the align project: " + e.Message);
                    return true;
                }
                OpenAlignProject(url);
            }
            return true;
        }

        protected virtual bool OnToolsLaunchAlignCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                return true;
            }
            IUrl url = cc.Argument as IUrl;
            if (url == null)
            {
                using (OpenFileDialog dlg = new OpenFileDialog { Title = "Open Align Project" })
                {
                    Dialog.AddFilterExtensionList(dlg, "Align Projects", AlignProject.ExtensionList);
                    if (dlg.ShowDialog(Responder as IWin32Window) != DialogResult.OK)
                    {
                        cc.Aborted = true;
                        return true;
                    }
                    url = new Url(dlg.FileName);
                }
            }
            OpenAlignProject(url);
            return true;
        }

        /// <summary>
        /// Opens the align project at url in a new align editor, contained in this controller's
        /// editor, in a window of its own.
        /// </summary>
        public AlignFileEditor OpenAlignProject(IUrl url)
        {
            AlignFileEditor editor = NewAlignFileEditor();
            Form window = new Form { Size = new Size(800, 600) };
            editor.Dock = DockStyle.Fill;
            window.Controls.Add(editor);
            editor.TextChanged += (sender, e) => window.Text = editor.Text;
            window.FormClosed += (sender, e) =>
            {
                if (!editor.IsDisposed)
                    editor.Close();
            };
            editor.Init(url, Editor, Editor != null);
            editor.Run();
            window.Show();
            return editor;
        }

        /// <summary>
        /// The editor an align project opens in.
        /// </summary>
        protected virtual AlignFileEditor NewAlignFileEditor()
        {
            return new AlignFileEditor();
        }
    }
}
