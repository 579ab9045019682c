using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;

namespace TELTATRO.ControlsKit
{
    /// <summary>
    /// A combo box listing the known languages: each item a DialogItem whose Value is the
    /// language code and whose Label is its English name.
    /// </summary>
    public class LanguageComboBox : ComboBox
    {
        public LanguageComboBox()
        {
            DisplayMember = "Label";
            ValueMember = "Value";
            foreach (XmlLanguage language in XmlLanguageManager.Shared)
                Items.Add(new DialogItem(language.Code, language.Language));
        }
    }
}
