/*
 * Defines a View command shown as a 90-wide labelled page-number box. CreateToolStripItem swaps
 * the default item for a PaginationToolStripHost built with the "Page:" label.
 */
namespace TELTATRO.LingoEditorKit
{
	using TELTATRO.AppKit;
	using TELTATRO.LingoControlsKit;
	using System.Windows.Forms;

	[ViewCommandGroup]
	public class NavigatePageIndexCommand : Command
	{
		public override string MenuTitle
		{
			get { return "(page)"; }
		}

		public override string ToolTipText
		{
			get { return "Current page number"; }
		}

		public override AppKit.CommandControlType PrimaryControlType
		{
			get { return AppKit.CommandControlType.LabeledTextBox; }
		}

		public override int Width
		{
			get { return 90; }
		}

		public override string Label
		{
			get { return "Page:"; }
		}

		protected override System.Windows.Forms.ToolStripItem CreateToolStripItem(ToolStrip menu)
		{
			return new PaginationToolStripHost(Label);
		}
	}
}
