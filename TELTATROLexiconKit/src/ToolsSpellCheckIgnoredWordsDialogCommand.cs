using TELTATRO.AppKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// The command to edit the file's ignored words.
    /// </summary>
    [ToolsCommandGroup]
    public class ToolsSpellCheckIgnoredWordsDialogCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Ignored Words..."; }
        }

        public override string ToolTipText
        {
            get { return "Edit the words the spell check lets pass in this file"; }
        }
    }
}
