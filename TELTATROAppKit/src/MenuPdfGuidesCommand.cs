/*
 * A MenuCommand in MenuCommandGroup that supplies only its title, with P as its access key, and
 * its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Browse the PDF manuals.
    /// </summary>
    [MenuCommandGroup]
    public class MenuPdfGuidesCommand : MenuCommand
    {
        public override string MenuTitle
        {
            get { return "&PDF Guides"; }
        }

        public override string ToolTipText
        {
            get { return "Browse the PDF manuals"; }
        }
    }
}
