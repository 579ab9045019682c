using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.StartPageKit
{
    /// <summary>
    /// The start page's content: the tasks (one cell per command), the recent list and the news
    /// from DownloadUrl.
    /// </summary>
    public class StartPageView : UserControl
    {
        readonly RoundCornerCellControl mTasks = new RoundCornerCellControl();
        readonly RoundCornerCellControl mRecentList = new RoundCornerCellControl();
        readonly RoundCornerCellControl mNews = new RoundCornerCellControl();
        IUrl mDownloadUrl;

        public StartPageView()
        {
            BackColor = Color.AliceBlue;
            AutoScroll = true;
            mTasks.Text = "Tasks";
            mRecentList.Text = "Recent";
            mNews.Text = "News";
            Controls.Add(mTasks);
            Controls.Add(mRecentList);
            Controls.Add(mNews);
        }

        public RoundCornerCellControl RecentListControl
        {
            get { return mRecentList; }
        }

        /// <summary>
        /// Where the news come from: a local news file (&lt;News&gt;&lt;Item url="..."&gt;title&lt;/Item&gt;...)
        /// is read, a web address is offered as one cell that opens it in the browser.
        /// </summary>
        public IUrl DownloadUrl
        {
            get { return mDownloadUrl; }
            set
            {
                mDownloadUrl = value;
                LoadNews();
            }
        }

        /// <summary>
        /// Adds a task cell that runs command.
        /// </summary>
        public ControlCell AddTask(Command command)
        {
            ControlCell cell = new ControlCell();
            cell.CellStyle = CellStyle.Item;
            cell.Command = command;
            cell.Image = command.Image;
            cell.Text = Command.PlainTitle(command.MenuTitle);
            cell.ToolTipText = command.ToolTipText;
            cell.Cursor = Cursors.Hand;
            mTasks.Cells.Add(cell);
            PerformLayout();
            return cell;
        }

        /// <summary>
        /// Shows urls (the oldest first) in the recent list, the newest on top; each cell opens its
        /// location (FileOpenRecentFileCommand).
        /// </summary>
        public void LoadRecentList(UrlList urls)
        {
            mRecentList.Cells.Clear();
            foreach (Url url in Enumerable.Reverse(urls))
            {
                ControlCell cell = new ControlCell();
                cell.CellStyle = CellStyle.Item;
                cell.Command = new FileOpenRecentFileCommand();
                cell.Command.DefaultArgument = url;
                cell.Image = ApplicationResources.Shared.ExternalImageManager.GetSmallImageForExtension(url);
                cell.Text = url.NameWithoutExtension;
                cell.ToolTipText = url.ToUIString();
                cell.Cursor = Cursors.Hand;
                mRecentList.Cells.Add(cell);
            }
            if (mRecentList.Cells.Count == 0)
            {
                mRecentList.Cells.Add(new ControlCell { Text = "(The recent list is empty)", Enabled = false });
            }
            PerformLayout();
        }

        void LoadNews()
        {
            mNews.Cells.Clear();
            if (mDownloadUrl == null)
            {
                return;
            }
            if (mDownloadUrl.DoesFileExist())
            {
                XmlDocument news = new XmlDocument();
                news.Load(mDownloadUrl.ToFileSystemPath());
                foreach (XmlElement item in news.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    mNews.Cells.Add(NewsCell(item.InnerText, item.GetAttribute("url")));
                }
            }
            else
            {
                mNews.Cells.Add(NewsCell("Latest news (opens the web browser)", mDownloadUrl.ToString()));
            }
            PerformLayout();
        }

        static ControlCell NewsCell(string text, string address)
        {
            ControlCell cell = new ControlCell { Text = text, ToolTipText = address, Cursor = Cursors.Hand };
            if (!string.IsNullOrEmpty(address))
            {
                cell.OnCellClicked += delegate { Process.Start(address); };
            }
            return cell;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int width = Math.Max(200, (ClientSize.Width - 36) / 2);
            mTasks.SetBounds(12, 12, width, CellsHeight(mTasks));
            mRecentList.SetBounds(24 + width, 12, width, CellsHeight(mRecentList));
            mNews.SetBounds(12, mTasks.Bottom + 12, width, CellsHeight(mNews));
        }

        static int CellsHeight(RoundCornerCellControl list)
        {
            return 36 + list.Cells.Sum(c => c.Height + 2);
        }
    }
}
