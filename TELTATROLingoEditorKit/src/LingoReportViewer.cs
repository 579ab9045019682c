/*
 * Shows HTML report pages for a LingoProject in a web browser editor and reroutes their links. The
 * start-up page loads normally, while a link the project can translate opens in its own editor
 * instead. CreateEditor picks this viewer only for HTML URLs.
 */
namespace TELTATRO.LingoEditorKit
{
	using System;
	using System.Web;
	using System.Xml.XPath;
	using TELTATRO;
	using TELTATRO.AppKit;
	using TELTATRO.CatapultProjectKit;
	using TELTATRO.CoreKit;
	using TELTATRO.CssKit;
	using TELTATRO.LingoProjectKit;
	using TELTATRO.RibbonKit;
	using TELTATRO.XmlKit;
	using TELTATRO.XmlTextApi;

    public class LingoReportViewer : WebBrowserEditor
	{
		public LingoProject Project { get; private set; }

		public LingoReportViewer(LingoProject project)
		{
			EnableInfoBar = false;
			HelpSystemCSHID = "Statistics_Browser";
			
			Project = project;
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		public override void OnNavigating(System.Windows.Forms.WebBrowserNavigatingEventArgs e)
		{
			IUrl navigatingUrl = new Url(e.Url.ToString());
			if (this.StartUpUrl.Equals(navigatingUrl))
			{
				base.OnNavigating(e);
			}
            else if (Project.CanTranslate(navigatingUrl))
			{
                base.RootEditor.OpenEditorForUrl(navigatingUrl);

				// Cancelling keeps the browser on the report once the target has opened elsewhere.
				e.Cancel = true;
			}
		}
		
		public static Editor CreateEditor(IUrl url, LingoProject project)
		{
			if (project == null) 
			{
				return null;
			}
			
			// An OpenAs of "html" is enough; the extension counts only when OpenAs is null, so a
			// .html URL opened as another type gets null.
			if (url.OpenAs == "html" || (url.OpenAs == null && url.HasExtensionIn("html;xhtml")))
			{
				return new LingoReportViewer(project);
			}
			
			return null;
		}
	}
}
