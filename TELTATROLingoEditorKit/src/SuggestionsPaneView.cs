using System.Collections.Generic;
using System.Windows.Forms;
using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The suggestions pane: the translation memory's suggestions for the selected segment, best
    /// first, numbered as Ctrl+digit retrieves them, each with its rank.
    /// </summary>
    public class SuggestionsPaneView : ListBox, IPaneView
    {
        public SuggestionsPaneView()
        {
            IntegralHeight = false;
        }

        public void Load(IEnumerable<ITranslationSuggestion> suggestions)
        {
            Items.Clear();
            foreach (ITranslationSuggestion suggestion in suggestions)
            {
                Items.Add(string.Format("{0}  {1}%  {2}", Items.Count + 1, suggestion.Rank, suggestion.TargetSegment.DisplayString));
            }
        }
    }
}
