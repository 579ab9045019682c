namespace TELTATRO.AppKit
{
    /// <summary>
    /// The kind of control a command shows as in tool strips and the ribbon.
    /// </summary>
    public enum CommandControlType
    {
        Button,
        DropDownButton,
        PopUp,
        ComboBox,
        LabeledTextBox
    }
}
