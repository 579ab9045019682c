/*
 * Fills a details list with one row per language that has spell-check dictionaries, showing the
 * language and the file name of its first dictionary. A label above the list names the dictionary
 * folder. The constructor sets up the layout, and the list is filled when the dialog initialises.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LexiconKit
{
    /// <summary>
    /// The options page that lists the languages the spell check has a dictionary for, and the
    /// dictionary of each.
    /// </summary>
    public class DictionaryDialogPage : Dialog
    {
        readonly Label mFolder = new Label();
        readonly ListView mDictionaries = new ListView();

        public DictionaryDialogPage()
        {
            mFolder.Name = "mFolder";
            mFolder.Dock = DockStyle.Top;
            mFolder.Height = 24;
            mFolder.Text = "Dictionaries installed in " + XmlLanguageDictionary.Folder + ":";
            mDictionaries.Name = "mDictionaries";
            mDictionaries.Dock = DockStyle.Fill;
            mDictionaries.View = View.Details;
            mDictionaries.FullRowSelect = true;
            mDictionaries.Columns.Add("Language", 200);
            mDictionaries.Columns.Add("Dictionary", 200);
            // The list is added before the label because WinForms docks the last-added control
            // first, so the label takes the top strip and the list fills what remains.
            Controls.Add(mDictionaries);
            Controls.Add(mFolder);
        }

        protected override void OnDialogInit(EventArgs e)
        {
            base.OnDialogInit(e);
            // BeginUpdate holds off repainting until EndUpdate, so the list redraws once after all
            // rows are in.
            mDictionaries.BeginUpdate();
            foreach (XmlLanguage language in XmlLanguageManager.Shared)
            {
                // Languages without a dictionary are left out; a language with several shows only
                // the first, by file name without its folder.
                if (language.SSCEDictionaries.Count > 0)
                {
                    var item = new ListViewItem(language.Language);
                    item.SubItems.Add(System.IO.Path.GetFileName(language.SSCEDictionaries[0].Path));
                    mDictionaries.Items.Add(item);
                }
            }
            mDictionaries.EndUpdate();
        }
    }
}
