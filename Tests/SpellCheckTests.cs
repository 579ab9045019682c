using System;
using System.Windows.Forms;
using TELTATRO.SpellCheckKit;
using TELTATRO.XmlKit;
using Xunit;

namespace Lingo.Tests
{
    public class SpellCheckTests
    {
        /// <summary>
        /// As LingoEditor.CanSpellCheck asks: the target language "de" has a dictionary, through
        /// which a misspelt word is flagged and a correct one is not; "de-AT", which has none of
        /// its own, falls back to its neutral parent's.
        /// </summary>
        [Fact]
        public void TheDictionaryFlagsAMisspeltWordAndNotACorrectOne()
        {
            XmlLanguage german = XmlLanguageManager.Shared["de"];
            Assert.NotEmpty(german.SSCEDictionaries);
            var dictionary = DictionaryController.GetInstance().GetDictionary(german.Code);
            Assert.True(dictionary.Check("Drucker"));
            Assert.False(dictionary.Check("Drukcer"));

            XmlLanguage austrian = XmlLanguageManager.Shared["de-AT"];
            Assert.Empty(austrian.SSCEDictionaries);
            Assert.Null(DictionaryController.GetInstance().GetDictionary("de-AT"));
            Assert.Equal(german.SSCEDictionaries, austrian.NeutralParentDictionaries);
        }

        /// <summary>
        /// The ignored words a user types into the dialog, one a line, come back from the string
        /// a document keeps them in.
        /// </summary>
        [Fact]
        public void IgnoredWordsEditedInTheDialogSurviveTheirStoredForm()
        {
            var words = new IgnoredWordsDictionary("TorbeTra Lingo");
            string shown = null;
            using (var dialog = new IgnoredWordsDialog { IgnoredWordsDictionary = words })
            {
                Ui.Answering(form =>
                {
                    TextBox box = Ui.Find<TextBox>(form, "mWords");
                    shown = box.Text;
                    box.Text += Environment.NewLine + "XLIFF" + Environment.NewLine;
                    Ui.Click(form, "mOK");
                }, () => Assert.Equal(DialogResult.OK, dialog.Run(null)));
            }
            Assert.Equal("Lingo" + Environment.NewLine + "TorbeTra", shown);
            var stored = new IgnoredWordsDictionary(words.ToString());
            Assert.Equal("Lingo TorbeTra XLIFF", stored.ToString());
            Assert.True(stored.Contains("XLIFF"));
            Assert.False(stored.Contains("xliff"));
        }
    }
}
