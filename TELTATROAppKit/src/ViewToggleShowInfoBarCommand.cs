namespace TELTATRO.AppKit
{
    /// <summary>
    /// The command to show or hide the editor's info bar.
    /// </summary>
    [ViewCommandGroup]
    public class ViewToggleShowInfoBarCommand : Command
    {
        public override string MenuTitle { get { return "&Info Bar"; } }
        public override string ToolTipText { get { return "Show or hide the info bar"; } }
    }
}
