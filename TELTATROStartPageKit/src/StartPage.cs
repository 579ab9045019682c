using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.StartPageKit
{
    /// <summary>
    /// The start page: an editor showing a StartPageView, shown in a pane of the main editor.
    /// The program loads it by name (Editor.LoadEditorFrom("TELTATRO.StartPageKit", "StartPage")).
    /// </summary>
    public class StartPage : Editor, IStartPage
    {
        readonly StartPageView mView = new StartPageView();

        public StartPage()
        {
            CanUseToolStrips = false;
            mView.Dock = DockStyle.Fill;
            Controls.Add(mView);
        }

        public StartPageView StartPageView
        {
            get { return mView; }
        }

        public override string TypeLabel
        {
            get { return "Start Page"; }
        }
    }
}
