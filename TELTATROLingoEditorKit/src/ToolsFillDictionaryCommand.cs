/*
 * Declares a tools-group menu command titled "Fill Dictionary" with a tooltip that names the
 * Google translator. Only the tooltip and menu title are overridden; no action is defined here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;
using TELTATRO.XmlTextKit;
using TELTATRO.XmlTextApi;
using TELTATRO.SpellCheckKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoEditorKit
{
    [ToolsCommandGroup]
    public class ToolsFillDictionaryCommand : Command
    {
        public override string ToolTipText
        {
            get { return "Fill dictionary from Google translator"; }
        }

        public override string MenuTitle
        {
            get { return "Fill Dictionary"; }
        }
    }
}
