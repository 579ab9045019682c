/*
 * Reuses the inherited delete command as is, changing only its tooltip to speak of Translation
 * Memory suggestions.
 */
namespace TELTATRO.LingoEditorKit
{
    using TELTATRO.AppKit;

    [EditCommandGroup]
    public class EditDeleteSuggestionCommand : EditDeleteCommand
    {
        public override string ToolTipText
        {
            get { return "Delete this suggestion from Translation Memory"; }
        }
    }
}
