/*
 * Runs a termbase editor that handles its two TBX commands itself and passes every other command
 * to the base editor. Both commands are enabled only once CurrentUrl is set, and each runs a modal
 * dialog that receives the admin controller and the resolved termbase. Termbase matches CurrentUrl
 * against each termbase's database wrapper SourceUrl, and the database wrapper and grid editor are
 * both built from that result, so a URL with no matching termbase cannot be opened.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.LingoMdiEditorApi;
using System.ComponentModel;

namespace TELTATRO.LingoDatabaseEditorKit
{
	/// <summary>
	/// Editor shell for a termbase: resolves the termbase by URL and adds TBX import and export
	/// commands.
	/// </summary>
	public class LingoTermbaseDatabaseEditor : LingoDatabaseEditor
	{
		/// <summary>
		/// Backing field for Termbase; it stays null until a termbase whose wrapper SourceUrl
		/// equals CurrentUrl has been found.
		/// </summary>
		private ITermbase mTermbase;

		public override bool OnCommand(CommandContext cc)
		{
			// The TBX commands are tested before the base call, so this editor answers both their
			// update and their execute passes.
			if (cc.Command is ToolsExportTBXCommand)
				return OnToolsExportTBXCommand(cc);
			if (cc.Command is ToolsImportTBXCommand)
				return OnToolsImportTBXCommand(cc);

			if (cc.InUpdate)
				return base.OnCommand(cc);
			return base.OnCommand(cc);
		}

		protected bool OnToolsImportTBXCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CurrentUrl != null;
				return true;
			}
			else
			{
				using (TBXImportDialog dlg = new TBXImportDialog())
				{
					dlg.TermbaseManager = TermbaseAdminController;
					// The cast gives null when the resolved ITermbase is not a concrete Termbase
					// or when no termbase matched.
					dlg.DestinationTermbase = Termbase as Termbase;
					dlg.Run(this);
					// The editor reloads after the import dialog, however it was closed, so the
					// view shows any imported terms.
					CommandRouter.TryInvoke(this, this, new FileReloadCommand());
				}

				return true;
			}
		}

		protected bool OnToolsExportTBXCommand(CommandContext cc)
		{
			if (cc.InUpdate)
			{
				cc.Enabled = CurrentUrl != null;
				return true;
			}
			else
			{
				using (TBXExportDialog dlg = new TBXExportDialog())
				{
					dlg.TermbaseAdminController = TermbaseAdminController;
					dlg.TermbaseToExport = Termbase as Termbase;
					DialogResult r = dlg.Run(this);
					// The command reports itself handled whether or not the dialog was cancelled,
					// and unlike import it does not reload the editor afterwards.
					if (r == System.Windows.Forms.DialogResult.Cancel) return true;
				}
				return true;
			}
		}


		#region Properties

		public ITermbase Termbase
		{
			get
			{
				// The lookup result is cached on the first hit; while no termbase matches
				// CurrentUrl it stays null and the search is repeated on every call.
				if (mTermbase == null)
				{
					foreach (ITermbase t in this.TermbaseAdminController.Termbases)
					{
						if (t.DatabaseWrapper.SourceUrl.Equals(this.CurrentUrl))
						{
							mTermbase = t;
							break;
						}
					}
				}
				return mTermbase;
			}
		}

		public override string TypeLabel
		{
			get { return "Termbase Editor"; }
		}

		public override string RegistryRoot
		{
			get { return "LingoTermbaseDatabaseEditor"; }
		}
		#endregion

		public LingoTermbaseDatabaseEditor() : base()
		{
			// The file extension stays visible, and the info bar is turned on so
			// BuildStandardToolStripItems adds its toggle.
			HideExtension = false;
			EnableInfoBar = true;
			HelpSystemCSHID = "Termbase_Editor";
		}

		protected override void InitInfoBar()
		{
			InfoBar.InfoText = "This editor is used to work with words in a termbase, which is similar to a dictionary but allows you to add much more detailed information about each term (e.g., source, definition, related term, context sentence, usage).";
		}


		protected override void OpenDocument(IUrl url)
		{
			XmlDocument d = new XmlDocument();
			// The document only records the URL (escaped) in href; the termbase data itself is
			// reached through the database wrapper.
			d.InnerXml = string.Format("<Termbase href=\"{0}\"/>", System.Security.SecurityElement.Escape(url.ToString()));
			Document = d;
		}


		protected override void OnOpened()
		{
			// The small image comes from the extension of CurrentUrl and is set before the base
			// open handling runs.
			SmallTypeImage = ApplicationResources.Shared.ExternalImageManager
				.GetImageForExtension(CurrentUrl);
			base.OnOpened();
		}


		protected override LingoDatabaseGridViewEditor CreateGridViewEditor()
		{
			LingoTermbaseDatabaseGridViewEditor editor =
				new LingoTermbaseDatabaseGridViewEditor();
			editor.Termbase = Termbase;
			return editor;
		}

		protected override IDatabaseWrapper CreateDatabaseWrapper()
		{
			// With no termbase matching the URL there is no wrapper to return, so opening stops
			// with an exception instead of going on with null.
			if (Termbase == null)
				throw new ApplicationException();
			return Termbase.DatabaseWrapper;
		}

		protected override Dialog CreateBasicPage()
		{
			return new BasicTermbaseDialogPage();
		}

		protected override void BuildStandardToolStripItems(ToolStrip strip)
		{
			// The type label is added as a strip item only when no menu strip can be used.
			if (!CanUseMenuStrip && TypeLabel != null)
				Command.AddLabelTo(strip, TypeLabel);
			if (EnableInfoBar)
			{
				new ViewToggleShowInfoBarCommand().AddTo(this, strip);
			}

			new EditNewCommand().AddTo(this, strip);

			new EditPropertiesCommand().AddTo(this, strip);

			Command.AddSeparatorTo(strip);
			Command.AddLabelTo(strip, "Search:");
			new ViewSearchFilterCommand().AddTo(this, strip);

			// The separator sets the TBX import and export buttons apart, and OnCommand's update
			// pass enables them.
			Command.AddSeparatorTo(strip);
			new ToolsImportTBXCommand().AddTo(this, strip);
			new ToolsExportTBXCommand().AddTo(this, strip);
		}

	}
}
