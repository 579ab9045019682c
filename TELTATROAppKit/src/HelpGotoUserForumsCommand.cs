/*
 * A Command that supplies only its menu title, with F as its access key through the ampersand, and
 * its tooltip.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Visit the user forums.
    /// </summary>
    public class HelpGotoUserForumsCommand : Command
    {
        public override string MenuTitle
        {
            get { return "User &Forums"; }
        }

        public override string ToolTipText
        {
            get { return "Visit the user forums"; }
        }
    }
}
