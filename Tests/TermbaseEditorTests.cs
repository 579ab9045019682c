/*
 * Exercises the termbase database editor and the synchronization dialog against real termbases.
 * The editor test hosts the editor in a shown form and sends it commands through CommandRouter.
 * RunWithTerms answers the add and edit dialogs those commands open. Column reads one grid column
 * sorted, so checks do not depend on row order. The shared registry's default languages are set to
 * en and de first, and the grid columns Terms_1 and Terms_2 then hold the English and German
 * terms.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoDatabaseEditorKit;
using TELTATRO.LingoTermbaseKit;
using Xunit;

namespace Lingo.Tests
{
    [Collection("Termbases")]
    public class TermbaseEditorTests
    {
        /// <summary>
        /// Runs cmd on the editor; an AddTermDialog it opens gets each language set's term from
        /// terms (null leaves one as it is) through EditLanguageSetDialog, then OK.
        /// </summary>
        static void RunWithTerms(Editor editor, Command cmd, params string[] terms)
        {
            // Terms are queued in the order their language sets are edited, and each
            // EditLanguageSetDialog dequeues one. The nth non-null entry therefore lands in the
            // nth edited set.
            var phrases = new Queue<string>();
            Ui.Answering(form =>
            {
                // For each non-null entry, selects the language set at that index and clicks Edit.
                // That opens an EditLanguageSetDialog, which the branch below answers.
                if (form is AddTermDialog)
                    Ui.Later(() =>
                    {
                        var sets = Ui.Find<ListBox>(form, "mLanguageSets");
                        for (int i = 0; i < terms.Length; i++)
                        {
                            if (terms[i] == null)
                                continue;
                            phrases.Enqueue(terms[i]);
                            sets.SelectedIndex = i;
                            Ui.Click(form, "mEdit");
                        }
                        Ui.Click(form, "mOK");
                    });
                else if (form is EditLanguageSetDialog)
                    Ui.Later(() =>
                    {
                        // Writes the queued phrase into the Phrase cell of the first tig row, then
                        // confirms.
                        Ui.Find<DataGridView>(form, "mTigs").Rows[0].Cells["Phrase"].Value = phrases.Dequeue();
                        Ui.Click(form, "mOK");
                    });
            }, () => Assert.True(CommandRouter.TryInvoke(editor, null, cmd)));
        }

        static string[] Column(DataGridView grid, string name)
        {
            // Each cell is cast to string and the values are sorted ordinally by the default
            // comparer, so null cells come first.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[name].Value).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void TheTermbaseEditorFindsAddsEditsDeletesAndSavesEntries()
        {
            Registry.Shared.Set("DefaultLanguages/SourceLanguage", "en");
            Registry.Shared.Set("DefaultLanguages/TargetLanguage", "de");
            using (var manager = new TermbaseManager(null, "en", "de"))
            using (var form = new Form())
            {
                Termbase tb = TermbaseTests.NewTermbase(manager, "Editor");
                tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Bank", null));
                tb.Add(new TermbaseTerm("en", "river", null), new TermbaseTerm("de", "Fluss", null));
                tb.Add(new TermbaseTerm("en", "tree", null), new TermbaseTerm("de", "Baum", null));

                // The editor is docked in a shown form so its grid is laid out before rows are
                // selected and keys are sent.
                var editor = new LingoTermbaseDatabaseEditor { TermbaseAdminController = manager, Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                editor.Init();
                editor.Open(tb.SourceUrl);
                form.Show();
                var entries = editor.ContainedEditors.OfType<LingoTermbaseDatabaseGridViewEditor>().Single();
                DataGridView grid = entries.GridView;

                // The filter riv leaves only river, and * brings all three entries back.
                Assert.True(CommandRouter.TryInvoke(editor, null, new ViewSearchFilterCommand(), "riv"));
                Assert.Equal(new[] { "river" }, Column(grid, "Terms_1"));
                CommandRouter.TryInvoke(editor, null, new ViewSearchFilterCommand(), "*");
                Assert.Equal(3, grid.RowCount);

                // EditNewCommand opens AddTermDialog: lake goes into the first language set and
                // See into the second.
                RunWithTerms(editor, new EditNewCommand(), "lake", "See");
                Assert.Equal(new[] { "bank", "lake", "river", "tree" }, Column(grid, "Terms_1"));

                grid.ClearSelection();
                grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Terms_1"].Value == "river").Selected = true;
                // With only river selected, editing skips the English set (null) and replaces the
                // German Fluss with Strom.
                RunWithTerms(editor, new EditPropertiesCommand(), null, "Strom");
                Assert.Equal(new[] { "Bank", "Baum", "See", "Strom" }, Column(grid, "Terms_2"));

                // DataGridView's key handling is not public, so it is reached by reflection to
                // deliver a real Delete key press to the grid.
                MethodInfo pressKey = typeof(DataGridView).GetMethod("ProcessDataGridViewKey", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (string term in new[] { "tree", "bank" })
                {
                    grid.ClearSelection();
                    grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["Terms_1"].Value == term).Selected = true;
                    pressKey.Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
                    // Deleting tree drops the grid to three rows and Undo brings it back, while
                    // the delete of bank is kept, leaving lake, river and tree.
                    if (term == "tree")
                    {
                        Assert.Equal(3, grid.RowCount);
                        Assert.True(editor.OperationManager.Undo());
                    }
                }
                Assert.Equal(new[] { "lake", "river", "tree" }, Column(grid, "Terms_1"));

                // Save writes the edits into the termbase and resets Modified to 0. The searches
                // then confirm that Strom was stored and bank is gone.
                Assert.True(editor.Save());
                Assert.Equal(0, editor.Modified);
                Assert.Equal(new[] { "lake", "river", "tree" }, Column(grid, "Terms_1"));
                Assert.Equal(3, tb.ConceptCount);
                tb.Search("Strom");
                Assert.Equal(1, tb.LastFullCount);
                tb.Search("bank");
                Assert.Equal(0, tb.LastFullCount);

                // The Overview page counts 3 concepts with 2 languages each, which gives 6 terms.
                editor.PropertiesDialog.ShowPage("Overview");
                Dialog overview = editor.PropertiesDialog.SelectedPage;
                Assert.Equal("3", Ui.Find<Control>(overview, "mConceptCount").Text);
                Assert.Equal("6", Ui.Find<Control>(overview, "mTermCount").Text);
                Assert.Equal("2", Ui.Find<Control>(overview, "mLanguageCount").Text);
            }
        }

        [Fact]
        public void ATermbaseWithAnAmpersandInItsNameOpensInTheEditor()
        {
            using (var manager = new TermbaseManager(null, "en", "de"))
            using (var editor = new LingoTermbaseDatabaseEditor { TermbaseAdminController = manager })
            {
                // The & in the name is the case under test. Opening must raise no message and load
                // the single entry.
                Termbase tb = TermbaseTests.NewTermbase(manager, "Q&A");
                tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Bank", null));
                editor.Init();
                Assert.Empty(Ui.Messages(null, () => editor.Open(tb.SourceUrl)));
                Assert.Equal(1, editor.ContainedEditors.OfType<LingoTermbaseDatabaseGridViewEditor>().Single().GridView.RowCount);
            }
        }

        [Fact]
        public void SynchronizingTwoTermbasesGivesEachTheOthersPairs()
        {
            using (var manager = new TermbaseManager(null, "en", "de"))
            {
                Termbase local = TermbaseTests.NewTermbase(manager, "SyncLocal");
                Termbase remote = TermbaseTests.NewTermbase(manager, "SyncRemote");
                local.Add(new TermbaseTerm("en", "cat", null), new TermbaseTerm("de", "Katze", null));
                local.Add(new TermbaseTerm("en", "dog", null), new TermbaseTerm("de", "Hund", null));
                remote.Add(new TermbaseTerm("en", "dog", null), new TermbaseTerm("de", "Hund", null));
                remote.Add(new TermbaseTerm("en", "horse", null), new TermbaseTerm("de", "Pferd", null));
                // horse also gets a French term, while the sync below covers only en and de.
                remote.Add(new TermbaseTerm("en", "horse", null), new TermbaseTerm("fr", "cheval", null));

                // local is the termbase being synchronized, and remote is given only by its URL
                // string.
                using (var dialog = new SyncProgressDialog { DatabaseWrapper = local, RemoteDatabase = remote.SourceUrl.ToString(), LeftLanguage = "en", RightLanguage = "de" })
                    Assert.Equal(DialogResult.OK, dialog.Run(null));

                // After the sync, each side finds Katze, Hund and Pferd exactly once, so dog,
                // present on both sides, is not duplicated.
                foreach (Termbase tb in new[] { local, remote })
                {
                    foreach (string term in new[] { "Katze", "Hund", "Pferd" })
                    {
                        tb.Search(term);
                        Assert.Equal(1, tb.LastFullCount);
                    }
                }
                // The French cheval is not carried over, because only en and de take part.
                local.Search("cheval");
                Assert.Equal(0, local.LastFullCount);
            }
        }
    }
}
