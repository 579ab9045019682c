namespace TELTATRO.AppKit
{
    /// <summary>
    /// Something that handles commands. The router offers a command to the first responder, then
    /// along the chain of next responders until one handles it.
    /// </summary>
    public interface IResponder
    {
        /// <summary>
        /// Handles the command or, in an update pass (cc.InUpdate), reports its state; false
        /// when the command is not this responder's.
        /// </summary>
        bool OnCommand(CommandContext cc);

        /// <summary>
        /// Where routing into this responder starts (this itself, or a part of it).
        /// </summary>
        IResponder GetFirstResponder();

        /// <summary>
        /// Who gets the commands this responder leaves; null ends the chain.
        /// </summary>
        IResponder GetNextResponder();
    }
}
