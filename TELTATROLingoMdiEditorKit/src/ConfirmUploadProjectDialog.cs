/*
 * Asks for confirmation before committing a project's translations to translation memory, with
 * radio buttons choosing how existing translations are treated. OverwriteMode converts between
 * those buttons and an OverwriteMode value in both directions, and the other overrides only
 * forward to the Dialog base.
 */
using System;
using System.Windows.Forms;

namespace TELTATRO.LingoMdiEditorKit
{
	using TELTATRO.AppKit;

	public partial class ConfirmUploadProjectDialog : Dialog
	{
		#region Properties
		public OverwriteMode OverwriteMode
		{
			get
			{
				// If neither of the first two buttons is checked, the result falls through to
				// Prompt.
				if (mUploadEverything.Checked)
				{
					return OverwriteMode.Always;
				}
				else if (mNewOnly.Checked)
				{
					return OverwriteMode.Never;
				}
		    return OverwriteMode.Prompt;
		  }
			set
			{
				switch (value)
				{
					case OverwriteMode.Always:
						{
							mUploadEverything.Checked = true;
							break;
						}
					case OverwriteMode.Never:
						{
							mNewOnly.Checked = true;
							break;
						}
					// Prompt, and any other value, checks the prompt button.
					default:
						{
							mPromptEachConflict.Checked = true;
							break;
						}
				}
			}
		}
		#endregion Properties

		public ConfirmUploadProjectDialog()
		{
			InitializeComponent();

			SetControlProperty(mPromptEachConflict, "savevalue", true);
			SetControlProperty(mUploadEverything, "savevalue", true);
			SetControlProperty(mNewOnly, "savevalue", true);
		}

		protected override void OnDialogInit( EventArgs e )
		{
			base.OnDialogInit( e );
		}

		protected override void OnDialogVisible( EventArgs e )
		{
			base.OnDialogVisible( e );
		}

		protected override bool OnControlClicked( Control c )
		{
		    bool handled = base.OnControlClicked(c);
			return handled;
		}

		protected override void OnUpdateUI( Control c )
		{
			base.OnUpdateUI( c );
		}

	}
}
