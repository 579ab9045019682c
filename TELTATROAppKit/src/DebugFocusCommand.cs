namespace TELTATRO.AppKit
{
    /// <summary>
    /// Tell which control has the focus.
    /// </summary>
    public class DebugFocusCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Show Focus"; }
        }

        public override string ToolTipText
        {
            get { return "Tell which control has the focus"; }
        }
    }
}
