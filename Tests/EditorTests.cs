/*
 * Exercises the editor factory, the topic preview pane and the translation memory's database
 * wrapper against files and memories made fresh for each test. Each test writes into its own
 * temporary folder, so runs don't see each other's files. The first test maps file kinds to editor
 * classes through LingoEditor.CreateEditor. The second loads a source and a translated topic into
 * a preview pane and reads its title boxes. The third pages through a memory by language pair,
 * then writes an edited page back and checks that the edit replaced the old unit.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoEditorKit;
using TELTATRO.LingoProjectKit;
using TELTATRO.LingoTranslationMemoryInterfaceKit;
using TELTATRO.TextUtilitiesKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The translation editors. Their panes hold WPF edit boxes (TokenizedTextBoxView), which
    /// don't load under Mono: an editor can be picked and made here, not initialized.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own folder
        /// named with a new GUID; nothing here deletes it afterwards.
        /// </summary>
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EditorTests-" + Guid.NewGuid())).FullName;

        /// <summary>
        /// Writes the text to a file of that name inside the test folder, replacing any earlier
        /// file of the same name, and returns the full path.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(mFolder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EachFileOfAProjectGetsTheEditorOfItsKind()
        {
            // A new en-to-de project with no files; CreateEditor takes it as context, but the
            // files below are written beside it, not added to it.
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            string topic = Write("topic.xml", "<?xml version=\"1.0\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><body><p>Hello</p></body></html>");
            string data = Write("data.xml", "<?xml version=\"1.0\"?><data><item>Hello</item></data>");
            // data.xml gets an XLIFF file named after it and other.xml gets none; the asserts
            // below expect the first to open in the XLIFF editor and the second in no editor at
            // all.
            Write("data.xml.xlf", "<xliff version=\"1.2\"/>");
            string plain = Write("other.xml", "<?xml version=\"1.0\"?><other/>");

            // Each assert pairs one kind of file with the editor class expected for it; a null
            // result means that no translation editor is made for the file.
            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(Write("a.xlf", "")), project));
            Assert.IsType<LingoTopicEditor>(LingoEditor.CreateEditor(new Url(topic), project));
            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(data), project));
            Assert.Null(LingoEditor.CreateEditor(new Url(plain), project));
            Assert.IsType<LingoTopicEditor>(LingoEditor.CreateEditor(new Url(Write("b.flsnp", "")), project));
            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(Write("c.css", "")), project));
            Assert.IsType<LingoIndexEditor>(LingoEditor.CreateEditor(new Url(Write("d.lindex", "")), project));
            Assert.IsType<LingoConceptEditor>(LingoEditor.CreateEditor(new Url(Write("e.lconcept", "")), project));
            // With OpenAs set to "text", the factory is expected to make no editor.
            Assert.Null(LingoEditor.CreateEditor(new Url(Write("f.txt", "")) { OpenAs = "text" }, project));
        }

        [Fact]
        public void ThePreviewShowsTheSourceAndTranslatedTopicsWithTheirTitles()
        {
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            // The URL that AddFolder returns is used as the source topic's path; GetTargetUrl maps
            // it to the matching path on the target side.
            IUrl source = project.SourceFolder.AddFolder("first.htm");
            IUrl target = project.GetTargetUrl(source);
            // Each triple holds a path, a title and a paragraph: the English source and its German
            // translation are written as minimal XHTML topics, and their folders are created first
            // because they may not exist yet.
            foreach (var topic in new[] { new[] { source.ToFileSystemPath(), "Welcome", "Hello" }, new[] { target.ToFileSystemPath(), "Willkommen", "Hallo" } })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(topic[0]));
                File.WriteAllText(topic[0], "<?xml version=\"1.0\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + topic[1] + "</title></head><body><p>" + topic[2] + "</p></body></html>");
            }
            // The editor is never initialized (see the class summary), so its current URL and its
            // document are set by hand to the translated topic, giving the preview something to
            // read.
            var editor = new LingoTopicEditor(project) { CurrentUrl = target };
            editor.Document = new XmlDocument();
            editor.Document.Load(target.ToFileSystemPath());

            // Init, then Open with both URLs, then UpdateUI fills the title boxes; the asserts
            // read those boxes by control name, with a "Source Title:" or "Translated Title:"
            // prefix.
            var preview = new PreviewPaneView();
            preview.Init(editor);
            preview.Open(source, target);
            preview.UpdateUI();

            Assert.Equal("Source Title: Welcome", Ui.Find<TextBox>(preview, "mSourceTitle").Text);
            Assert.Equal("Translated Title: Willkommen", Ui.Find<TextBox>(preview, "mTitle").Text);
        }

        /// <summary>
        /// The translation memory editor (LingoTranslationMemoryDatabaseEditor) searches the
        /// memory's editor wrapper by language pair, a page (Offset, RowsPerPage) at a time, and
        /// saves its edited page back through Upload.
        /// </summary>
        [Fact]
        public void TheMemoryEditorSearchesOneLanguagePairAPageAtATimeAndSavesAnEdit()
        {
            // Makes sure a data folder for this machine exists under the test output directory
            // before the memory is made.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", Environment.MachineName, "SQLEXPRESS"));
            // An eight-character GUID suffix keeps the memory's name unique across runs.
            LingoTranslationMemoryController tm = TranslationMemoryTests.NewTm("EditorTm" + Guid.NewGuid().ToString("N").Substring(0, 8));
            TranslationMemoryTests.Upload(tm, "Save the file.", "Speichern Sie die Datei.", "Print now.", "Jetzt drucken.", "Close the window.", "Schliessen Sie das Fenster.");
            // One en-fr pair for an English sentence that also has a German translation, so the
            // searches below can check that the en-de searches leave the French entry out.
            new BatchUploadController("en", "fr", tm, OverwriteMode.Always)
            {
                TranslationsToUpload = new[] { (ITranslationSuggestion)new TranslationSuggestion(new TokenizedString("Save the file."), new TokenizedString("Enregistrez le fichier."), 100) }.ToList()
            }.Upload();
            var wrapper = (LingoTranslationMemoryDatabaseWrapper)tm.DatabaseWrapper;
            // With ComputeFullCount on, the search also fills LastFullCount with the total number
            // of matches, not only the size of the page returned.
            wrapper.ComputeFullCount = true;
            wrapper.Connect();

            // The arguments after the languages are the offset and the rows per page: offset 2
            // with two rows, out of three matches, leaves one unit, which the asserts expect to be
            // the last pair uploaded.
            XmlDocument lastPage = wrapper.Search("*", "en", "de", 2, 2);
            Assert.Equal(3, wrapper.LastFullCount);
            Assert.Equal(new[] { "Schliessen Sie das Fenster." }, lastPage.SelectNodes("//tuv[lang('de')]/seg").Cast<XmlNode>().Select(n => n.InnerText));

            XmlDocument firstPage = wrapper.Search("*", "en", "de", 0, 2);
            Assert.Equal(2, firstPage.SelectNodes("//tu").Count);
            // Edits the German segment of the "Save the file." unit inside the returned page and
            // sends the whole page back; the count of three checked below shows that the upload
            // changed that unit instead of adding one.
            firstPage.SelectSingleNode("//tu[tuv/seg='Save the file.']/tuv[lang('de')]/seg").InnerText = "Datei speichern.";
            wrapper.Upload(firstPage);

            Assert.Equal("Datei speichern.", tm.FindSuggestions("en", new TokenizedString("Save the file."), "de").First().TargetSegment.DisplayString);
            // With a page size of 0, the asserts expect every match back: the fr search finds the
            // French translation, and the de search still finds exactly three units.
            Assert.Equal("Enregistrez le fichier.", wrapper.Search("*", "en", "fr", 0, 0).SelectSingleNode("//tuv[lang('fr')]/seg").InnerText);
            Assert.Equal(3, wrapper.Search("*", "en", "de", 0, 0).SelectNodes("//tu").Count);
        }
    }
}
