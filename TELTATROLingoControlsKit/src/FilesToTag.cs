/*
 * Chooses which files a tagging action covers: recently completed, all completed or all files.
 */
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoControlsKit
{
    public enum FilesToTag { RecentlyCompleted, AllCompleted, AllFiles }
}
