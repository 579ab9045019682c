using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoEditorKit;
using TELTATRO.LingoProjectKit;
using Xunit;

namespace Lingo.Tests
{
    /// <summary>
    /// The translation editors. Their panes hold WPF edit boxes (TokenizedTextBoxView), which
    /// don't load under Mono: an editor can be picked and made here, not initialized.
    /// </summary>
    public class EditorTests
    {
        readonly string mFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EditorTests-" + Guid.NewGuid())).FullName;

        string Write(string name, string text)
        {
            string path = Path.Combine(mFolder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EachFileOfAProjectGetsTheEditorOfItsKind()
        {
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            string topic = Write("topic.xml", "<?xml version=\"1.0\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><body><p>Hello</p></body></html>");
            string data = Write("data.xml", "<?xml version=\"1.0\"?><data><item>Hello</item></data>");
            Write("data.xml.xlf", "<xliff version=\"1.2\"/>");
            string plain = Write("other.xml", "<?xml version=\"1.0\"?><other/>");

            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(Write("a.xlf", "")), project));
            Assert.IsType<LingoTopicEditor>(LingoEditor.CreateEditor(new Url(topic), project));
            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(data), project));
            Assert.Null(LingoEditor.CreateEditor(new Url(plain), project));
            Assert.IsType<LingoTopicEditor>(LingoEditor.CreateEditor(new Url(Write("b.flsnp", "")), project));
            Assert.IsType<LingoXliffEditor>(LingoEditor.CreateEditor(new Url(Write("c.css", "")), project));
            Assert.IsType<LingoIndexEditor>(LingoEditor.CreateEditor(new Url(Write("d.lindex", "")), project));
            Assert.IsType<LingoConceptEditor>(LingoEditor.CreateEditor(new Url(Write("e.lconcept", "")), project));
            Assert.Null(LingoEditor.CreateEditor(new Url(Write("f.txt", "")) { OpenAs = "text" }, project));
        }
    
        [Fact]
        public void ThePreviewShowsTheSourceAndTranslatedTopicsWithTheirTitles()
        {
            LingoProject project = LingoProject.CreateNew(new Url(Path.Combine(mFolder, "Demo.liprj")), "en", "de", new IUrl[0]);
            IUrl source = project.SourceFolder.AddFolder("first.htm");
            IUrl target = project.GetTargetUrl(source);
            foreach (var topic in new[] { new[] { source.ToFileSystemPath(), "Welcome", "Hello" }, new[] { target.ToFileSystemPath(), "Willkommen", "Hallo" } })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(topic[0]));
                File.WriteAllText(topic[0], "<?xml version=\"1.0\"?><html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + topic[1] + "</title></head><body><p>" + topic[2] + "</p></body></html>");
            }
            var editor = new LingoTopicEditor(project) { CurrentUrl = target };
            editor.Document = new XmlDocument();
            editor.Document.Load(target.ToFileSystemPath());

            var preview = new PreviewPaneView();
            preview.Init(editor);
            preview.Open(source, target);
            preview.UpdateUI();

            Assert.Equal("Source Title: Welcome", Ui.Find<TextBox>(preview, "mSourceTitle").Text);
            Assert.Equal("Translated Title: Willkommen", Ui.Find<TextBox>(preview, "mTitle").Text);
        }
    }
}
