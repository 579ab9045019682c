/*
 * Drives the termbase dialogs end to end by scripting their forms. Each test opens a dialog or
 * command inside Ui.Answering, whose callback is handed each form that comes up and fills in or
 * clicks its controls, mostly deferred through Ui.Later. Termbases reaches the manager's command
 * handlers directly, and RunFileDialog drives the file-name dialogs used for export and import.
 * Every termbase is made fresh through TermbaseTests.NewTermbase. All test classes share the
 * Termbases collection, so xUnit never runs them in parallel against the same stored termbases.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.XmlKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// Runs the termbase commands through LingoTermbaseKit's handlers (the commands carry WPF images and
    /// can't be made under Mono); the shell's root editor is its responder.
    /// </summary>
    class Termbases : TermbaseManager
    {
        /// <summary>
        /// Gives the manager a new Editor and the en/de language pair that the QuickAdd lookup
        /// below relies on.
        /// </summary>
        public Termbases() : base(new Editor(), "en", "de")
        {
        }

        /// <summary>
        /// The context's last argument is false, so the handler runs the command instead of only
        /// updating whether it is enabled.
        /// </summary>
        public void Manage() { OnToolsManageTermbasesCommand(new CommandContext(new UserCommand(), null, null, false)); }
        public void QuickAdd() { OnToolsQuickAddTermbaseTermsCommand(new CommandContext(new UserCommand(), null, null, false)); }
    }

    [Collection("Termbases")]
    public class TermbaseDialogTests
    {
        /// <summary>
        /// Types the file name into mFile, then clicks the given button and afterwards mCancel to
        /// close the dialog. The dialog.Run call is what brings the form up for the callback.
        /// </summary>
        static void RunFileDialog(Dialog dialog, string file, string button)
        {
            Ui.Answering(form =>
            {
                Ui.Find<TextBox>(form, "mFile").Text = file;
                Ui.Later(() => { Ui.Click(form, button); Ui.Click(form, "mCancel"); });
            }, () => dialog.Run(null));
        }

        [Fact]
        public void ATermbaseExportedToTbxImportsIntoAnother()
        {
            // A GUID file name keeps this run's TBX file apart from any other.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tbx");
            using (var manager = new TermbaseManager(null))
            {
                // The source gets two concepts, one with an English context sentence, so the
                // import can be checked both for the count and for the context.
                Termbase source = TermbaseTests.NewTermbase(manager, "TbxSource");
                source.Add(new TermbaseTerm("en", "printer", "The printer is out of paper."), new TermbaseTerm("de", "Drucker", null));
                source.Add(new TermbaseTerm("en", "screen", null), new TermbaseTerm("de", "Bildschirm", null));
                Termbase target = TermbaseTests.NewTermbase(manager, "TbxTarget");

                // The export writes source to the file, and the import then reads that same file
                // into the empty target.
                using (var export = new TBXExportDialog { TermbaseAdminController = manager, TermbaseToExport = source })
                    RunFileDialog(export, file, "mExport");
                using (var import = new TBXImportDialog { TermbaseManager = manager, DestinationTermbase = target })
                    RunFileDialog(import, file, "mImport");

                // ConceptCount and a wildcard search must both agree that exactly the two concepts
                // arrived.
                Assert.Equal(2, target.ConceptCount);
                target.Search("*");
                Assert.Equal(2, target.LastFullCount);
                // Lookup finds printer inside the phrase "a new printer". Single asserts that only
                // one concept matches.
                var printer = target.Lookup("en", "de", "a new printer").Single().Value;
                // The term texts are sorted so the check does not depend on the order the import
                // gives them.
                Assert.Equal(new[] { "Drucker", "printer" }, printer.Terms.Select(t => t.Text).OrderBy(t => t));
                Assert.Equal("The printer is out of paper.", printer.Terms.Single(t => t.Language == "en").Context);
            }
        }

        [Fact]
        public void ManagingTermbasesCreatesRenamesAndRemovesThem()
        {
            // Termbases is used here because Manage runs the manage command through its handler.
            using (var manager = new Termbases())
            {
                Termbase old = TermbaseTests.NewTermbase(manager, "Old");
                IUrl oldUrl = old.SourceUrl;
                // Glossary termbases left by an earlier run are removed first, so the name checks
                // below see only what this run made.
                foreach (var stale in manager.Termbases.Cast<Termbase>().Where(t => t.Name.StartsWith("Glossary")).ToList())
                    manager.RemoveTermbase(stale);
                // In one dialog session this creates Glossary A, ticks it writable in the grid,
                // renames it to Glossary B, then selects only Old and removes it. Cancel then
                // closes the dialog, and the asserts show that the changes were kept anyway.
                Ui.Answering(form => Ui.Later(() =>
                {
                    var list = Ui.Find<DataGridView>(form, "mTermbases");
                    // Finds a grid row by its Name cell. Single throws if the name is missing or
                    // appears twice.
                    Func<string, DataGridViewRow> row = name => list.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Name"].Value == name);
                    Ui.Find<TextBox>(form, "mName").Text = "Glossary A";
                    Ui.Click(form, "mCreate");
                    row("Glossary A").Cells["Writable"].Value = true;
                    Ui.Find<TextBox>(form, "mName").Text = "Glossary B";
                    // Rename acts on the row still selected after the create, which is Glossary A,
                    // so Glossary A is gone afterwards.
                    Ui.Click(form, "mRename");
                    // Clearing the selection first makes Old the only row that Remove acts on.
                    list.ClearSelection();
                    row("Old").Selected = true;
                    Ui.Click(form, "mRemove");
                    Ui.Click(form, "mCancel");
                }), manager.Manage);

                var names = manager.Termbases.Cast<Termbase>().Select(t => t.Name).ToList();
                Assert.Contains("Glossary B", names);
                Assert.DoesNotContain("Glossary A", names);
                Assert.DoesNotContain("Old", names);
                // Removing a termbase also deletes its file, which is why its URL was taken before
                // the dialog ran.
                Assert.False(oldUrl.DoesFileExist());
                // The writable flag set in the grid stays with the termbase through the rename.
                Assert.Equal("Glossary B", ((Termbase)manager.WritableTermbase).Name);
                // A rename through the manager keeps WritableTermbase pointing at the same,
                // renamed termbase.
                manager.RenameTermbase(manager.WritableTermbase, "Glossary C");
                Assert.Equal("Glossary C", ((Termbase)manager.WritableTermbase).Name);
            }
        }

        [Fact]
        public void QuickAddPutsAPairIntoTheWritableTermbaseOnce()
        {
            using (var manager = new Termbases())
            {
                Termbase tb = TermbaseTests.NewTermbase(manager, "Quick");
                // QuickAdd writes into the writable termbase, so it is set explicitly.
                manager.WritableTermbase = tb;
                int messages = 0;
                // The command runs twice with the same pair. Any form other than the add dialog is
                // counted as a message and closed with OK.
                for (int i = 0; i < 2; i++)
                    Ui.Answering(form =>
                    {
                        if (form is QuickAddTermsDialog)
                            Ui.Later(() =>
                            {
                                Ui.Find<TextBox>(form, "mTerm1").Text = "window";
                                Ui.Find<TextBox>(form, "mTerm2").Text = "Fenster";
                                Ui.Click(form, "mOK");
                            });
                        else
                        {
                            messages++;
                            Ui.Press(form, "OK");
                        }
                    }, manager.QuickAdd);

                // One message and one concept show that the second add was refused rather than
                // stored again.
                Assert.Equal(1, messages);
                Assert.Equal(1, tb.ConceptCount);
                Assert.Equal("Fenster", tb.Lookup("en", "de", "Open the window").Single().Value.Terms.Single(t => t.Language == "de").Text);
            }
        }

        [Fact]
        public void TheLanguageSetDialogWantsALanguageAndContextsHoldingTheirTerms()
        {
            using (var manager = new TermbaseManager(null))
            {
                Termbase tb = TermbaseTests.NewTermbase(manager, "LanguageSet");
                tb.Connect();
                var dialog = new EditLanguageSetDialog { Termbase = tb };
                int messages = 0;
                // Schedules a step and then clicks OK after it, so every attempt to close the
                // dialog goes through the dialog's OK checks.
                Action<Action> then = step => Ui.Later(() => { step(); Ui.Click(dialog, "mOK"); });
                DialogResult result = DialogResult.None;
                // The first OK, with nothing filled in, raises a message. The reply then sets a
                // language, the term bank and a context without bank, which raises a second
                // message. The last attempt sets a context that contains Bank and is accepted, so
                // the term is matched in the context regardless of case.
                Ui.Answering(form =>
                {
                    // When the dialog itself appears, it gets a bare OK with nothing filled in.
                    if (form == dialog)
                    {
                        then(() => { });
                        return;
                    }
                    Ui.Press(form, "OK");
                    if (++messages == 1)
                        then(() =>
                        {
                            // Picks en in the language list through the dialog's own SetControl.
                            dialog.SetControl(Ui.Find<ComboBox>(dialog, "mLanguages"), "en");
                            Ui.Find<DataGridView>(dialog, "mTigs").Rows[0].Cells["Phrase"].Value = "bank";
                            Ui.Find<TextBox>(dialog, "mContext").Text = "They walked along the river.";
                        });
                    else
                        then(() => Ui.Find<TextBox>(dialog, "mContext").Text = "They sat on the river Bank.");
                }, () => result = dialog.Run(null));

                Assert.Equal(DialogResult.OK, result);
                Assert.Equal(2, messages);
                // Root holds the edited langSet XML. The values read back prove that the last
                // accepted state was saved into it.
                Assert.Equal("en", dialog.Root.GetTbxLanguage().Code);
                XmlNode tig = dialog.Root.LookupDecendant("tig");
                Assert.Equal("bank", tig.GetTbxTermText());
                Assert.Equal("They sat on the river Bank.", tig.GetTbxContext());
            }
        }

        /// <summary>
        /// Removing the current term shows the details of the term left selected, and they are
        /// what the details are saved into; a language set without terms is taken as it is.
        /// </summary>
        [Fact]
        public void TheLanguageSetDialogShowsTheTermLeftAfterARemoveAndTakesASetWithoutTerms()
        {
            using (var manager = new TermbaseManager(null))
            {
                Termbase tb = TermbaseTests.NewTermbase(manager, "LanguageSetRows");
                tb.Connect();
                var doc = new XmlDocument();
                // Two langSets: the English one holds tig tid1 (bank) and tig tid2 (shore), and
                // the German one holds no terms at all.
                doc.LoadXml("<termEntry><langSet xml:lang=\"en\"><tig id=\"tid1\"><term>bank</term></tig><tig id=\"tid2\"><term>shore</term></tig></langSet><langSet xml:lang=\"de\"/></termEntry>");
                XmlNode english = doc.DocumentElement.FirstChild, shore = english.LastChild;
                // Only shore gets a context, so the text shown after removing bank proves which
                // term's details are on display.
                shore.SetTbxContext("The shore is near.");
                string shown = null;
                // Each langSet gets its own dialog. The German one is only confirmed with OK and
                // must still be accepted even though it has no terms.
                foreach (XmlNode langSet in doc.DocumentElement.ChildNodes)
                    using (var dialog = new EditLanguageSetDialog { Termbase = tb, Root = langSet })
                        Ui.Answering(form =>
                        {
                            if (form == dialog)
                                Ui.Later(() =>
                                {
                                    if (langSet == english)
                                    {
                                        // Removing bank, the current row, leaves shore selected,
                                        // and the context box switches to shore's context.
                                        Ui.Click(dialog, "mRemove");
                                        shown = Ui.Find<TextBox>(dialog, "mContext").Text;
                                        // The new context must be saved on shore, not on the
                                        // removed bank.
                                        Ui.Find<TextBox>(dialog, "mContext").Text = "On the shore.";
                                    }
                                    Ui.Click(dialog, "mOK");
                                });
                        }, () => Assert.Equal(DialogResult.OK, dialog.Run(null)));

                Assert.Equal("The shore is near.", shown);
                Assert.Equal("On the shore.", shore.GetTbxContext());
                // Remove marks the bank tig for deletion instead of taking it out of the XML, and
                // its context stays empty.
                Assert.True(english.FirstChild.ShouldDelete());
                Assert.Equal("", english.FirstChild.GetTbxContext());
            }
        }
    }
}
