/*
 * Checks how the page box of a toolstrip handles a page number that arrives in a command context.
 * A number within Maximum is shown as it is. A number past Maximum is clamped to the last page and
 * turned into a last-page command sent to the responder.
 */
using System.Collections.Generic;
using TELTATRO.AppKit;
using TELTATRO.LingoControlsKit;
using TELTATRO.LingoMdiEditorApi;
using Xunit;

namespace Lingo.Tests
{
    public class PagingTests
    {
        /// <summary>
        /// A responder that enables every command and records the commands it is asked to run,
        /// skipping update passes where InUpdate is true.
        /// </summary>
        class Pages : IResponder
        {
            public readonly List<Command> Run = new List<Command>();

            public bool OnCommand(CommandContext cc)
            {
                cc.Enabled = true;
                if (!cc.InUpdate)
                    Run.Add(cc.Command);
                return true;
            }

            public IResponder GetFirstResponder() { return this; }
            public IResponder GetNextResponder() { return null; }
        }

        [Fact]
        public void APageNumberPastTheLastPageGoesToTheLastPage()
        {
            var pages = new Pages();
            using (var box = new PaginationToolStripHost("Page:") { Maximum = 5 })
            {
                // A value of 3 lies within the Maximum of 5, so the box shows it as it is and runs
                // no command.
                var within = new CommandContext(new NavigatePageCountCommand(), null, 3, true) { Enabled = true, FirstResponder = pages };
                box.Update(within);
                Assert.Equal(3m, box.Value);
                Assert.Empty(pages.Run);

                // The value arrives as the string "9"; the asserts expect the box to clamp it to
                // 5, write 5 back into the context and run NavigateLastPageCommand exactly once.
                var past = new CommandContext(new NavigatePageCountCommand(), null, "9", true) { Enabled = true, FirstResponder = pages };
                box.Update(past);
                Assert.Equal(5m, box.Value);
                Assert.Equal(5m, past.Value);
                Assert.IsType<NavigateLastPageCommand>(Assert.Single(pages.Run));
            }
        }
    }
}
