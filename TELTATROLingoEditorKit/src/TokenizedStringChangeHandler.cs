/*
 * Delegate signature taking a sender and TokenizedStringChangedArgs, used for tokenized-string
 * change notifications.
 */
using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    public delegate void TokenizedStringChangeHandler(object sender, TokenizedStringChangedArgs e);
}
