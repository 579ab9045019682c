namespace TELTATRO.AppKit
{
    /// <summary>
    /// Pack the project into a package file.
    /// </summary>
    [MenuCommandGroup]
    public class MenuSendToCommand : MenuCommand
    {
        public override string MenuTitle
        {
            get { return "Sen&d To..."; }
        }

        public override string ToolTipText
        {
            get { return "Pack the project into a package file"; }
        }
    }
}
