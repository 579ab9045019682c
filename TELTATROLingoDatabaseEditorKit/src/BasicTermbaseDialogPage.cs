/*
 * Shows read-only concept, term and language counts for the termbase of the editor that opened
 * this dialog page. Editor looks up the caller's editor through CommandRouter once, caches it in
 * mEditor, and Termbase and Database both read through it. The counts are written when the dialog
 * initialises and again each time it becomes visible, so they pick up changes made while it was
 * hidden. A click on mSynchronize returns true without any further action.
 */
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoDatabaseEditorKit 
{
	public partial class BasicTermbaseDialogPage : Dialog 
	{
		#region Member Variables
		private LingoTermbaseDatabaseEditor mEditor = null;
		#endregion

		#region Properties

		public LingoTermbaseDatabaseEditor Editor 
		{
			get
			{
				if (mEditor != null)
					return mEditor;
				Editor editor = CommandRouter.FindEditor(Caller);
				// Only a LingoTermbaseDatabaseEditor is cached; any other editor type leaves
				// mEditor null, so the lookup runs again on the next read.
				mEditor = editor as LingoTermbaseDatabaseEditor;
				return mEditor;
			}
		}

		private Termbase Termbase 
		{
			get 
			{
				// If no matching editor was found, Editor is null and this throws
				// NullReferenceException.
				return Editor.Termbase as Termbase;
			}
		}

		private IDatabaseWrapper Database
		{
			get { return Editor.DatabaseWrapper; }
		}

		#endregion

		#region Constructors
		public BasicTermbaseDialogPage() 
		{
			InitializeComponent();
		}
		#endregion

		#region Overrides

		protected override void OnSetPath(PropertyPath path, object val)
		{
			base.OnSetPath(path, val);
		}

		protected override void OnAcceptInput(System.EventArgs e)
		{
			base.OnAcceptInput(e);
		}

		protected override bool OnControlClicked(Control c)
		{
			if (c == mSynchronize)
			{
				return true;
			}

			return base.OnControlClicked(c);
		}


		protected override void OnDialogInit(System.EventArgs e)
		{
			base.OnDialogInit(e);

			SetControl(mConceptCount, Termbase.ConceptCount);
			SetControl(mTermCount, Termbase.TermCount);
			SetControl(mLanguageCount, Termbase.LanguageCount);
		}

		protected override void OnDialogVisible(System.EventArgs e)
		{
			// The counts are set before the base handler runs.
			SetControl(mConceptCount, Termbase.ConceptCount);
			SetControl(mTermCount, Termbase.TermCount);
			SetControl(mLanguageCount, Termbase.LanguageCount);
			base.OnDialogVisible(e);
		}


		public override void OnFileSystemChangedOutside(System.IO.FileSystemEventArgs e)
		{
			base.OnFileSystemChangedOutside(e);
		}

		protected override void OnUpdateUI(System.Windows.Forms.Control c)
		{
			base.OnUpdateUI(c);
		}

		protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidateInput(e);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
