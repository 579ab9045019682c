/*
 * Tools-group command for choosing a language pair, shown as a combo box with a width of 200. It
 * supplies only display metadata: menu title, tooltip, control type and width. It defines no
 * execution behavior of its own.
 */
using TELTATRO;
using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    [ToolsCommandGroup]
    public class ToolsChooseLanguagePairCommand : Command
    {
        public override string ToolTipText
        {
            get
            {
                return "Filter the translation memory entries based on language pair";
            }
        }

        public override string MenuTitle
        {
            get { return "Choose language pair"; }
        }

        public override CommandControlType PrimaryControlType
        {
            get
            {
                return CommandControlType.ComboBox;
            }
        }

        public override int Width
        {
            get { return 200; }
        }
    }
}
