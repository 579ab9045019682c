/*
 * xUnit tests that drive an AlignFileEditor from end to end inside a WinForms Form. Each test
 * writes text or XHTML files into its own temporary folder, builds an align project from them,
 * opens it, runs commands through CommandRouter, and reads the grid back as "source|target"
 * strings. Message boxes and dialogs are answered through Ui.Answering, which reads a form's
 * private msgbox_text field and presses buttons. Translation memory tests create a new database on
 * the local SQL Express instance for each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.AlignControlsKit;
using TELTATRO.AlignFileEditorKit;
using TELTATRO.AlignMdiEditorApi;
using TELTATRO.AlignProjectKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoMdiEditorApi;
using TELTATRO.LingoServerAdminKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.TextUtilitiesKit;
using Xunit;

namespace Lingo.Tests
{
    public class AlignTests : IDisposable
    {
        /// <summary>
        /// The local SQLEXPRESS instance. NewTm reaches it with Windows authentication.
        /// </summary>
        static readonly string smServer = Environment.MachineName + @"\SQLEXPRESS";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder. The "N"
        /// format gives 32 hex digits with no dashes.
        /// </summary>
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "align" + Guid.NewGuid().ToString("N"))).FullName;
        readonly Form mForm = new Form();

        public AlignTests()
        {
            // Creates data/<machine>/SQLEXPRESS under the base directory, and does nothing if it
            // already exists. Dispose leaves this folder in place and deletes only mFolder.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Environment.MachineName, "SQLEXPRESS"));
        }

        public void Dispose()
        {
            mForm.Dispose();
            // The recursive delete removes the project together with every file the test wrote.
            Directory.Delete(mFolder, true);
        }

        string Write(string name, params string[] lines)
        {
            string path = Path.Combine(mFolder, name);
            // Creating the folder first lets names such as "en/a.txt" work. Each string becomes
            // one line, and an empty string becomes an empty line.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
            return path;
        }

        IUrl NewProject(string source, string target)
        {
            // The project is always mFolder/Demo/Demo.alp, with English as the source language and
            // German as the target. The source and target can each be a file or a folder.
            IUrl url = new Url(Path.Combine(mFolder, "Demo", "Demo.alp"));
            AlignProject.Create(url, "en", "de", new Url(source), new Url(target));
            return url;
        }

        AlignFileEditor Open(IUrl url)
        {
            // The tool strip holds commands with WPF images, which Mono cannot load.
            var editor = new AlignFileEditor { Dock = DockStyle.Fill, CanUseToolStrips = false };
            // The editor is added to the form before Init and Run, and the form is shown after
            // them.
            mForm.Controls.Add(editor);
            editor.Init(url, null, false);
            editor.Run();
            mForm.Show();
            return editor;
        }

        static string[] Rows(AlignFileEditor editor)
        {
            // Concatenation turns a null cell into an empty string, so a blank cell shows as
            // nothing around the bar, as in "|Drei.".
            return editor.AlignPaneView.GridView.Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells["Source"].Value + "|" + r.Cells["Target"].Value).ToArray();
        }

        static void Select(AlignFileEditor editor, params string[] cells)
        {
            DataGridView grid = editor.AlignPaneView.GridView;
            grid.ClearSelection();
            foreach (string cell in cells)
                grid[cell.Substring(1) == "S" ? "Source" : "Target", cell[0] - '0'].Selected = true;
        }

        static bool Run(AlignFileEditor editor, Command cmd)
        {
            // The tests read false as the command being refused for the current selection.
            return CommandRouter.TryInvoke(editor, null, cmd);
        }

        /// <summary>
        /// Runs cmd on the selection and checks the grid it leaves, then that undo brings the
        /// grid back and redo the changed one.
        /// </summary>
        static void Edit(AlignFileEditor editor, Command cmd, params string[] expected)
        {
            string[] before = Rows(editor);
            // The command's type name is the message shown if it fails. The single Undo check also
            // shows that each command makes exactly one undoable operation.
            Assert.True(Run(editor, cmd), cmd.GetType().Name);
            Assert.Equal(expected, Rows(editor));
            Assert.True(editor.OperationManager.Undo());
            Assert.Equal(before, Rows(editor));
            Assert.True(editor.OperationManager.Redo());
            Assert.Equal(expected, Rows(editor));
        }

        static List<string> Messages(Action job)
        {
            var messages = new List<string>();
            // The callback runs for every form shown while job runs. Forms without msgbox_text are
            // ignored, and each message box is answered with OK so that job can go on.
            Ui.Answering(form =>
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text == null)
                    return;
                messages.Add((string)text.GetValue(form));
                Ui.Press(form, "OK");
            }, job);
            return messages;
        }

        static LingoTranslationMemoryController NewTm()
        {
            // The database name is "Align" plus 8 hex characters. The installer is disposed once
            // ConnectionUrl has been read, and the controller it produced outlives it and is
            // disposed by the test's using block.
            using (var installer = new DatabaseInstaller { ServerName = smServer, DatabaseName = "Align" + Guid.NewGuid().ToString("N").Substring(0, 8), TrustedAuthentication = true })
            {
                installer.SetupDatabase();
                return (LingoTranslationMemoryController)TranslationMemoryController.Create(installer.ConnectionUrl);
            }
        }

        static string Suggest(ITranslationMemoryController tm, string source)
        {
            // Returns the target display string of the first suggestion, or null when there is
            // none.
            return tm.FindSuggestions("en", new TokenizedString(source), "de").Select(s => s.TargetSegment.DisplayString).FirstOrDefault();
        }

        [Fact]
        public void AnAlignProjectOfTwoFilesOpensSideBySide()
        {
            // The empty line in en.txt gives no row, so the third target has no source partner.
            IUrl url = NewProject(Write("en.txt", "One.", "", "Two."), Write("de.txt", "Eins.", "Zwei.", "Drei."));
            AlignFileEditor editor = Open(url);

            Assert.Equal(new[] { "One.|Eins.", "Two.|Zwei.", "|Drei." }, Rows(editor));
            DataGridView grid = editor.AlignPaneView.GridView;
            Assert.Equal(new[] { "English", "German", "Status" }, new[] { "Source", "Target", "Status" }.Select(c => grid.Columns[c].HeaderText));
            // SortOrder numbers the rows starting at 1.
            Assert.Equal(new object[] { 1, 2, 3 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["SortOrder"].Value));
            Assert.Equal("en", editor.SourceFile.Language);
        }

        [Fact]
        public void AlignEditsUndoAndRedo()
        {
            // A line of a text file stays as one cell even when it holds two sentences, like "A1.
            // A2.".
            IUrl url = NewProject(Write("en.txt", "A1. A2.", "B.", "C."), Write("de.txt", "X.", "Y.", "Z."));
            AlignFileEditor editor = Open(url);

            // Add: a blank row below each row with a selected cell.
            Select(editor, "0S", "1T");
            // Rows 0 and 1 each have a selected cell, so a blank row goes in after each of them,
            // which makes five rows.
            Edit(editor, new EditAddCellCommand(), "A1. A2.|X.", "|", "B.|Y.", "|", "C.|Z.");

            // Remove: only blank cells; the cells below move up and the blank rows at the end go.
            Select(editor, "2S");
            // Row 2's source is "B.", not blank, so it is refused.
            Assert.False(Run(editor, new EditRemoveCellCommand()));
            Select(editor, "3T");
            // Removing row 3's blank target moves "Z." up from row 4 and leaves row 4's target
            // blank.
            Edit(editor, new EditRemoveCellCommand(), "A1. A2.|X.", "|", "B.|Y.", "|Z.", "C.|");
            // These two undos reverse the remove and then the add, which brings back the three
            // starting rows.
            editor.OperationManager.Undo();
            editor.OperationManager.Undo();
            Assert.Equal(new[] { "A1. A2.|X.", "B.|Y.", "C.|Z." }, Rows(editor));

            // Shift down and up, swap.
            Select(editor, "0T");
            // "X." and "Y." change places, and the selection follows "X." to row 1.
            Edit(editor, new EditAlignShiftDownCommand(), "A1. A2.|Y.", "B.|X.", "C.|Z.");
            Assert.True(editor.AlignPaneView.GridView["Target", 1].Selected);
            Select(editor, "2S");
            Edit(editor, new EditAlignShiftUpCommand(), "A1. A2.|Y.", "C.|X.", "B.|Z.");
            Select(editor, "0S");
            // Row 0 has nothing above it, so a shift up is refused.
            Assert.False(Run(editor, new EditAlignShiftUpCommand()));
            Select(editor, "0T", "2T");
            Edit(editor, new EditAlignSwapCellsCommand(), "A1. A2.|Z.", "C.|X.", "B.|Y.");
            // These three undos reverse the swap and both shifts.
            editor.OperationManager.Undo();
            editor.OperationManager.Undo();
            editor.OperationManager.Undo();

            // Split at the caret of the opened cell: a row comes in below for the second half.
            DataGridView grid = editor.AlignPaneView.GridView;
            Select(editor, "0S");
            grid.CurrentCell = grid["Source", 0];
            // Mono's BeginEdit refuses a cell of a read-only column even once the double-click
            // handler made the cell itself editable, as .NET allows.
            grid.Columns["Source"].ReadOnly = false;
            // OnDoubleClick is protected, so it is called through reflection to open the cell in
            // its editing control.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { EventArgs.Empty });
            ((TextBox)grid.EditingControl).SelectionStart = 4;
            // A caret at 4 splits "A1. A2." into "A1. " and "A2.". The new row's target is blank.
            Edit(editor, new EditSplitSegmentCommand(), "A1. |X.", "A2.|", "B.|Y.", "C.|Z.");

            editor.OperationManager.Undo();
            // The split is undone, and then EndEdit closes the editing control before the join.
            grid.EndEdit();

            // Join: the cells below the joined one move up; a cell of another column refuses it.
            Select(editor, "0S", "1S");
            // A Status cell in the selection makes the join refused.
            grid["Status", 2].Selected = true;
            Assert.False(Run(editor, new EditJoinSegmentsCommand()));
            Select(editor, "1S", "2S");
            // The two sources are joined with a space into "B. C.", "Z." stays in row 2, and row
            // 2's source goes blank.
            Edit(editor, new EditJoinSegmentsCommand(), "A1. A2.|X.", "B. C.|Y.", "|Z.");

            Assert.True(editor.Save());
            AlignProject project = new AlignProject(url);
            KeyValuePair<IUrl, IUrl> pair = project.FilePairs().Single();
            // After reload, the source file keeps three segments with the last one empty, and the
            // target file still has three.
            Assert.Equal(new[] { "A1. A2.", "B. C.", "" }, Enumerable.Range(0, 3).Select(i => new AlignSegmentFile(pair.Key)[i].DisplayString));
            Assert.Equal(3, new AlignSegmentFile(pair.Value).Count);
        }
        static string[] Statuses(AlignFileEditor editor)
        {
            // A row that was never uploaded reads null.
            return editor.AlignPaneView.GridView.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Status"].Value as string).ToArray();
        }

        [Fact]
        public void UploadingSelectedThenAllRowsMarksThemUploaded()
        {
            IUrl url = NewProject(Write("en.txt", "Red.", "Green.", "Blue."), Write("de.txt", "Rot.", "Grün.", "Blau."));
            using (var tm = NewTm())
            {
                AlignFileEditor editor = Open(url);
                editor.TranslationMemory = tm;

                Select(editor, "1S", "1T");
                // Only the selected row 1 is uploaded. Running the same upload again is refused
                // because nothing new is selected.
                List<string> messages = Messages(() => Assert.True(Run(editor, new ToolsUploadStringsCommand())));
                Assert.Equal(new[] { "Uploaded 1 new segments, updated 0 segments.  Left 0 unchanged. 0 corrected from translation memory." }, messages);
                Assert.Equal(new[] { null, "Uploaded", null }, Statuses(editor));
                Assert.Equal("Grün.", Suggest(tm, "Green."));
                Assert.Null(Suggest(tm, "Red."));
                Assert.False(Run(editor, new ToolsUploadStringsCommand()));

                messages = Messages(() => Assert.True(Run(editor, new ToolsUploadAllStringsCommand())));
                // "Green." is already in the memory, so it is counted as unchanged.
                Assert.Equal(new[] { "Uploaded 2 new segments, updated 0 segments.  Left 1 unchanged. 0 corrected from translation memory." }, messages);
                Assert.Equal(new[] { "Uploaded", "Uploaded", "Uploaded" }, Statuses(editor));
                Assert.Equal("Blau.", Suggest(tm, "Blue."));
                Assert.False(Run(editor, new ToolsUploadAllStringsCommand()));

                // The marks are one operation.
                Assert.True(editor.OperationManager.Undo());
                Assert.Equal(new[] { null, "Uploaded", null }, Statuses(editor));
            }
        }

        [Fact]
        public void UploadingWithoutATranslationMemorySaysSo()
        {
            AlignFileEditor editor = Open(NewProject(Write("en.txt", "Red."), Write("de.txt", "Rot.")));
            Select(editor, "0S");
            // With no TranslationMemory set, the command is refused with a message and the
            // statuses stay unchanged.
            List<string> messages = Messages(() => Assert.False(Run(editor, new ToolsUploadStringsCommand())));
            Assert.Equal(new[] { "Lingo needs a Translation Memory to upload to." + Environment.NewLine + "Please choose or install one from the Translation menu." }, messages);
            Assert.Equal(new string[] { null }, Statuses(editor));
        }

        [Fact]
        public void UploadingTheProjectUploadsTheAlignedPairsAndDropsThem()
        {
            string en = Directory.CreateDirectory(Path.Combine(mFolder, "en")).FullName;
            string de = Directory.CreateDirectory(Path.Combine(mFolder, "de")).FullName;
            // a.txt pairs two lines with two. b.txt has two source lines and one target line, and
            // c.txt has no target file at all.
            Write("en/a.txt", "Sun.", "Moon.");
            Write("de/a.txt", "Sonne.", "Mond.");
            Write("en/b.txt", "Star.", "Sky.");
            Write("de/b.txt", "Stern und Himmel.");
            Write("en/c.txt", "Cloud.");
            IUrl url = NewProject(en, de);
            Assert.Equal(3, new AlignProject(url).FilePairs().Count());

            using (var tm = NewTm())
            {
                AlignFileEditor editor = Open(url);
                editor.TranslationMemory = tm;
                List<string> messages = Messages(() => Assert.True(Run(editor, new ToolsUploadProjectStringsCommand())));

                // Only a.txt's two pairs are uploaded, a.txt is dropped from the project, and the
                // editor moves on to b.txt.
                Assert.Equal(new[] { "Uploaded 2 new segments." }, messages);
                Assert.Equal("Mond.", Suggest(tm, "Moon."));
                Assert.Null(Suggest(tm, "Star."));
                AlignProject project = new AlignProject(url);
                Assert.Equal(new[] { "b.txt", "c.txt" }, project.FilePairs().Select(p => project.GetDisplayName(p.Key)));
                Assert.Equal(new[] { "Star.|Stern und Himmel.", "Sky.|" }, Rows(editor));
            }
        }

        [Fact]
        public void AnUploadedTopicSentenceMatchesItselfFully()
        {
            // The XHTML topics are split into sentences, so each sentence pair is uploaded by
            // itself and the first one matches at rank 100.
            Topic("en/roses.htm", "en", "<p>Water the roses every morning. Cut them in May.</p>");
            Topic("de/roses.htm", "de", "<p>Gießen Sie die Rosen jeden Morgen. Schneiden Sie sie im Mai.</p>");
            IUrl url = NewProject(Path.Combine(mFolder, "en"), Path.Combine(mFolder, "de"));
            using (var tm = NewTm())
            {
                AlignFileEditor editor = Open(url);
                editor.TranslationMemory = tm;
                Messages(() => Assert.True(Run(editor, new ToolsUploadProjectStringsCommand())));
                Assert.Equal(100, tm.FindSuggestions("en", new TokenizedString("Water the roses every morning."), "de").First().Rank);
            }
        }
        /// <summary>
        /// Passes null to the base and keeps the editor that it creates, so tests can inspect the
        /// project the controller opened.
        /// </summary>
        class Align : AlignController
        {
            class UserCommand : Command
            {
            }

            public Align()
                : base(null)
            {
            }

            public AlignFileEditor Opened { get; private set; }

            protected override AlignFileEditor NewAlignFileEditor()
            {
                return Opened = new AlignFileEditor { CanUseToolStrips = false };
            }

            // FileAlignProjectCommand carries a WPF image, so a user's command stands in for it.
            public bool NewProject()
            {
                var cc = new CommandContext(new UserCommand(), null, null, false);
                // Reports success only when the handler returns true and the context was not
                // aborted.
                return OnFileAlignProjectCommand(cc) && !cc.Aborted;
            }
        }

        class MapEditor : AlignFileEditor
        {
            class UserCommand : Command
            {
            }

            // ViewOpenFileMapCommand carries a WPF image, so a user's command stands in for it.
            public bool OpenFileMap()
            {
                var cc = new CommandContext(new UserCommand(), null, null, false);
                return OnViewOpenFileMapCommand(cc) && !cc.Aborted;
            }
        }

        string Topic(string name, string lang, string body)
        {
            // Writes a full XHTML topic. Its head title "T" becomes a unit of its own, so aligned
            // topics begin with a "T|T" row.
            return Write(name, "<?xml version=\"1.0\" encoding=\"utf-8\"?>", "<html xmlns=\"http://www.w3.org/1999/xhtml\" xml:lang=\"" + lang + "\"><head><title>T</title></head><body>" + body + "</body></html>");
        }

        [Fact]
        public void TheNewAlignProjectWizardMakesAProjectAndOpensIt()
        {
            string source = Topic("en/topic.htm", "en", "<p>Good morning. How are you?</p>");
            string target = Topic("de/topic.htm", "de", "<p>Guten Morgen. Wie geht es?</p>");
            var align = new Align();
            string[] proposed = null;
            var messages = new List<string>();
            // The wizard first gets a target path that does not exist, to check the error message,
            // and then the real one. Ui.Later runs the steps once the dialog is up.
            Ui.Answering(form =>
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    messages.Add((string)text.GetValue(form));
                    Ui.Press(form, "OK");
                }
                else if (form is NewAlignProjectWizardDialog)
                    Ui.Later(() =>
                    {
                        Ui.Find<TextBox>(form, "sync_attribute_SourceFiles").Text = source;
                        Ui.Find<TextBox>(form, "sync_attribute_TargetProject").Text = Path.Combine(mFolder, "missing.htm");
                        Ui.Click(form, "mNext");
                        Ui.Find<TextBox>(form, "sync_attribute_TargetProject").Text = target;
                        Ui.Click(form, "mNext");
                        // Reads the languages the wizard proposes. The test expects the xml:lang
                        // values written by Topic.
                        proposed = new[] { "sync_attribute_SourceLanguage", "sync_attribute_TargetLanguage" }.Select(n => (string)((Dialog)Ui.Find<ComboBox>(form, n).FindForm()).GetControl(Ui.Find<ComboBox>(form, n))).ToArray();
                        Ui.Click(form, "mNext");
                        Ui.Find<TextBox>(form, "sync_attribute_Name").Text = "Greetings";
                        Ui.Find<TextBox>(form, "sync_attribute_Folder").Text = mFolder;
                        Ui.Click(form, "mFinish");
                    });
            }, () => Assert.True(align.NewProject()));

            Assert.Equal(new[] { Path.Combine(mFolder, "missing.htm") + " does not exist." }, messages);
            Assert.Equal(new[] { "en", "de" }, proposed);
            AlignFileEditor editor = align.Opened;
            // The project is created at Folder/Name/Name.alp.
            Assert.Equal(Path.Combine(mFolder, "Greetings", "Greetings.alp"), editor.CurrentUrl.ToFileSystemPath());
            Assert.Equal(new[] { "en", "de" }, new[] { editor.SourceLanguage, editor.TargetLanguage });
            Assert.Equal(new[] { "T|T", "Good morning.|Guten Morgen.", "How are you?|Wie geht es?" }, Rows(editor));
            editor.FindForm().Close();
        }

        [Fact]
        public void LaunchAlignOpensAProjectWhoseFilesTheFilterAndTheFileMapChoose()
        {
            Topic("en/a.htm", "en", "<p>Page.</p>");
            Topic("de/a.htm", "de", "<p>Seite.</p>");
            Write("en/b.txt", "Bee.", "Wasp.");
            Write("de/b.txt", "Wespe.", "Biene.");
            Write("en/c.txt", "Cat.");
            Write("de/c.txt", "Katze.");
            IUrl url = NewProject(Path.Combine(mFolder, "en"), Path.Combine(mFolder, "de"));

            var align = new Align();
            // Launching with the project's url opens it, starting on the first file, a.htm.
            Assert.True(CommandRouter.TryInvoke(align, null, new ToolsLaunchAlignCommand(), url));
            AlignFileEditor launched = align.Opened;
            Assert.Equal(new[] { "T|T", "Page.|Seite." }, Rows(launched));
            // The filter offers all file types first, then each extension found.
            Assert.Equal(new[] { AlignFileEditor.AllFileTypes, "htm", "txt" }, launched.FileTypes);
            launched.FindForm().Close();

            var editor = new MapEditor { Dock = DockStyle.Fill, CanUseToolStrips = false };
            mForm.Controls.Add(editor);
            editor.Init(url, null, false);
            editor.Run();
            mForm.Show();
            // Filtering to "txt" shows b.txt, the first text pair.
            Assert.True(CommandRouter.TryInvoke(editor, null, new ViewFilterFilesCommand(), "txt"));
            Assert.Equal(new[] { "Bee.|Wespe.", "Wasp.|Biene." }, Rows(editor));

            Select(editor, "0T", "1T");
            Assert.True(Run(editor, new EditAlignSwapCellsCommand()));
            var asked = new List<string>();
            // Swapping the targets leaves unsaved changes, so choosing c.txt from the file map
            // asks to save b.txt, and the answer is Yes.
            Ui.Answering(form =>
            {
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    asked.Add((string)text.GetValue(form));
                    Ui.Press(form, "Yes");
                }
                else if (form is AlignFileMapDialog)
                    Ui.Later(() =>
                    {
                        ListView pairs = Ui.Find<ListView>(form, "mPairs");
                        Assert.Equal(new[] { "b.txt", "c.txt" }, pairs.Items.Cast<ListViewItem>().Select(i => i.Text));
                        pairs.Items[1].Selected = true;
                        Ui.Click(form, "mOK");
                    });
            }, () => Assert.True(editor.OpenFileMap()));

            Assert.Equal(new[] { "Save the changes to b.txt?" }, asked);
            Assert.Equal(new[] { "Cat.|Katze." }, Rows(editor));
            AlignProject project = new AlignProject(url);
            IUrl saved = project.FilePairs().Single(p => project.GetDisplayName(p.Value) == "b.txt").Value;
            // The saved target now starts with "Biene.", which shows that the swap was written to
            // disk.
            Assert.Equal("Biene.", new AlignSegmentFile(saved)[0].DisplayString);
        }
    }
}

