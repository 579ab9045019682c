/*
 * Wizard page that picks the source and target languages for a new align project, prefilling the
 * target with a default computed once and cached. The default comes from a background language
 * check of the target project's URL behind a progress dialog, falling back to the registry's
 * default target language.
 */
using System;
using System.Text;
using System.Windows.Forms;

using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CoreKit;
using TELTATRO.FramePluginKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.XmlKit;

namespace TELTATRO.AlignControlsKit
{
	#region Pages

	public class NewAlignProjectSelectLanguageDialogPage : NewProjectSelectLanguageDialogPage
	{
		/// <summary>
		/// Null means not computed yet; once set, later gets skip detection.
		/// </summary>
		string mDefaultTargetLanguage = null;
		protected override string DefaultTargetLanguage {
			get {
				if (mDefaultTargetLanguage != null) return mDefaultTargetLanguage;

				var target = new Url (RootDialog.PropertyBag.GetString ("attribute_TargetProject"));
				var defaultCode = Registry.Shared.GetString ("DefaultLanguages/TargetLanguage", null);

				using (var dialog = new ThreadProgressDialog ()) {
					dialog.AssureLocalizedStrings ();
					dialog.Text = "Determining target language...";
					dialog.AbortBackgroundThreadOnCancel = true;
					dialog.EnableWhileBackgroundThreadRunningTimer = false;
					dialog.BackgroundJob += delegate {
						string detected = DetermineLanguage (target, defaultCode);
						if (!String.IsNullOrEmpty (detected)) {
							// Keeps the registry default only when it is set, the target is a
							// Word, RTF or PowerPoint file, and it starts with the detected code:
							// default "en-US", detected "en" keeps "en-US".
							if (String.IsNullOrEmpty (defaultCode) || !target.HasExtensionIn("doc;docx;rtf;ppt;pptx;pps;ppsx;") || !defaultCode.StartsWith(detected)) {
								mDefaultTargetLanguage = detected;
							}
						}
					};
					dialog.Run (null);
				}
				// If the registry value is also null, the next get reruns detection.
				if (mDefaultTargetLanguage == null) mDefaultTargetLanguage = defaultCode;

				return mDefaultTargetLanguage;
			}
			set {
				mDefaultTargetLanguage = value;
			}
		}

		public NewAlignProjectSelectLanguageDialogPage ()
		{
		}

		protected override  void OnDialogActivated (EventArgs e)
		{
			base.OnDialogActivated (e);
			WizardDialog.WizardSubheading = "Select the source and target languages to align...";
			WizardDialog.SetNextPage ("Folder");
			LoadFromPropertyBag (RootDialog.PropertyBag);
		}

		protected override void OnDialogVisible (EventArgs e)
		{
			base.OnDialogVisible (e);
			SetControl (sync_attribute_TargetLanguage, DefaultTargetLanguage);
		}

		protected override bool ShouldSkipLanguage (XmlLanguage lang)
		{
			// The default target is never skipped, so it stays selectable.
			return base.ShouldSkipLanguage (lang) && lang.Language != DefaultTargetLanguage;
		}
	}

	#endregion
}
