using TELTATRO.AppKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// The command to replace a misspelt word with a suggestion (the argument).
    /// </summary>
    [EditCommandGroup]
    public class EditSpellingReplaceWithThisTextCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Replace With This Text"; }
        }

        public override string ToolTipText
        {
            get { return "Replace the misspelt word with this suggestion"; }
        }
    }
}
