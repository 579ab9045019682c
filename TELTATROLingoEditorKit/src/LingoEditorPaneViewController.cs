/*
 * Handles the command that opens the termbase pane and creates that pane's view on request.
 * OnCommand sends ViewOpenTermbasePaneCommand to a handler. During a command-state update, that
 * handler only marks the command enabled, and checked when a pane named "Termbase" already exists.
 * When the command runs, it focuses an existing pane, or installs a new right-docked palette pane
 * and asks the editor to load its view. NewPaneView matches the same "Termbase" name to build the
 * view, so all three steps must use that exact name.
 */
using System.Drawing;
using System.Windows.Forms;
using TELTATRO;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoProjectUserInterfaceKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoTermbaseKit;

namespace TELTATRO.LingoEditorKit
{
    public class LingoEditorPaneViewController
        : ResponderController,
        IPaneLoader

    {
        public LingoEditorPaneViewController(IResponder r)
            : base(r)
        {
        }

        #region Pane Loader methods

        public bool OnCommand(CommandContext cc)
        {
            if (cc.Command is ViewOpenTermbasePaneCommand)
                return OnViewOpenTermbasePaneCommand(cc);

            // Any other command is reported as not handled.
            return false;
        }

        protected bool OnViewOpenTermbasePaneCommand(CommandContext cc)
        {
            Pane pane = this.PaneDock.FindPane("Termbase");

            // An update pass only reflects state and never opens or focuses a pane.
            if (cc.InUpdate)
            {
                cc.Enabled = true;
                cc.Checked = pane != null;
                return true;
            }

            if (pane != null)
            {
                pane.BringPaneToFrontAndFocus();
                return true;
            }

            pane = InstallTermbasePane(PaneDock);
            Editor.LoadPaneView(pane);

            pane.BringPaneToFrontAndFocus();

            return true;
        }

        private Pane InstallTermbasePane(IPaneDock paneDock)
        {
            Pane pane = new Pane();
            pane.Name = "Termbase";
            pane.PaneStyle = PaneStyle.Palette;
            pane.Dock = DockStyle.Right;
            pane.Width = 320;
            pane.Height = 150;

            // The pane returned by InstallPane is the one loaded and focused by the caller.
            return paneDock.InstallPane(pane);
        }

        protected IPaneView NewTermbasePaneView(Pane pane)
        {
            pane.Title = "Termbase";
            pane.Image = new ViewOpenTermbasePaneCommand().Image;
            return new TermbaseMainPaneView();
        }

        public IPaneView NewPaneView(Pane pane)
        {
            if (pane.Name == "Termbase")
                return NewTermbasePaneView(pane);

            // Any pane name other than "Termbase" yields null.
            return null;
        }

        #endregion
    }
}
