/*
 * Pairs a WPF text range with a replacement word; Apply clears the range's formatting properties
 * and then overwrites its text with that word.
 */
using System;
using System.Windows.Forms;

namespace TELTATRO.LingoEditorKit
{
    using System.Windows.Documents;

    public class SpellSuggestion
    {
	    public TextRange Range { get; protected set; }
	    public string Word { get; protected set; }

	    public SpellSuggestion(TextRange range, string replacement)
	    {
	        Range = range;
	        Word = replacement;
	    }

	    public virtual void Apply()
	    {
	        Range.ClearAllProperties();
	        Range.Text = Word;
	    }
	}
}
