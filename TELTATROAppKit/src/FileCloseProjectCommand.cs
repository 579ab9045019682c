namespace TELTATRO.AppKit
{
    /// <summary>
    /// Close the project and its documents.
    /// </summary>
    [FileCommandGroup]
    public class FileCloseProjectCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Close &Project"; }
        }

        public override string ToolTipText
        {
            get { return "Close the project and its documents"; }
        }
    }
}
