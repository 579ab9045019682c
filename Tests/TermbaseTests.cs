/*
 * Tests the termbase store directly: adding pairs, finding terms inside a sentence, uploading
 * edited search results, and keeping active flags across manager instances. NewTermbase is the
 * helper the dialog and editor tests call as well. It removes any termbase of the same name first,
 * so each test starts from an empty one even though termbases persist between runs. Search fills
 * LastFullCount, which the tests read after each search.
 */
using System.Linq;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.LingoTermbaseKit;
using TELTATRO.XmlKit;
using Xunit;

namespace Lingo.Tests
{
    [Collection("Termbases")]
    public class TermbaseTests
    {
        /// <summary>
        /// A new, empty termbase of that name, replacing one a previous test left.
        /// </summary>
        internal static Termbase NewTermbase(TermbaseManager manager, string name)
        {
            // Matches on the exact name, so only a termbase with that very name is replaced.
            var existing = manager.Termbases.Cast<Termbase>().FirstOrDefault(t => t.Name == name);
            if (existing != null)
                manager.RemoveTermbase(existing);
            return (Termbase)manager.AddTermbaseWithName(name);
        }

        [Fact]
        public void AddingATermPairTwiceReportsItExists()
        {
            using (var manager = new TermbaseManager(null))
            {
                Termbase tb = NewTermbase(manager, "Pairs");
                // Creating a termbase writes its file at once.
                Assert.True(tb.SourceUrl.DoesFileExist());

                // A pair equal to a stored one is refused with ERROR_ALREADY_EXISTS. The third
                // call has a different German term, so it is stored, and the totals come out at 2
                // concepts and 3 terms.
                Assert.Equal(UploadStatus.UPLOADED, tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Bank", null)));
                Assert.Equal(UploadStatus.ERROR_ALREADY_EXISTS, tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Bank", null)));
                Assert.Equal(UploadStatus.UPLOADED, tb.Add(new TermbaseTerm("en", "bank", null), new TermbaseTerm("de", "Ufer", null)));
                Assert.Equal(2, tb.ConceptCount);
                Assert.Equal(3, tb.TermCount);
            }
        }

        [Fact]
        public void TermsAreFoundInsideASentence()
        {
            using (var manager = new TermbaseManager(null, "en", "de"))
            {
                Termbase tb = NewTermbase(manager, "Lookup");
                tb.Add(new TermbaseTerm("en", "savings bank", null), new TermbaseTerm("de", "Sparkasse", null));
                tb.Add(new TermbaseTerm("en", "river", null), new TermbaseTerm("de", "Fluss", null));
                // SearchInTermbases looks only in the reference termbases, so tb is made the only
                // one.
                manager.ReferenceTermbases = new ITermbase[] { tb };

                // The sentence has a double space and different capitals, yet savings bank is
                // still found, along with river.
                var found = manager.SearchInTermbases("The  Savings Bank stands by the river.").ToList();

                Assert.Equal(new[] { "river", "savings bank" }, found.Select(f => f.Key).OrderBy(k => k));
                var entry = found.Single(f => f.Key == "river").Value;
                Assert.Contains(entry.Terms, t => t.Language == "de" && t.Text == "Fluss");
                // A sentence with no stored term yields nothing.
                Assert.Empty(manager.SearchInTermbases("nothing to see"));
            }
        }

        [Fact]
        public void AnEditedSearchResultUploadsBack()
        {
            using (var manager = new TermbaseManager(null))
            {
                Termbase tb = NewTermbase(manager, "Upload");
                tb.Add(new TermbaseTerm("en", "mouse", null), new TermbaseTerm("fr", "souris", null));
                tb.Add(new TermbaseTerm("en", "keyboard", null), new TermbaseTerm("fr", "clavier", null));

                // mou* matches only mouse, and the result is an XML document that can be edited
                // and uploaded back.
                XmlDocument doc = tb.Search("mou*");
                Assert.Equal(1, tb.LastFullCount);
                XmlNode french = doc.DocumentElement.LookupDescendantsWithAttribute("langSet", "xml:lang", "fr").Cast<XmlNode>().Single();
                french.LookupDecendant("tig").SetTbxTermText("souris d'ordinateur");
                // A new entry deleted before the upload leaves no reference to it behind.
                XmlNode entry = doc.DocumentElement.LookupDecendant("termEntry");
                // The added entry is marked for deletion, and the existing entry's reference
                // points at its id.
                XmlNode dropped = entry.ParentNode.AppendChild(doc.CreateElement("termEntry"));
                dropped.SetID("neweid1");
                dropped.MarkForDeletion();
                entry.SetTbxReferenceTarget("neweid1");
                // The upload takes the deleted entry out of the document and clears the reference
                // that pointed at it.
                tb.Upload(doc);
                Assert.Null(dropped.ParentNode);
                Assert.Null(entry.GetTbxReferenceTarget());

                // The changed French term was stored, and the dropped entry added no concept.
                tb.Search("d'ordinateur");
                Assert.Equal(1, tb.LastFullCount);
                Assert.Equal(2, tb.ConceptCount);
                tb.Search("*");
                Assert.Equal(2, tb.LastFullCount);
            }
        }

        [Fact]
        public void TheActiveTermbasesAreRememberedByTheNextManager()
        {
            using (var manager = new TermbaseManager(null))
            {
                Termbase written = NewTermbase(manager, "Kept");
                // Kept is marked active and Dropped inactive, so the second manager can be checked
                // for both states.
                written.IsActive = true;
                written.Add(new TermbaseTerm("en", "printer", null), new TermbaseTerm("de", "Drucker", null));
                written.Add(new TermbaseTerm("en", "screen", null), new TermbaseTerm("de", "Bildschirm", null));
                written.Close();
                NewTermbase(manager, "Dropped").IsActive = false;
            }
            // A second manager reads the termbase list afresh, including each IsActive flag and
            // the location.
            using (var manager = new TermbaseManager(null))
            {
                Termbase kept = manager.Termbases.Cast<Termbase>().Single(t => t.Name == "Kept");
                Termbase dropped = manager.Termbases.Cast<Termbase>().Single(t => t.Name == "Dropped");
                Assert.True(kept.IsActive);
                Assert.False(dropped.IsActive);
                Assert.Equal("Local", kept.Location);
                // The rows written in the earlier run are read over a new connection.
                kept.Connect();
                XmlDocument found = kept.Search("*");
                Assert.Equal(2, kept.LastFullCount);
                Assert.Equal(2, found.DocumentElement.LookupDescendantsWithAttribute("langSet", "xml:lang", "de").Count);
            }
        }
    }
}
