using TELTATRO.AppKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// The command to switch the spell check of the segment being typed on or off.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsSpellCheckWhileTypingCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Spell Check While &Typing"; }
        }

        public override string ToolTipText
        {
            get { return "Mark misspelt words as you type"; }
        }
    }
}
