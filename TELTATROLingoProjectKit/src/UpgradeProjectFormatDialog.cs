using TELTATRO.AppKit;

namespace TELTATRO.LingoProjectKit
{
    /// <summary>
    /// Brings a project of an older format (LingoProject.NeedsFormatUpdate) up to this one
    /// (LingoProject.UpdateFormat). The update of the format itself needs nothing of the
    /// translation memory it is made with.
    /// </summary>
    public class UpgradeProjectFormatDialog : ThreadProgressDialog
    {
        public UpgradeProjectFormatDialog(ITranslationMemoryController translationMemory)
        {
            Text = "Update Project Format";
            Controller = new ProjectJob(job =>
            {
                job.Step(0, 1, "Updating " + Project.SourceUrl.Name);
                Project.UpdateFormat();
            });
        }

        public LingoProject Project { get; set; }
    }
}
