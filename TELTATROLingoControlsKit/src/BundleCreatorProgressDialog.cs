/*
 * Runs bundle creation for a project inside a progress dialog. Do passes the chosen files and a
 * shared ExecContext to a BundleCreatorController and runs it. It then logs where the bundle went,
 * saves the project and exposes the target URLs of the bundled files.
 */
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Linq;

namespace TELTATRO.LingoControlsKit
{
    public class BundleCreatorProgressDialog : GenerateDialog
    {
        public BundleCreatorController Bundler { get; protected set; }

        public IEnumerable<IUrl> FilesToBundle { get; set; }

        public IEnumerable<IUrl> BundledFiles { get; protected set; }

        protected override string ReportTitle { get { return "Bundle Creation"; } }
        protected override string LogDescription { get { if (Project == null) return "Bundled project for third-party translation"; return string.Format("Bundled project for third-party translation to {0}", Project.NewBundleUrl.ToUIString()); } }

        public BundleCreatorProgressDialog(LingoProject project, ITranslationMemoryController translationMemory)
        {
            Project = project;
            Bundler = new BundleCreatorController(project, translationMemory);
        }

        public override void Do()
        {
            // When FilesToBundle is null, the controller keeps whatever GatheredFiles it already
            // holds.
            if (FilesToBundle != null) Bundler.GatheredFiles = FilesToBundle;
            // The dialog and the controller share one new ExecContext, so status and log calls
            // from either go to the same context.
            Bundler.ExecContext = base.ExecContext = new ExecContext(this);
            Bundler.Process();
            base.ExecContext.SetStatus("Done.");
            base.ExecContext.LogStandard("Finished bundle: {0}", Project.NewBundleUrl.ToUIString());
            Project.Save();
            // Select is deferred, so target URLs are computed only when BundledFiles is
            // enumerated, against the project as it is at that time.
            BundledFiles = Bundler.GatheredFiles.Select(u => Project.GetTargetUrl(u));
        }
    }
}
