using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// An editor that shows the web page it opens (StartUpUrl) in a Windows Forms WebBrowser; each
    /// link followed in it comes to OnNavigating first. It only shows, so it saves nothing.
    /// </summary>
    public class WebBrowserEditor : Editor
    {
        readonly WebBrowser mBrowser = new WebBrowser();

        public WebBrowserEditor()
        {
            ReadOnly = true;
            mBrowser.Dock = DockStyle.Fill;
            mBrowser.Navigating += delegate (object sender, WebBrowserNavigatingEventArgs e) { OnNavigating(e); };
            Controls.Add(mBrowser);
        }

        /// <summary>
        /// The page the editor opened.
        /// </summary>
        public IUrl StartUpUrl { get; private set; }

        /// <summary>
        /// The browser is about to go to e.Url; setting e.Cancel keeps it where it is. By default
        /// it goes on.
        /// </summary>
        public virtual void OnNavigating(WebBrowserNavigatingEventArgs e)
        {
            e.Cancel = false;
        }

        /// <summary>
        /// Shows the page at url.
        /// </summary>
        protected override void OpenDocument(IUrl url)
        {
            StartUpUrl = url;
            mBrowser.Navigate(url.ToFileSystemPath());
        }
    }
}
