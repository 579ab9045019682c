// A plain stand-in for Microsoft Word's automation (COM) server on a computer without Microsoft Word: starting it
// fails as COM does for a class that is not registered.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Microsoft Word, which is not installed here.
    /// </summary>
    public class Application
    {
        public Application()
        {
            throw new COMException("Microsoft Word is not installed (class not registered).", unchecked((int)0x80040154));
        }

        /// <summary>The version number, e.g. "12.0".</summary>
        public string Version { get; private set; }

        public void Quit(bool saveChanges)
        {
            throw new COMException("Microsoft Word is not running.", unchecked((int)0x800706BA));
        }
    }
}
