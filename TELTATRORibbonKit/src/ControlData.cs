using System;
using System.Windows.Media.Imaging;

namespace TELTATRO.RibbonKit
{
    /// <summary>
    /// The view model of one ribbon control: what it shows and the command class it runs.
    /// </summary>
    public class ControlData
    {
        public string Label { get; set; }

        public string ToolTipTitle { get; set; }

        public string ToolTipDescription { get; set; }

        public string KeyTip { get; set; }

        public BitmapSource LargeImage { get; set; }

        /// <summary>
        /// The command class the control runs; null for a tab or group header.
        /// </summary>
        public Type CommandType { get; set; }
    }
}
