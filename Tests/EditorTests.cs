using System;
using System.IO;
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
    }
}
