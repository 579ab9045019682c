namespace TELTATRO.AppKit
{
    /// <summary>
    /// One routing of a command: in an update pass the handler reports Enabled (and may set
    /// Value), otherwise it runs the command and may mark it Aborted.
    /// </summary>
    public class CommandContext
    {
        readonly object mArgument;

        public CommandContext(Command command, object sender, object value, bool inUpdate)
        {
            Command = command;
            Sender = sender;
            Value = value;
            mArgument = value;
            InUpdate = inUpdate;
        }

        public Command Command { get; private set; }

        /// <summary>
        /// The object that invoked the command.
        /// </summary>
        public object Sender { get; private set; }

        /// <summary>
        /// The value the command was invoked with; an update pass may set the current value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The value the command was invoked with, else the command's DefaultArgument.
        /// </summary>
        public object Argument
        {
            get { return mArgument ?? (Command == null ? null : Command.DefaultArgument); }
        }

        /// <summary>
        /// True while only the command's state is asked for.
        /// </summary>
        public bool InUpdate { get; private set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// The name of the undoable operation the command starts.
        /// </summary>
        public string OperationName
        {
            get { return Command.OperationName; }
        }

        /// <summary>
        /// Set by a handler when the user cancelled or the command could not complete.
        /// </summary>
        public bool Aborted { get; set; }

        /// <summary>
        /// Set in an update pass: the command is shown checked.
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// Set in an update pass: the text the command's menu item shows now; null keeps its own.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Set in an update pass: the tool tip the command's control shows now; null keeps its own.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// Set by a handler when the command ran and did not succeed.
        /// </summary>
        public bool Failed { get; set; }

        /// <summary>
        /// True in an update pass that asks for the command's list of items (Items).
        /// </summary>
        public bool LoadNewItems { get; set; }

        /// <summary>
        /// Set in an update pass with LoadNewItems: the items the command offers, each run with its
        /// Value as argument.
        /// </summary>
        public DialogItemList Items { get; set; }

        /// <summary>
        /// The responder the routing started at.
        /// </summary>
        public IResponder FirstResponder { get; set; }
    }
}
