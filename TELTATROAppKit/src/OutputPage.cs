using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A page of an OutputTabControl: a list of log lines.
    /// </summary>
    public class OutputPage : TabPage
    {
        readonly ListBox mList = new ListBox();

        public OutputPage(string title)
            : base(title)
        {
            mList.Dock = DockStyle.Fill;
            mList.IntegralHeight = false;
            Controls.Add(mList);
        }

        public int EntryCount { get { return mList.Items.Count; } }

        internal void Add(string line)
        {
            mList.Items.Add(line);
        }
    }
}
