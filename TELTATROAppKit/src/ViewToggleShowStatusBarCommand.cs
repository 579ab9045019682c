namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show or hide the status bar.
    /// </summary>
    [ViewCommandGroup]
    public class ViewToggleShowStatusBarCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Status Bar"; }
        }

        public override string ToolTipText
        {
            get { return "Show or hide the status bar"; }
        }
    }
}
