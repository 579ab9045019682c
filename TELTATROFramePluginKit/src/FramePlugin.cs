using System;
using System.Runtime.InteropServices;

namespace TELTATRO.FramePluginKit
{
    /// <summary>
    /// Adobe FrameMaker, which opens and saves FrameMaker documents for Lingo, through its
    /// automation server.
    /// </summary>
    public class FramePlugin
    {
        /// <summary>
        /// The version of the newest FrameMaker installed (the one its automation server starts);
        /// null when FrameMaker is not installed.
        /// </summary>
        public Version LookupHighestFrameMakerVersion()
        {
            FrameMaker.Interop.Application frameMaker;
            try
            {
                frameMaker = new FrameMaker.Interop.Application();
            }
            catch (COMException)
            {
                return null;
            }
            try
            {
                return new Version(frameMaker.Version);
            }
            finally
            {
                frameMaker.Quit(false);
            }
        }
    }
}
