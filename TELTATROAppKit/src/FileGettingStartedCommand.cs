/*
 * Describes the Getting Started command by its menu text and tooltip, with no shortcut key.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Launch the Getting Started Wizard.
    /// </summary>
    [FileCommandGroup]
    public class FileGettingStartedCommand : Command
    {
        public override string MenuTitle
        {
            get { return "&Getting Started..."; }
        }

        public override string ToolTipText
        {
            get { return "Launch the Getting Started Wizard"; }
        }
    }
}
