using System;
using TELTATRO.AppKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The string a segment edit box holds after the user changed it. A handler that took care of
    /// the change sets Handled, so later handlers leave it.
    /// </summary>
    public class TokenizedStringChangedArgs : EventArgs
    {
        public TokenizedStringChangedArgs(ITokenizedString newValue)
        {
            NewValue = newValue;
        }

        public ITokenizedString NewValue { get; private set; }

        public bool Handled { get; set; }
    }
}
