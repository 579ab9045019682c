using System.Windows.Forms;

namespace TELTATRO.AppKit {
    /// <summary>
    /// An editor for one document; the commands load their small images through this type.
    /// </summary>
    public class Editor : UserControl {
    }
}
