// A plain stand-in for Adobe FrameMaker's automation (COM) server on a computer without Adobe FrameMaker: starting it
// fails as COM does for a class that is not registered.
using System.Runtime.InteropServices;

namespace FrameMaker.Interop
{
    /// <summary>
    /// Adobe FrameMaker, which is not installed here.
    /// </summary>
    public class Application
    {
        public Application()
        {
            throw new COMException("Adobe FrameMaker is not installed (class not registered).", unchecked((int)0x80040154));
        }

        /// <summary>The version number, e.g. "12.0".</summary>
        public string Version { get; private set; }

        public void Quit(bool saveChanges)
        {
            throw new COMException("Adobe FrameMaker is not running.", unchecked((int)0x800706BA));
        }
    }
}
