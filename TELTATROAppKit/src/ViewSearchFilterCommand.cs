namespace TELTATRO.AppKit
{
    /// <summary>
    /// The search filter: a text box whose text, on Enter, is the value the command runs with;
    /// "*" stands for any text.
    /// </summary>
    [ViewCommandGroup]
    public class ViewSearchFilterCommand : Command
    {
        public override string MenuTitle { get { return "Search &Filter"; } }
        public override string ToolTipText { get { return "Show the entries that match this text (* matches any text); press Enter to search"; } }
        public override CommandControlType PrimaryControlType { get { return CommandControlType.LabeledTextBox; } }
        public override int Width { get { return 160; } }
    }
}
