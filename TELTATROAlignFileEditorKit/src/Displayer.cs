namespace TELTATRO.AlignFileEditorKit
{
    /// <summary>
    /// The text a cell shows for its content.
    /// </summary>
    public delegate string Displayer(object content);
}
