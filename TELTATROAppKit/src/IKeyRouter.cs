using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A control that hands the keys it leaves on to its editor.
    /// </summary>
    public interface IKeyRouter
    {
        IResponder GetFirstResponder();

        bool PostProcessCmdKey(ref Message msg, Keys keyData);
    }
}
