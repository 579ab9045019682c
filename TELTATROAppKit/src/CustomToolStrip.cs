using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A tool strip of an editor, kept in Editor.ToolStrips under its name.
    /// </summary>
    public class CustomToolStrip : ToolStrip
    {
    }
}
