/*
 * Declares a menu command titled "Tags", derived from MenuCommand rather than Command.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** MenuAvailableTagsCommand

    [MenuCommandGroup]
    public class MenuAvailableTagsCommand : MenuCommand
    {
        public override String MenuTitle
        {
            get
            {
                return "Tags";
            }
        }
    }
}
