/*
 * Event data for spell-check notifications, carrying one read-only SuggestionsOnly flag that is
 * fixed at construction.
 */
using System;

namespace TELTATRO.LingoEditorKit
{
    public class SpellCheckedEventArgs: EventArgs
    {
        private bool mSuggestionsOnly;

        public SpellCheckedEventArgs(bool suggestionsOnly)
        {
            this.mSuggestionsOnly = suggestionsOnly;
        }

        public bool SuggestionsOnly
        {
            get { return (mSuggestionsOnly); }
        }
    }
}
