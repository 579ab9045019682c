using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A split container that keeps its splitter place under RegistryName in the shared settings
    /// and, with AutoChangeLayout, turns to a horizontal split when it is taller than wide.
    /// </summary>
    public class CustomSplitContainer : SplitContainer
    {
        public string RegistryName { get; set; }

        public bool AutoChangeLayout { get; set; }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!string.IsNullOrEmpty(RegistryName))
            {
                int distance = Registry.Shared.GetInt(RegistryName + ".SplitterDistance", SplitterDistance);
                if (distance > Panel1MinSize && distance < (Orientation == Orientation.Vertical ? Width : Height) - Panel2MinSize)
                {
                    SplitterDistance = distance;
                }
            }
        }

        public CustomSplitContainer()
        {
            SplitterMoved += OnSplitterMoved;
        }

        void OnSplitterMoved(object sender, SplitterEventArgs e)
        {
            if (!string.IsNullOrEmpty(RegistryName) && IsHandleCreated)
            {
                Registry.Shared.Set(RegistryName + ".SplitterDistance", SplitterDistance.ToString());
            }
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);
            if (AutoChangeLayout && Width > 0 && Height > 0)
            {
                Orientation = Height > Width ? Orientation.Horizontal : Orientation.Vertical;
            }
        }
    }
}
