/*
 * Declares the page-count view item through a constant menu title and tooltip only.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** NavigatePageCountCommand

    [ViewCommandGroup]
    public class NavigatePageCountCommand : Command
    {
        public override String MenuTitle
        {
            get
            {
                // The literal parenthesised text is what this getter returns.
                return "of (page count)";
            }
        }
        public override String ToolTipText
        {
            get
            {
                return "Page count";
            }
        }
    }
}
