namespace TELTATRO.LingoEditorKit
{
	using TELTATRO.AppKit;
	using TELTATRO.CatapultProjectKit;
	using TELTATRO.LingoProjectKit;
	
	public class LingoOfficeFrameEditor : TELTATRO.LingoEditorKit.LingoXliffEditor
	{
		public LingoOfficeFrameEditor(LingoProject proj) : base(proj)
		{
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		/// <summary>
		/// Reports the command as handled in every pass and disables it during update, so the
		/// ignore-words dialog never opens here.
		/// </summary>
		protected override bool OnToolsSpellCheckIgnoredWordsDialogCommand(CommandContext cc)
        {
			// Disable Edit | Ignore Spelling dialog because it does not 
			// look good and does not work as expected in OfficeFrame
			if (cc.InUpdate)
			{
				cc.Enabled = false;
			}
			
            return true;
        }

		/// <summary>
		/// Starts with an empty list each time; nothing is read from storage.
		/// </summary>
		protected override void LoadIgnoredWords()
		{
			IgnoredWords = new TELTATRO.SpellCheckKit.IgnoredWordsDictionary();
		}
		
		/// <summary>
		/// Intentionally empty, so ignored words are never persisted for this editor.
		/// </summary>
		protected override void SaveIgnoredWords(TELTATRO.CoreKit.IUrl ignoredWordHolder)
		{
		}
	}
}
