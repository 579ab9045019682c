using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TELTATRO.CheckForUpdatesKit;
using TELTATRO.CoreKit;
using TELTATRO.LicensingKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The running program: its name, settings, licence, update check and help links. A program
    /// derives from it and calls StartUpShared once, before its first window is shown.
    /// </summary>
    public abstract class Application
    {
        static Application smShared;

        readonly Branding mBranding = new Branding();
        readonly UrlList mHelpGuides = new UrlList();

        /// <summary>
        /// The application that StartUpShared started; null before.
        /// </summary>
        public static Application Shared
        {
            get { return smShared; }
        }

        #region What the program says about itself

        /// <summary>
        /// The key of the program's settings under the company's settings.
        /// </summary>
        public abstract string RegistryRoot { get; }

        public abstract string Title { get; }

        public virtual string AboutImageFile
        {
            get { return null; }
        }

        /// <summary>
        /// The image shown while the program starts when RunSplash is set.
        /// </summary>
        public virtual string SplashImageFile
        {
            get { return null; }
        }

        public virtual ReleaseStatus ReleaseStatus
        {
            get { return ReleaseStatus.Beta; }
        }

        /// <summary>
        /// True when the main editor lives in a WPF window.
        /// </summary>
        public virtual bool WpfHosted
        {
            get { return false; }
        }

        public virtual string DefaultTheme
        {
            get { return null; }
        }

        public bool RunSplash { get; set; }

        public bool SupportsLocalization { get; set; }

        public bool SupportsLocalizationEditor { get; set; }

        /// <summary>
        /// Demand: the program does not start without SQL Server Compact.
        /// </summary>
        public Dependency SqlServerCompactDependency { get; set; }

        public Branding Branding
        {
            get { return mBranding; }
        }

        /// <summary>
        /// The program does not start after this day; null for never.
        /// </summary>
        public DateTime? ExpiresOn { get; set; }

        public Icon Icon { get; set; }

        public IUrl WizardIcon { get; set; }

        #endregion

        #region Licence, updates, links

        /// <summary>
        /// Checks the licence at start-up; null for none.
        /// </summary>
        public LicenseController LicenseController { get; set; }

        /// <summary>
        /// Looks for newer versions at start-up; null for none.
        /// </summary>
        public CheckForUpdatesController CheckForUpdatesController { get; set; }

        public IUrl DebugReportUrl { get; set; }

        /// <summary>
        /// The news the start page downloads.
        /// </summary>
        public IUrl StartPageUrl { get; set; }

        public IUrl GettingStartedGuideUrl { get; set; }

        public IUrl HelpGuidesUrl { get; set; }

        public IUrl VideoTutorialsUrl { get; set; }

        public IUrl UserForumsUrl { get; set; }

        /// <summary>
        /// The PDF guides, each with the title the help menu shows, in menu order.
        /// </summary>
        public UrlList HelpGuides
        {
            get { return mHelpGuides; }
        }

        #endregion

        #region Start-up

        /// <summary>
        /// Starts the program: makes this the shared application, takes its settings, registers
        /// its file types, then checks that it may run (expiry, SQL Server Compact, licence),
        /// telling the user and throwing when it may not, and looks for updates.
        /// </summary>
        public void StartUpShared()
        {
            smShared = this;
            Form splash = RunSplash ? ShowSplash() : null;
            try
            {
                InitShared();
                RegisterFileExtensions();
            }
            finally
            {
                if (splash != null)
                {
                    splash.Dispose();
                }
            }
            UserAssistent ua = new UserAssistent();
            if (ExpiresOn.HasValue && DateTime.Today > ExpiresOn.Value)
            {
                string expired = string.Format("This version of {0} expired on {1:d}.", Title, ExpiresOn.Value);
                ua.ReportException(expired);
                throw new LicenseException(GetType(), this, expired);
            }
            if (SqlServerCompactDependency == Dependency.Demand && !GlobalVariables.CheckSqlServerCompactAvailable())
            {
                string missing = Title + " needs Microsoft SQL Server Compact, which is not installed.";
                ua.ReportException(missing);
                throw new InvalidOperationException(missing);
            }
            if (LicenseController != null && !LicenseController.Check(RegistryRoot))
            {
                throw new LicenseException(GetType(), this, Title + " has no licence and its trial has ended.");
            }
            if (CheckForUpdatesController != null)
            {
                CheckForUpdatesController.Check();
            }
        }

        /// <summary>
        /// Sets up what the whole program shares; an application sets its licence, update check
        /// and links here after calling the base.
        /// </summary>
        protected virtual void InitShared()
        {
            GlobalVariables.ProgramTitle = Title;
            GlobalVariables.ReleaseStatus = ReleaseStatus;
        }

        /// <summary>
        /// Associates the program's file types with it.
        /// </summary>
        protected abstract void RegisterFileExtensions();

        Form ShowSplash()
        {
            string path = SplashImageFile == null ? null : new Url(SplashImageFile).ToFileSystemPath();
            if (path == null || !File.Exists(path))
            {
                return null;
            }
            Image image = Image.FromFile(path);
            Form splash = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                ClientSize = image.Size,
                BackgroundImage = image,
                Text = Title
            };
            splash.Disposed += delegate { image.Dispose(); };
            splash.Show();
            splash.Update();
            return splash;
        }

        #endregion

        /// <summary>
        /// Runs editor (Init, then Run) in a window of its own beside the main one.
        /// </summary>
        public void RunEditor(Editor editor)
        {
            Form window = new Form
            {
                Text = Title,
                Icon = Icon,
                ClientSize = new Size(800, 600),
                StartPosition = FormStartPosition.CenterScreen
            };
            editor.Dock = DockStyle.Fill;
            editor.TextChanged += delegate { window.Text = editor.Text + " - " + Title; };
            window.Controls.Add(editor);
            editor.Init();
            editor.Run();
            window.Show();
        }
    }
}
