namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open the file the selection names.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenSelectionCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Open Selection"; }
        }

        public override string ToolTipText
        {
            get { return "Open the file the selection names"; }
        }
    }
}
