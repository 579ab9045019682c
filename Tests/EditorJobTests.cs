using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.GridViewEditorKit;
using TELTATRO.LingoDatabaseEditorKit;
using TELTATRO.LingoEditorKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XliffKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The translation editors' jobs, as far as they run under Mono. The pane view
    /// (BaseLingoEditorPaneView) holds the WPF edit boxes (TokenizedTextBoxView), whose type
    /// doesn't load here: LingoEditor.Init stops where it makes the pane (CreatePaneView), after
    /// setting the page size, and leaves the editor without one. Each job is then driven through
    /// LingoEditorKit's code up to its first use of the missing pane, and StopsAtThePane checks that it stops
    /// there and nowhere sooner.
    /// </summary>
    public class EditorJobTests
    {
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EditorJobTests-" + Guid.NewGuid())).FullName;

        /// <summary>Inits the editor as a worker (without tool strips), as far as it goes.</summary>
        static T Initialized<T>(T editor) where T : LingoEditor
        {
            editor.IsWorker = true;
            Assert.Throws<TypeLoadException>(() => editor.Init());
            return editor;
        }

        /// <summary>
        /// Runs a job that stops where it first uses the pane view that Init couldn't make (in
        /// member, or in one of LingoEditor's pane accessors that member calls), or a member of
        /// its edit boxes, whose WPF type doesn't load (in member).
        /// </summary>
        static void StopsAtThePane(string member, Action job)
        {
            Exception e = Record.Exception(job);
            Assert.True(e is NullReferenceException || e is TypeLoadException, "Expected the pane boundary, got " + e);
            string frame = e.StackTrace.Split('\n').Select(l => l.Trim())
                .First(l => !Regex.IsMatch(l, @"^at TELTATRO\.LingoEditorKit\.LingoEditor\.get_(Original|NewTranslation) "));
            Assert.True(frame.StartsWith("at TELTATRO.LingoEditorKit." + member + " "), member + " expected: " + e);
        }

        /// <summary>A project of one topic whose segment "Print now." is translated.</summary>
        LingoProject Project()
        {
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            Directory.CreateDirectory(project.SourceFolder.ToFileSystemPath());
            IUrl source = project.SourceFolder.AddFolder("first.htm");
            File.WriteAllText(source.ToFileSystemPath(), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"en\"><head><title>First</title></head>" +
                "<body><p>Save the file. Print now.</p><p>One <b>bold</b> word.</p></body></html>");
            XliffFile.Create(source, project.GetTargetUrl(source), "en", "de");
            project.AddFile(source);
            project.Save();
            XliffFile xliff = XliffFile.GetXliff(project.TargetProjectFiles.First(), "en", "de");
            xliff.TranslationUnits.SelectMany(u => u.Target.AtSegmentElements()).Single(s => s.DisplayString == "Print now.").TokenizedString = new TokenizedString("Jetzt drucken.");
            xliff.Save();
            return project;
        }

        /// <summary>
        /// Opening a project file reads its XLIFF, whose units give the editor its source and
        /// translation pairs, segment by segment; the document and the rows are loaded only after
        /// LoadIgnoredWords, which hands the skeleton's words to the translation's edit box.
        /// </summary>
        [Fact]
        public void OpeningAFileReadsTheSegmentPairsOfItsXliff()
        {
            using (LingoProject project = Project())
            {
                IUrl target = project.TargetProjectFiles.First();
                var editor = Initialized((LingoXliffEditor)LingoEditor.CreateEditor(target, project));

                StopsAtThePane("LingoXliffEditor.LoadIgnoredWords", () => editor.Open(target));

                Assert.Equal(new[] { "First>First", "Save the file.>Save the file.", "Print now.>Jetzt drucken.", "One bold word.>One bold word." },
                    editor.Translations.Select(t => t.SourceSegment.DisplayString + ">" + t.TargetSegment.DisplayString));
            }
        }

        /// <summary>Reaches the tag check of LingoEditor, which Save and the confirm commands ask.</summary>
        class TagChecker : LingoXliffEditor
        {
            public TagChecker()
                : base(null)
            {
            }

            public bool Refuses(string source, string translation, ref bool haveNotWarned)
            {
                return ReportTagProblem(TokenizedString.CreateFromXliff(source), TokenizedString.CreateFromXliff(translation), ref haveNotWarned);
            }
        }

        /// <summary>
        /// A translation missing a tag of the source is refused with an error, one whose tags
        /// cross with a warning; the caller's flag lets only its first problem be shown.
        /// </summary>
        [Fact]
        public void TheTagCheckRefusesAMissingOrCrossedTagAndWarnsOnce()
        {
            const string bold = "<bpt id=\"1\">&lt;b&gt;</bpt>", boldEnd = "<ept id=\"1\">&lt;/b&gt;</ept>", italic = "<bpt id=\"2\">&lt;i&gt;</bpt>", italicEnd = "<ept id=\"2\">&lt;/i&gt;</ept>";
            string source = "One " + bold + "bold " + italic + "word" + italicEnd + boldEnd + ".";
            var editor = new TagChecker();
            bool[] refused = new bool[4];
            bool haveNotWarned = true, fresh = true;

            var messages = Ui.Messages(null, () =>
            {
                refused[0] = editor.Refuses(source, "Ein " + bold + "fettes " + italic + "Wort" + italicEnd + ".", ref haveNotWarned);
                refused[1] = editor.Refuses(source, "Ein fettes Wort.", ref haveNotWarned);
                refused[2] = editor.Refuses(source, "Ein " + bold + "fettes " + italic + "Wort" + boldEnd + italicEnd + ".", ref fresh);
                refused[3] = editor.Refuses(source, "Ein " + italic + "fettes " + bold + "Wort" + boldEnd + italicEnd + ".", ref fresh);
            });

            Assert.Equal(new[] { true, true, true, false }, refused);
            Assert.Equal(new[] { "The tags in the translation and in the original do not match.", "The tags in the translation are out of order." }, messages);
            Assert.False(haveNotWarned);
        }

        /// <summary>
        /// Saving an edited file that is still untranslated marks it in progress (LingoEditor's
        /// SaveToMemory, under what Editor.SaveTo writes; the document is loaded here as Open
        /// would after the ignored words). LingoXliffEditor.Save asks the tag check of the pane's
        /// boxes first, so it stops there and writes nothing.
        /// </summary>
        [Fact]
        public void SavingAnEditedUntranslatedFileMarksItInProgress()
        {
            using (LingoProject project = Project())
            {
                IUrl target = project.TargetProjectFiles.First();
                var editor = Initialized((LingoXliffEditor)LingoEditor.CreateEditor(target, project));
                StopsAtThePane("LingoXliffEditor.LoadIgnoredWords", () => editor.Open(target));
                editor.Document = new XmlDocument();
                editor.Document.Load(target.ToFileSystemPath());

                using (MemoryStream unchanged = editor.SaveToMemory(target))
                {
                    Assert.Equal("untranslated", project.GetTranslationStatus(target).Code);
                }
                editor.Modified = 1;
                using (MemoryStream edited = editor.SaveToMemory(target))
                {
                    Assert.Equal(FileTranslationStatus.InProgress, project.GetTranslationStatus(target));
                    var written = new XmlDocument();
                    written.Load(new MemoryStream(edited.ToArray()));
                    Assert.Equal(editor.Document.OuterXml, written.OuterXml);
                }

                StopsAtThePane("LingoEditor.ReportTagProblem", () => editor.Save());
                Assert.Equal(1, editor.Modified);
            }
        }

        /// <summary>
        /// A segment grid finds the display row of a source index by its SortOrder, also where
        /// that cell holds the number as text, as SetPath writes it.
        /// </summary>
        [Fact]
        public void TheGridFindsARowWhoseSortOrderWasSetAsText()
        {
            using (var grid = new LingoGridViewPaneView { Editor = new TagChecker() })
            {
                grid.Columns.Add("SortOrder", "");
                grid.Rows.Add(2);
                grid["SortOrder", 0].Value = 1;
                grid.SetPath(new PropertyPath("row", 1, "attribute", "SortOrder"), "2");

                Assert.Equal(1, grid.SourceIndex2DisplayIndex(1));
            }
        }

        /// <summary>
        /// Leverage TM (ToolsSuggestStringsCommand) is offered while the editor has a memory, and
        /// looks the rows of the page up in it again.
        /// </summary>
        [Fact]
        public void LeverageTmLooksThePagesRowsUpWhileThereIsAMemory()
        {
            var editor = Initialized(new TagChecker());
            var offered = new CommandContext(new ToolsSuggestStringsCommand(), null, null, true);
            Assert.True(editor.OnCommand(offered));
            Assert.False(offered.Enabled);

            TranslationMemoryTests.AssureServer();
            using (editor.TranslationMemory = TranslationMemoryTests.NewTm(TranslationMemoryTests.UniqueName("LeverageTm")))
            {
                offered = new CommandContext(new ToolsSuggestStringsCommand(), null, null, true);
                Assert.True(editor.OnCommand(offered));
                Assert.True(offered.Enabled);
                StopsAtThePane("LingoXliffEditor.get_SourceSegments", () => editor.OnCommand(new CommandContext(new ToolsSuggestStringsCommand(), null, null, false)));
            }
        }

        /// <summary>
        /// The memory editor searches its memory on opening, then again for the language pair the
        /// user chooses (ToolsChooseLanguagePairCommand), from the first page, and hands that pair
        /// to the pane's languages; its rows are filled (LoadData) from the pane's grids. With
        /// unsaved edits the user is asked first, and Cancel keeps the search as it was.
        /// </summary>
        [Fact]
        public void TheMemoryEditorSearchesTheLanguagePairTheUserChooses()
        {
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Environment.MachineName, "SQLEXPRESS"));
            LingoTranslationMemoryController tm = TranslationMemoryTests.NewTm("EditorJobTm" + Guid.NewGuid().ToString("N").Substring(0, 8));
            TranslationMemoryTests.Upload(tm, "Save the file.", "Speichern Sie die Datei.", "Print now.", "Jetzt drucken.");
            new BatchUploadController("en", "fr", tm, OverwriteMode.Always)
            {
                TranslationsToUpload = new[] { (ITranslationSuggestion)new TranslationSuggestion(new TokenizedString("Print now."), new TokenizedString("Imprimez maintenant."), 100) }.ToList()
            }.Upload();
            var editor = Initialized(new LingoTranslationMemoryDatabaseEditor());

            StopsAtThePane("LingoDatabaseEditor.LoadData", () => editor.Open(tm.ConnectionUrl));
            Assert.Equal(3, editor.SearchResultCount);

            var choose = new CommandContext(new ToolsChooseLanguagePairCommand(), null, new LanguagePair("en", "fr"), false);
            StopsAtThePane("LingoDatabaseEditor.Search", () => editor.OnCommand(choose));
            Assert.Equal(1, editor.SearchResultCount);
            Assert.Equal(new[] { "Imprimez maintenant." }, editor.DatabaseDocument.SelectNodes("//tuv[lang('fr')]/seg").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Empty(editor.DatabaseDocument.SelectNodes("//tuv[lang('de')]"));

            editor.Modified = 1;
            var back = new CommandContext(new ToolsChooseLanguagePairCommand(), null, new LanguagePair("en", "de"), false);
            Ui.Answering(form => Ui.Press(form, "Cancel"), () => editor.OnCommand(back));
            Assert.True(back.Aborted);
            Assert.Equal(1, editor.SearchResultCount);
        }

        /// <summary>
        /// A memory row whose source language is changed keeps its first variant as the source, so
        /// editing the Source text afterwards leaves the translation as it was.
        /// </summary>
        [Fact]
        public void AMemoryRowEditsItsSourceAfterItsLanguageChanges()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<tmx><body><tu srclang=\"en\"><tuv xml:lang=\"en\"><seg>Print now.</seg></tuv><tuv xml:lang=\"de\"><seg>Jetzt drucken.</seg></tuv></tu></body></tmx>");
            using (var grid = new LingoTranslationMemoryDatabaseGridViewEditor { DatabaseDocument = doc })
            {
                grid.Init();
                grid.AddRow(grid.RootDataElement.FirstChild);
                grid.SetRowColumn(0, "SourceLanguage", "en-GB");
                grid.SetRowColumn(0, "Source", "Print it now.");
                Assert.Equal(new[] { "Print it now.", "Jetzt drucken." }, doc.SelectNodes("//seg").Cast<XmlNode>().Select(n => n.InnerText));
            }
        }

        /// <summary>
        /// Runs job over the entries' grid of a termbase open in its editor (the grids' find,
        /// replace and operations are the segment editors' framework), in a window that shows.
        /// </summary>
        static void WithEntries(string termbase, Action<LingoTermbaseDatabaseEditor, GridViewPaneView> job)
        {
            using (var manager = new TermbaseManager(null, "en", "de"))
            using (var form = new Form())
            {
                Termbase tb = TermbaseTests.NewTermbase(manager, termbase);
                tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Bank", null));
                tb.Add(new TermbaseTerm("en", "riverbank", null), new TermbaseTerm("de", "Flussufer", null));
                tb.Add(new TermbaseTerm("en", "blood bank", null), new TermbaseTerm("de", "Blutbank", null));
                var editor = new LingoTermbaseDatabaseEditor { TermbaseAdminController = manager, Dock = DockStyle.Fill };
                form.Controls.Add(editor);
                editor.Init();
                editor.Open(tb.SourceUrl);
                form.Show();
                job(editor, editor.ContainedEditors.OfType<LingoTermbaseDatabaseGridViewEditor>().Single().GridView);
            }
        }

        static string[] Column(GridViewPaneView grid, string name)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[name].Value).ToArray();
        }

        /// <summary>
        /// Revert to source sets each selected row with the grid's operations disabled, inside one
        /// open operation: the changes join it, so the document is modified and one undo takes
        /// them back. With no operation open, such a write goes in directly, outside the history.
        /// </summary>
        [Fact]
        public void ChangesSetWithOperationsDisabledJoinTheOpenOperation()
        {
            WithEntries("Revert", (editor, grid) =>
            {
                string[] languages = Column(grid, "Language2");
                Operation revert = grid.Editor.StartOperation("Revert");
                grid.DisableOperations++;
                grid.RunSetOperation(0, "Language2", "fr");
                grid.RunSetOperation(1, "Language2", "fr");
                grid.DisableOperations--;
                revert.Run();

                Assert.Equal(new[] { "French", "French", languages[2] }, Column(grid, "Language2"));
                Assert.Equal(1, editor.Modified);
                Assert.True(editor.OperationManager.Undo());
                Assert.Equal(languages, Column(grid, "Language2"));

                grid.DisableOperations++;
                grid.RunSetOperation(2, "Language2", "fr");
                grid.DisableOperations--;
                Assert.Equal("French", Column(grid, "Language2")[2]);
                Assert.Equal(0, editor.Modified);
            });
        }

        /// <summary>The search a segment editor hands the pane, here over one grid.</summary>
        class GridSearch : IFindAndReplaceable
        {
            readonly GridViewPaneView mGrid;

            public GridSearch(GridViewPaneView grid)
            {
                mGrid = grid;
            }

            public FindSelection Find(FindAndReplaceContext fc)
            {
                return mGrid.Find(fc);
            }

            public void Replace(FindAndReplaceContext fc)
            {
                throw new NotSupportedException();
            }

            public int ReplaceAll(FindAndReplaceContext fc)
            {
                return mGrid.ReplaceAll(fc);
            }

            public bool SupportsReplace
            {
                get { return mGrid.SupportsReplace; }
            }
        }

        /// <summary>
        /// The Edit menu's Find and Replace opens the pane where the main editor supports find; it
        /// searches the editor entered last for whole words in their case, the next hit each time,
        /// and says when there is none left. Its search becomes the current one, which enables the
        /// preview's Find Next. Replace is not offered where the editor can't replace.
        /// </summary>
        [Fact]
        public void TheFindAndReplacePaneFindsTheNextWholeWordInTheEditorEnteredLast()
        {
            WithEntries("Find", (editor, grid) =>
            {
                var shell = new MdiEditor { SupportsFind = true };
                shell.Init();
                FindAndReplacePaneViews.CurrentContext = null;
                FindAndReplacePaneViews.CurrentFindAndReplaceable = new GridSearch(grid);
                Assert.True(CommandRouter.TryInvoke(shell, null, new EditFindAndReplaceCommand()));
                // The pane is used in the window that shows (a main editor there would open the
                // test runner's arguments once it shows).
                var pane = (FindAndReplacePaneView)shell.FindPane("FindAndReplace").View;
                editor.Parent.Controls.Add(pane);
                pane.Focus();
                Ui.Find<TextBox>(pane, "mPhrase").Text = "bank";
                Ui.Find<CheckBox>(pane, "mMatchCase").Checked = true;
                Ui.Find<CheckBox>(pane, "mMatchWholeWord").Checked = true;

                var found = new string[2];
                for (int i = 0; i < 2; i++)
                {
                    Ui.Click(pane, "mFindNext");
                    found[i] = (string)grid.SelectedRows.Cast<DataGridViewRow>().Single().Cells["Terms_1"].Value;
                }
                Assert.Equal(new[] { "bank", "blood bank" }, found.OrderBy(t => t));
                Ui.Click(pane, "mFindNext");
                Assert.Equal("\"bank\" was not found.", Ui.Find<Label>(pane, "mStatus").Text);

                var findNext = new CommandContext(new ToolsFindNextCommand(), null, null, true);
                Assert.True(new PreviewPaneView().OnCommand(findNext));
                Assert.True(findNext.Enabled);
                Assert.False(Ui.Find<Button>(pane, "mReplaceAll").Enabled);
            });
        }
    }
}
