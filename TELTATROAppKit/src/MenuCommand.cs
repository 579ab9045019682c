namespace TELTATRO.AppKit
{
    /// <summary>
    /// A command that heads a drop-down of other commands rather than acting itself.
    /// </summary>
    public class MenuCommand : Command
    {
        public override CommandControlType PrimaryControlType { get { return CommandControlType.DropDownButton; } }
    }
}
