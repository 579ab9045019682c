using TELTATRO.AppKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// The command to add a misspelt word (an IgnoredWordsCandidate, the argument) to the file's ignored words.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsSpellCheckIgnoreAllCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Ignore All"; }
        }

        public override string ToolTipText
        {
            get { return "Let this word pass the spell check everywhere in this file"; }
        }
    }
}
