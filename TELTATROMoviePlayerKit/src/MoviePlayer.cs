using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.MoviePlayerKit
{
    /// <summary>
    /// Plays a movie (StartUpUrl) in its own window: the program has no player of its own, so Play
    /// hands the file to the player the system has for it.
    /// </summary>
    public class MoviePlayer : Editor
    {
        readonly Label mName = new Label();
        readonly Button mPlay = new Button();

        public MoviePlayer()
        {
            ReadOnly = true;
            CanUseToolStrips = false;
            mName.AutoSize = true;
            mName.Location = new Point(12, 12);
            mPlay.Text = "&Play";
            mPlay.SetBounds(12, 40, 75, 23);
            mPlay.Click += delegate { Play(); };
            Controls.Add(mName);
            Controls.Add(mPlay);
        }

        /// <summary>
        /// The movie to play.
        /// </summary>
        public IUrl StartUpUrl { get; set; }

        public override string TypeLabel
        {
            get { return "Movie"; }
        }

        public override void Run()
        {
            CurrentUrl = StartUpUrl;
            mName.Text = StartUpUrl == null ? string.Empty : StartUpUrl.ToUIString();
            Text = ComputeTitle();
        }

        /// <summary>
        /// Hands the movie to the system's player.
        /// </summary>
        public void Play()
        {
            try
            {
                Process.Start(StartUpUrl.ToFileSystemPath());
            }
            catch (Exception e)
            {
                new UserAssistent(this).ReportException(string.Format("Could not play {0}.\n\n{1}", StartUpUrl.ToUIString(), e.Message));
            }
        }
    }
}
