namespace TELTATRO.AppKit
{
    /// <summary>
    /// Told when the editor it shows is closed.
    /// </summary>
    public interface IEditorClosedEventSink
    {
        void OnEditorClosed(Editor editor);
    }
}
