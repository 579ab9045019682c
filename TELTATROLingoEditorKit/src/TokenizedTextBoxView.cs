using System.Windows.Controls;
using TELTATRO.AppKit;
using TELTATRO.SpellCheckKit;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The view of a segment edit box, the child of an ElementHost in a segment editor's pane:
    /// the TokenizedTextBox filling it, for a language, its spelling commands going to the pane view it edits for.
    /// </summary>
    public class TokenizedTextBoxView : UserControl
    {
        public TokenizedTextBoxView(string language, BaseLingoEditorPaneView owner)
        {
            TextBox = new TokenizedTextBox { LanguageCode = language, Responder = owner };
            if (!string.IsNullOrEmpty(language))
            {
                Language = System.Windows.Markup.XmlLanguage.GetLanguage(language);
            }
            Content = TextBox;
        }

        public TokenizedTextBox TextBox { get; private set; }

        public ITokenizedString TokenizedString
        {
            get { return TextBox.TokenizedString; }
            set { TextBox.TokenizedString = value; }
        }

        public IgnoredWordsDictionary IgnoredWords
        {
            get { return TextBox.IgnoredWords; }
            set { TextBox.IgnoredWords = value; }
        }

        public bool SpellCheckEnabled
        {
            get { return TextBox.SpellCheckEnabled; }
            set { TextBox.SpellCheckEnabled = value; }
        }
    }
}
