/*
 * Computes project progress statistics inside a progress dialog. Do builds a
 * GatherStatisticsController from the project, the translation memory, an optional file list and
 * the dialog's current ExecContext. It runs the controller, logs completion and shows the user a
 * confirmation. Report then exposes the controller's XML result.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using System.Collections.Generic;

namespace TELTATRO.LingoControlsKit
{
    public class GatherStatisticsProgressDialog : GenerateDialog
    {
        /// <summary>
        /// Null until Do has created the controller.
        /// </summary>
        public XmlDocument Report => Controller == null ? null : Controller.Report;
        protected GatherStatisticsController Controller { get; set; }
        protected IEnumerable<IUrl> FilesToExamine { get; set; }

        protected override string ReportTitle { get { return "Compute Statistics"; } }
        protected override string LogDescription {
            get {
                if (Project == null) return "Calculated the current progress of the project";
                return string.Format("Calculated the current progress of {0}", Project.SourceUrl.ToUIString());
            }
        }

        /// <summary>
        /// Passes a null file list, which Do assigns unchanged to the controller's GatheredFiles.
        /// </summary>
        public GatherStatisticsProgressDialog(LingoProject p, ITranslationMemoryController tm) : this(p, tm, null) {}

        public GatherStatisticsProgressDialog(LingoProject p, ITranslationMemoryController tm, IEnumerable<IUrl> files)
        {
            Project = p;
            TranslationMemory = tm;
            FilesToExamine = files;
        }

        protected override bool OnControlClicked(Control c) { return base.OnControlClicked(c); }
        protected override void OnDialogInit(EventArgs e) { base.OnDialogInit(e); }
        protected override void OnDialogVisible(EventArgs e) { base.OnDialogVisible(e); }
        protected override void OnUpdateUI(Control c) { base.OnUpdateUI(c); }

        public override void Do()
        {
            string s;
            // Uses base.ExecContext as it already stands rather than creating a new one, so the
            // context must be set before Do runs.
            Controller = new GatherStatisticsController(Project, TranslationMemory) { GatheredFiles = FilesToExamine, ExecContext = base.ExecContext };
            Controller.Process();
            base.ExecContext.SetStatus("Done.");
            s = string.Format("Finished calculating statistics.");
            base.ExecContext.LogStandard(s);
            // The same text is written to the log and shown to the user as a confirmation.
            UA.ConfirmOK(s);
        }
    }
}
