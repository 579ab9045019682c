namespace TELTATRO.AppKit
{
    /// <summary>
    /// Something whose properties are read and set by path (an editor).
    /// </summary>
    public interface IPropertyHolder
    {
        void SetProperty(PropertyPath path, object value);

        object TryGetProperty(PropertyPath path, object defValue);
    }
}
