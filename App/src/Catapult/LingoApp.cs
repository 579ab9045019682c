/*
 * Defines the WPF host and the application object that configures branding, licensing, trial
 * rules, update checks and help links for the Lingo editor. LingoApplication supplies fixed values
 * through property overrides and sets feature flags in its constructor. It then fills in licensing
 * and addresses in InitShared, after the base setup has run. MainWindow creates and starts that
 * application, loads its XAML components, hosts a LingoMdiEditor in its ribbon and forms host
 * using the shared application instance, and then refreshes the recent-projects list.
 */
using System;
using System.Windows;
using System.Text;

using TELTATRO.CoreKit;
using TELTATRO.AppKit;
using TELTATRO.LingoMdiEditorKit;
using TELTATRO.InstallLingoKit;
using TELTATRO.LicensingKit;
using TELTATRO.CheckForUpdatesKit;
using TELTATRO.LingoMdiEditorApi;

namespace App.Catapult
{
	/// <summary>
	/// An empty WPF application class in the Catapult namespace whose constructor adds nothing to
	/// the base System.Windows.Application setup.
	/// </summary>
	public class WpfApp : System.Windows.Application
	{
		public WpfApp()
		{
		}
	}
}

namespace App.Lingo
{
	public class LingoApplication : TELTATRO.AppKit.Application
	{
		/// <summary>
		/// The constant "Lingo" is also passed to the update-check controller in InitShared.
		/// </summary>
		public override string RegistryRoot
		{
			get
			{
				return "Lingo";
			}
		}

		public override string Title
		{
			get
			{
				// Disabling the debug UI forces the plain title whatever the status. Otherwise
				// Beta adds a "(Beta)" suffix, and any other non-Released status falls through to
				// the "(Early Experience)" title.
				if( GlobalVariables.DisableDebugUI || ReleaseStatus == ReleaseStatus.Released )
					return "TorbeTra Lingo V7";
				else if( ReleaseStatus == ReleaseStatus.Beta )
					return "TorbeTra Lingo V7 (Beta)";

				return "TorbeTra Lingo V7 (Early Experience)";
			}
		}

		public override string AboutImageFile
		{
			get { return "resources:Images/About.png"; }
		}

		public override string SplashImageFile
		{
			get { return "resources:Images/Splash.png"; }
		}

		public override ReleaseStatus ReleaseStatus
		{
			get { return ReleaseStatus.Released; }
		}

		public override bool WpfHosted
		{
			get { return true; }
		}

		public override string DefaultTheme
		{
			get { return "Classic"; }
		}

		/// <summary>
		/// Sets splash, localization and the demand-loaded SQL Server Compact dependency before any
		/// shared initialization runs. The expiry date is set only when the release status is not
		/// Released.
		/// </summary>
		public LingoApplication()
		{
			RunSplash = true;
			SupportsLocalization = true;
			SupportsLocalizationEditor = true;

			SqlServerCompactDependency = Dependency.Demand;

			Branding.Name = Brand.LingoV7;

			if( ReleaseStatus != ReleaseStatus.Released )
				ExpiresOn = new DateTime(2013, 4, 30);

			// DITA Editing Project
			GlobalVariables.IsDitaEditingSupported = true;

			Icon = ApplicationResources.Shared.GetSharedIcon(typeof(TELTATRO.LingoMdiEditorApi.Resources), "Application.Icon");
		}

		protected override void RegisterFileExtensions()
		{
			LingoFileExtensions.Install();
		}

		/// <summary>
		/// Runs the base initialization first. It then builds the license controller from the
		/// embedded public key and assigns it before setting its register benefits, trial text and
		/// trial numbers.
		/// </summary>
		protected override void InitShared()
		{
			base.InitShared();

			var publicKey = new TELTATRO.CoreKit.Url("resources:License/License/Public.xml");
			var registrationPublicKey = new TELTATRO.CoreKit.Url( "resources:License/Registration/Public.xml" );
			var subscriptionPublicKey = new TELTATRO.CoreKit.Url( "resources:License/LingoSubscription/Public.xml" );

			WizardIcon = new TELTATRO.CoreKit.Url("resources:Images/LingoWizard.ico");

			TELTATRO.LicensingKit.LicenseController licenseController;

			licenseController = new LicenseController
				{
					PublicKey = publicKey,
					ECommercePage = "https://www.vendor.example/store/addskutocart.aspx?sku=PLIDNEN",
					WizardIcon = WizardIcon
				};

			LicenseController = licenseController;

			var benefits = new StringBuilder();
			benefits.AppendLine( "Until you register your copy of Lingo, you will be unable to take advantage of the following:" );
			benefits.AppendLine( "" );
			benefits.AppendLine( "- Contacting TorbeTra’s technical support team for assistance" );
			benefits.AppendLine( "- Receiving important notifications about product upgrades" );
			benefits.AppendLine( "" );

			LicenseController.RegisterBenefits = benefits.ToString();

			var limitations = new StringBuilder();
			limitations.AppendLine("In Trial mode, translated content will be scrambled by randomly altering letters on export.");

			LicenseController.TrialLimitations = limitations.ToString();

			// Yields 30 when Released and 40 otherwise. Since ReleaseStatus here returns Released,
			// this gives 30.
			licenseController.TrialLength = ReleaseStatus == ReleaseStatus.Released ? 30 : 40;
			licenseController.TrialVersion = 21;
			licenseController.KeyVersion = "7";

			GlobalVariables.ApplicationReleaseDate = new DateTime(2013, 2, 15);

			CheckForUpdatesController = new TELTATRO.CheckForUpdatesKit.CheckForUpdatesController(RegistryRoot);

			// The bug-report and start-page addresses differ only by the release channel segment,
			// Beta versus RTM, chosen from ReleaseStatus.
			if( ReleaseStatus != ReleaseStatus.Released )
			{
				DebugReportUrl = new TELTATRO.CoreKit.Url("http://www.vendor.example/bugs/submit.aspx?p=Lingo&v=7.0%20Beta");
				StartPageUrl = new TELTATRO.CoreKit.Url("http://register.vendor.example/StartPage/Lingo/Beta_7.0/TorbeTraLingo.xml");
			}
			else
			{
				DebugReportUrl = new TELTATRO.CoreKit.Url("http://www.vendor.example/bugs/submit.aspx?p=Lingo&v=7.0%20RTM");
				StartPageUrl = new TELTATRO.CoreKit.Url("http://register.vendor.example/StartPage/Lingo/RTM_7.0/TorbeTraLingo.xml");
			}
			GettingStartedGuideUrl = new TELTATRO.CoreKit.Url("resources:Lingo.mchelpf/Content/PDF_Guides/LingoGettingStartedGuide.pdf");
			HelpGuidesUrl = new TELTATRO.CoreKit.Url("resources:Lingo.mchelpf/Content/PDF_Guides/PDF_Guides.htm");
			VideoTutorialsUrl = new TELTATRO.CoreKit.Url("resources:Lingo.mchelpf/Content/Videos/Videos_Lingo.htm");
			UserForumsUrl = new TELTATRO.CoreKit.Url("http://forums.vendor.example/");
			// Five help guides are added in this order, each with a display title. The Getting
			// Started PDF is also the target of GettingStartedGuideUrl.
			HelpGuides.Add( Url.CreateWithTitle( "resources:Lingo.mchelpf/Content/PDF_Guides/LingoQuickGuide.pdf", "Quick Guide" ) );
			HelpGuides.Add( Url.CreateWithTitle( "resources:Lingo.mchelpf/Content/PDF_Guides/LingoGettingStartedGuide.pdf", "Getting Started Guide" ) );
			HelpGuides.Add( Url.CreateWithTitle( "resources:Lingo.mchelpf/Content/PDF_Guides/LingoWhatsNewGuide.pdf", "What’s New Guide" ) );
			HelpGuides.Add( Url.CreateWithTitle( "resources:Lingo.mchelpf/Content/PDF_Guides/LingoKeyFeaturesGuide.pdf", "Key Features Guide" ) );
			HelpGuides.Add( Url.CreateWithTitle( "resources:Lingo.mchelpf/Content/PDF_Guides/LingoShortcuts.pdf", "Shortcuts" ) );

			LicenseController.WizardColorTheme = "#FFf6861f";
			LicenseController.WizardThemePath = new TELTATRO.CoreKit.Url("resources:LicenseUI/");
		}
	}


	/** This class implements the main window host for the LingoMdiEditor. */
	public partial class MainWindow : TELTATRO.AppKit.CustomRibbonWindow
	{
		public MainWindow()
		{
			// The application is created and started before InitializeComponent and before
			// Initialize, which reads the shared application instance.
			new LingoApplication().StartUpShared();

			InitializeComponent();

			Initialize<LingoMdiEditor>(TELTATRO.AppKit.Application.Shared, this.mRibbon, this.mFormsHost);

			TELTATRO.AppKit.CommonViewModel.UpdateRecentProjects();
		}
	}
}
