/*
 * Describes a view-group command shown as a combo box labelled "Type:" for choosing which kind of
 * files to align. It sets the control's width in pixels but supplies no list entries and no image.
 */
using System;

using TELTATRO.AppKit;

namespace TELTATRO.AlignMdiEditorApi
{
    [ViewCommandGroup]
    public class ViewFilterFilesCommand : Command
    {
        public override string ToolTipText
        {
            get
            {
                return "Filter the type of files to align";
            }
        }

        public override string MenuTitle
        {
            get
            {
                return "Type:";
            }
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
            get
            {
                return 150; // pixels
            }
        }
    }
}
