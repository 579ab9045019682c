/*
 * Declares the translation-status command as a combo box control. Constant getters give its
 * tooltip, menu title, wait-cursor flag, control type, width and label. No image or shortcut is
 * overridden.
 */
using System;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoMdiEditorApi
{
    // ******************************************** MenuTranslationStatusCommand

    [MenuCommandGroup]
    public class MenuTranslationStatusCommand : Command
    {
        public override string ToolTipText
        {
            get
            {
                return "Change the translation status of this file";
            }
        }

        public override string MenuTitle
        {
            get
            {
                return "Change status";
            }
        }



        /// <summary>
        /// Returning true opts this command into the automatic wait cursor.
        /// </summary>
        public override Boolean AutoWaitCursor
        {
            get
            {
                return true;
            }
        }

        public override CommandControlType PrimaryControlType
        {
            get
            {
                // ComboBox selects the control kind; Width and Label below size and caption that
                // control.
                return CommandControlType.ComboBox;
            }
        }

        public override int Width
        {
            get
            {
                // The width is a plain constant; its unit is set wherever it is consumed.
                return 150;
            }
        }

        public override String Label
        {
            get
            {
                // The label string ends with a space, which separates it from the control's
                // content.
                return "Status: ";
            }
        }
    }
}
