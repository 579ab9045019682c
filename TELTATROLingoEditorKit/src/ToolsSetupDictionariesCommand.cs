/*
 * Declares a Tools-group command for choosing reference dictionaries, supplying only its menu
 * title and tooltip text.
 */
namespace TELTATRO.LingoEditorKit
{
	using TELTATRO.AppKit;
	
	[ToolsCommandGroup]
	public class ToolsSetupDictionariesCommand : TELTATRO.AppKit.Command
	{
		public override string ToolTipText
		{ 
			get 
			{ 
				return "Setup dictionaries to reference";
			} 
		}

		public override string MenuTitle
		{ 
			get 
			{ 
				return "Setup dictionaries...";
			}
		}
	}
}
