/*
 * Describes the command that opens a recently opened project, by its menu text and tooltip; the
 * ribbon's recent-project items give it a project address as their value.
 */
namespace TELTATRO.AppKit
{
    /// <summary>
    /// Open a recently opened project.
    /// </summary>
    [FileCommandGroup]
    public class FileOpenRecentProjectCommand : Command
    {
        public override string MenuTitle
        {
            get { return "Recent Project"; }
        }

        public override string ToolTipText
        {
            get { return "Open a recently opened project"; }
        }
    }
}
