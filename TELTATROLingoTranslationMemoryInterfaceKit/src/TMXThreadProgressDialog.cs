using System;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// The progress dialog of a TMX import or export: set Controller to a TMXImportController or
    /// TMXExportController, then Run. Its title names the job; a failure is reported to the user.
    /// </summary>
    public class TMXThreadProgressDialog : ThreadProgressDialog
    {
        protected override void OnDialogInit(EventArgs e)
        {
            if (Controller is TMXImportController)
                Text = "Importing TMX File";
            else if (Controller is TMXExportController)
                Text = "Exporting TMX File";
            base.OnDialogInit(e);
        }

        /// <summary>
        /// Runs job in a progress dialog over owner; true when it completed, neither failed nor
        /// cancelled.
        /// </summary>
        public static bool Complete(Controller job, IWin32Window owner)
        {
            using (var progress = new TMXThreadProgressDialog())
            {
                progress.Controller = job;
                return progress.Run(owner) == DialogResult.OK && !progress.Aborted && !progress.UserAborted;
            }
        }
    }
}
