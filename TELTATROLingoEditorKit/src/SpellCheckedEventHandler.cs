/*
 * Delegate signature for events that pass SpellCheckedEventArgs with their sender.
 */
namespace TELTATRO.LingoEditorKit
{
    public delegate void SpellCheckedEventHandler(object sender, SpellCheckedEventArgs e);
}
