namespace TELTATRO.AppKit
{
    /// <summary>
    /// A property path of a dialog: a control named sync_attribute_X stands for the path
    /// attribute, X, kept in a property bag as "attribute_X".
    /// </summary>
    public class DialogPropertyPath : PropertyPath
    {
        public const char Delimiter = '_';

        public DialogPropertyPath(params object[] parts)
            : base(parts)
        {
        }
    }
}
