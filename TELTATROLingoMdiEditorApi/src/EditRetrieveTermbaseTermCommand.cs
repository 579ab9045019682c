/*
 * Declares the "Retrieve Term" edit command through constant menu title, operation name and
 * tooltip getters. It sets no image, shortcut or key tip.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** EditRetrieveTermbaseTermCommand

	[EditCommandGroup]
	public class EditRetrieveTermbaseTermCommand : Command
	{
        /// <summary>
        /// Only the menu title carries the ellipsis; OperationName returns the same words without
        /// it.
        /// </summary>
        public override String MenuTitle
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Retrieve Term...";
            }
        }

        public override string OperationName
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Retrieve Term";
            }
        }

        public override String ToolTipText
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Replace the current phrase with the result from the termbase.";
            }
        }
	}
}
