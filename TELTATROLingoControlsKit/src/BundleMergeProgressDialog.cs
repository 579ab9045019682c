/*
 * Runs a bundle merge as a GenerateDialog job and keeps the list of merged files for the caller.
 * Do hands the dialog's ExecContext to a BundleMergeController, so its progress and status go to
 * this dialog. ReportTitle and LogDescription label the report and the log entry.
 */
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoControlsKit
{
    /// <summary>
    /// Merges a returned bundle into its project (BundleMergeController), the counterpart of
    /// BundleCreatorProgressDialog; MergedFiles are the target files that took translations.
    /// </summary>
    public class BundleMergeProgressDialog : GenerateDialog
    {
        readonly IUrl mBundle;

        public BundleMergeProgressDialog(LingoProject project, IUrl bundle)
        {
            Project = project;
            mBundle = bundle;
        }

        /// <summary>
        /// Null until Do finishes; it is set from the controller only after Process returns.
        /// </summary>
        public UrlList MergedFiles { get; private set; }

        protected override string ReportTitle
        {
            get { return "Bundle Merge"; }
        }

        protected override string LogDescription
        {
            get { return string.Format("Merged bundle {0} into {1}", mBundle.ToUIString(), Project.SourceUrl.ToUIString()); }
        }

        public override void Do()
        {
            BundleMergeController merger = new BundleMergeController(Project, mBundle);
            // The context is shared before Process so the merge reports through this dialog.
            merger.ExecContext = ExecContext;
            merger.Process();
            MergedFiles = merger.MergedFiles;
            // Done is set only after Process returns without throwing.
            ExecContext.SetStatus("Done.");
        }
    }
}
