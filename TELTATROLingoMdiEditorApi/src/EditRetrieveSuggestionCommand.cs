/*
 * Declares the "Retrieve Suggestion" edit command through three constant getters: menu title,
 * operation name and tooltip. No image, shortcut or key tip is overridden.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
	// ******************************************** EditRetrieveSuggestionCommand
	
	[EditCommandGroup]
	public class EditRetrieveSuggestionCommand : Command
	{
        /// <summary>
        /// The menu title ends with an ellipsis, but the operation name returned below does not, so
        /// the two strings differ.
        /// </summary>
        public override String MenuTitle
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Retrieve Suggestion...";
            }
        }

        public override string OperationName
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Retrieve Suggestion";
            }
        }

        public override String ToolTipText
        {
			[System.Diagnostics.DebuggerStepThrough]
            get
            {
                return "Copy the suggested segment into the editing window.";
            }
        }
	}
}
