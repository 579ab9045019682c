namespace App.Lingo
{
	using System.CodeDom.Compiler;

	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class WpfApp : System.Windows.Application
	{
		public void InitializeComponent()
		{
			base.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
		}

		[System.STAThread]
		public static void Main()
		{
			var app = new WpfApp();

			app.InitializeComponent();

			app.Run();
		}
	}
}
