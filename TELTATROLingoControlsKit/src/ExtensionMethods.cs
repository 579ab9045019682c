/*
 * Extension methods that decide, from a source file's extension, whether a desktop application
 * needed to process it is missing. LackingOffice covers Word, RTF and PowerPoint files, and
 * LackingFrame covers FrameMaker files. Each returns true only after reporting the missing
 * application through the dialog's UA. It returns false for null or unrelated files.
 * CanHandleRightToLeft separates FrameMaker translation candidates from everything else.
 */
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

using TELTATRO.MsWordInteropKit;
using TELTATRO.MsPowerPointInteropKit;

using TELTATRO.FramePluginKit;
using TELTATRO.LingoProjectKit;

namespace TELTATRO.LingoControlsKit
{
	public static class ExtensionMethods
	{
		/// <summary>
		/// Returns true for any URL whose extension is not a FrameMaker translation candidate, so
		/// only Frame files report no right-to-left support.
		/// </summary>
		public static bool CanHandleRightToLeft(this IUrl u)
		{
			return !u.HasExtensionIn(FrameLingoProject.TranslationCandidateExtensions);
		}

		public static bool LackingOffice(this Dialog dlg, IUrl originalFile)
		{
			// Only Office documents and RTF go further. A null file or any other type means
			// nothing is lacking, and no wrapper is created.
			if (originalFile == null || !(originalFile.HasExtensionIn(LingoProject.OfficeDocumentExtensionList) || originalFile.HasExtensionIn("rtf")))
			{
				return false;
			}

            // If the setting is absent, the default true selects AsposeWrapper. The
            // MsWordWrapper-typed variable shows that AsposeWrapper derives from it, so the checks
            // below run on whichever one was picked.
            MsWordWrapper application = Registry.Shared.GetBool("Office/DontUseWord", true) ? new AsposeWrapper() : new MsWordWrapper();
			try
			{
    			// All four availability checks run before any extension is tested, so the
    			// PowerPoint lookups happen even for a .docx file.
    			bool isMinimumWordVersionInstalled = application.IsMinimumDocxVersionInstalled(dlg);
    			bool isMinimumWordMLVersionInstalled = application.IsMinimumWordMLVersionInstalled(dlg);
                bool isPowerPointInstalled = PptApplication.IsPowerPointInstalled();
                bool isCompatibilityPackInstalled = PptApplication.IsCompatibilityPackInstalled();

    			// The first matching extension reports and returns, so each call shows at most one
    			// message.
    			if (originalFile.HasExtensionIn("docx") && !isMinimumWordVersionInstalled)
    			{
    				dlg.UA.ReportException(string.Format("File {0} cannot be opened because Microsoft Word 2007 or newer is not installed. To import/export Word documents without Microsoft Word installed, open the Options dialog and on the General tab click \"Import/Export Word Files Without MS Office.\"",
    					originalFile.Name));
    				return true;
    			}
    			if (originalFile.HasExtensionIn("doc") && !isMinimumWordMLVersionInstalled)
    			{
    				dlg.UA.ReportException(string.Format("File {0} cannot be opened because Microsoft Word is not installed. To import/export Word documents without Microsoft Word installed, open the Options dialog and on the General tab click \"Import/Export Word Files Without MS Office.\"",
    					originalFile.Name));
    				return true;
    			}
    			if (originalFile.HasExtensionIn("rtf") && !isMinimumWordMLVersionInstalled)
    			{
    				dlg.UA.ReportException(string.Format("File {0} cannot be opened because Microsoft Word is not installed. To import/export Word documents without Microsoft Word installed, open the Options dialog and on the General tab click \"Import/Export Word Files Without MS Office.\"",
    					originalFile.Name));
    				return true;
    			}
                // A .pptx passes if either PowerPoint or the compatibility pack is found, while a
                // .ppt needs PowerPoint itself.
                if (originalFile.HasExtensionIn("pptx") && !isPowerPointInstalled && !isCompatibilityPackInstalled)
                {
                    dlg.UA.ReportException(string.Format("Microsoft PowerPoint 2003 with the Compatibility Pack or a newer version is required for this file: {0}", originalFile.Name));
                    return true;
                }
                if (originalFile.HasExtensionIn("ppt") && !isPowerPointInstalled)
                {
                    dlg.UA.ReportException(string.Format("In order to update this project, Microsoft PowerPoint is required for this file: {0}", originalFile.Name));
                    return true;
                }

    			return false;
			}
			finally
			{
				// Runs on every return and on exceptions, so the wrapper is always told to quit.
				application.Quit(false);
				application = null;
			}
		}

		public static bool LackingFrame(this Dialog dlg, IUrl originalFile)
		{
			if (originalFile == null || !originalFile.HasExtensionIn(FrameLingoProject.TranslationCandidateExtensions))
			{
				return false;
			}

			FramePlugin framePlugin = new FramePlugin();
			// A null highest version is taken to mean FrameMaker is not installed.
			if (framePlugin.LookupHighestFrameMakerVersion() == null)
			{
                dlg.UA.ReportException(string.Format("Adobe FrameMaker is required for this file: {0}", originalFile.Name));
				return true;
			}

			return false;
		}
	}
}
