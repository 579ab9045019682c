namespace TELTATRO.AppKit
{
    /// <summary>
    /// A list entry: the value it stands for and the label shown for it.
    /// </summary>
    public class DialogItem
    {
        public DialogItem(object value, string label)
        {
            Value = value;
            Label = label;
        }

        public object Value { get; private set; }

        public string Label { get; private set; }

        public override string ToString()
        {
            return Label ?? string.Empty;
        }
    }
}
