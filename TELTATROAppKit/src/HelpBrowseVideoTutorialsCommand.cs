/*
 * A Command that supplies only its menu title and tooltip; the ampersand makes V the title's
 * access key, and no action is defined here.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Browse the video tutorials.
    /// </summary>
    public class HelpBrowseVideoTutorialsCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Video Tutorials"; }
        }

        public override string ToolTipText
        {
            get { return "Browse the video tutorials"; }
        }
    }
}
