using System;
using System.IO;
using System.Runtime.InteropServices;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace TELTATRO.MsPowerPointInteropKit
{
    /// <summary>
    /// What of Microsoft PowerPoint is installed.
    /// </summary>
    public static class PptApplication
    {
        /// <summary>
        /// True when PowerPoint's COM server starts.
        /// </summary>
        public static bool IsPowerPointInstalled()
        {
            try
            {
                new PowerPoint.Application().Quit(false);
                return true;
            }
            catch (COMException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the Office Compatibility Pack's PowerPoint converter, with which PowerPoint
        /// 2003 opens .pptx files, is installed.
        /// </summary>
        public static bool IsCompatibilityPackInstalled()
        {
            string programs = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            return programs.Length > 0 && File.Exists(Path.Combine(programs, "Microsoft Office", "Office12", "PPCNVCOM.EXE"));
        }
    }
}
