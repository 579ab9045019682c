/*
 * Options page holding two percentage thresholds and an exact-match checkbox for translation
 * memory. GetDefaultValue supplies per-control defaults, and every other override only forwards to
 * the Dialog base.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TELTATRO.LingoMdiEditorKit
{
	using TELTATRO.AppKit;
	using TELTATRO.CoreKit;

	public partial class TranslationMemoryOptionsDialogPage : Dialog
	{
		public TranslationMemoryOptionsDialogPage()
		{
			InitializeComponent();
		}

		public override object GetDefaultValue( Control c )
		{
			// Controls are matched by reference. The fuzzy fill-in threshold defaults to 100, the
			// suggestion threshold to 55 and the exact-match checkbox to true, while any other
			// control gets the base default.
			if (c == sync_registry_TM_AcceptFuzzyThreshold)
			{
				return 100;
			}
			else if (c == sync_registry_TM_SuggestionThreshold)
			{
				return 55;
			}
			else if (c == sync_registry_TM_Accept)
			{
				return true;
			}
		    return base.GetDefaultValue(c);
		}


		protected override void OnAcceptInput( EventArgs e )
		{
			base.OnAcceptInput( e );
		}

		protected override void OnDialogInit( EventArgs e )
		{
			base.OnDialogInit( e );
		}

		protected override void OnDialogVisible( EventArgs e )
		{
			base.OnDialogVisible( e );
		}

		protected override void OnSetPath( PropertyPath path, object val )
		{
			base.OnSetPath( path, val );
		}

		protected override void OnValidateInput( CancelEventArgs e )
		{
			base.OnValidateInput( e );
		}


		protected override bool OnControlClicked( Control c )
		{
		    bool handled = base.OnControlClicked(c);
			return handled;
		}

		protected override void OnSelectedIndexChanged( Control c )
		{
		    base.OnSelectedIndexChanged(c);
		}

		protected override void OnUpdateUI( Control c )
		{
			base.OnUpdateUI( c );
		}

		protected override void OnValueChanged( Control c )
		{
			base.OnValueChanged( c );
		}
	}
}
