namespace TELTATRO.AppKit
{
    /// <summary>
    /// Show the output of the jobs.
    /// </summary>
    [ViewCommandGroup]
    public class ViewOpenOutputCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Output"; }
        }

        public override string ToolTipText
        {
            get { return "Show the output of the jobs"; }
        }
    }
}
