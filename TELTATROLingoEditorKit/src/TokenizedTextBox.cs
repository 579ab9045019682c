using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using TELTATRO.AppKit;
using TELTATRO.LexiconKit;
using TELTATRO.SpellCheckKit;
using TELTATRO.TextUtilitiesKit;
using TELTATRO.XmlTextApi;

namespace TELTATRO.LingoEditorKit
{
    /// <summary>
    /// The edit box of a segment: a rich text box showing the segment's text as runs and each of
    /// its tags as a TokenUIContainer. A change the user makes raises TokenizedStringChange with
    /// the new string; changes made while IsModifying is set (by code) raise nothing.
    /// </summary>
    public class TokenizedTextBox : RichTextBox, IFindAndReplaceable
    {
        readonly Dictionary<ITagToken, char> mMarkers = new Dictionary<ITagToken, char>();
        ITokenizedString mTokenizedString = TextUtilitiesKit.TokenizedString.Empty;
        int mFindStart;

        public TokenizedTextBox()
        {
            AcceptsReturn = false;
            Document = new FlowDocument(new Paragraph());
        }

        public event TokenizedStringChangeHandler TokenizedStringChange;

        /// <summary>
        /// Set while code, not the user, changes the text.
        /// </summary>
        public bool IsModifying { get; set; }

        /// <summary>
        /// Underlines the words the dictionary doesn't know.
        /// </summary>
        public bool SpellCheckEnabled { get; set; }

        /// <summary>
        /// Words the spell check lets pass.
        /// </summary>
        public IgnoredWordsDictionary IgnoredWords { get; set; }

        /// <summary>
        /// Where the spelling commands of the box's context menu go (the pane view it edits for).
        /// </summary>
        public IResponder Responder { get; set; }

        /// <summary>
        /// The language whose dictionary the spell check uses.
        /// </summary>
        public string LanguageCode { get; set; }

        /// <summary>
        /// The segment shown: setting it rebuilds the document.
        /// </summary>
        public ITokenizedString TokenizedString
        {
            get
            {
                return mTokenizedString;
            }
            set
            {
                bool modifying = IsModifying;
                IsModifying = true;
                try
                {
                    mTokenizedString = value ?? TextUtilitiesKit.TokenizedString.Empty;
                    Paragraph paragraph = new Paragraph();
                    string comparison = mTokenizedString.ComparisonString;
                    IList<ITagToken> tags = mTokenizedString.Tags;
                    int tag = 0;
                    StringBuilder text = new StringBuilder();
                    mMarkers.Clear();
                    foreach (char c in comparison)
                    {
                        if (TagHelpers.TokenRegex.IsMatch(c.ToString()) && tag < tags.Count)
                        {
                            AddText(paragraph, text);
                            mMarkers[tags[tag]] = c;
                            paragraph.Inlines.Add(new TokenUIContainer(tags[tag++]));
                        }
                        else
                        {
                            text.Append(c);
                        }
                    }
                    AddText(paragraph, text);
                    Document.Blocks.Clear();
                    Document.Blocks.Add(paragraph);
                    mFindStart = 0;
                    MarkMisspelledWords();
                }
                finally
                {
                    IsModifying = modifying;
                }
            }
        }

        static void AddText(Paragraph paragraph, StringBuilder text)
        {
            if (text.Length > 0)
            {
                paragraph.Inlines.Add(new Run(text.ToString()));
                text.Clear();
            }
        }

        /// <summary>
        /// The string the document holds now: its runs' text, with a marker for each tag container.
        /// </summary>
        ITokenizedString ReadDocument()
        {
            StringBuilder comparison = new StringBuilder();
            List<ITagToken> tags = new List<ITagToken>();
            foreach (Paragraph paragraph in Document.Blocks.OfType<Paragraph>())
            {
                foreach (Inline inline in paragraph.Inlines)
                {
                    TokenUIContainer container = inline as TokenUIContainer;
                    char marker;
                    if (container != null)
                    {
                        if (mMarkers.TryGetValue(container.TagToken, out marker))
                        {
                            comparison.Append(marker);
                            tags.Add(container.TagToken);
                        }
                    }
                    else
                    {
                        comparison.Append(new TextRange(inline.ContentStart, inline.ContentEnd).Text);
                    }
                }
            }
            return new TokenizedString(comparison.ToString(), tags);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (IsModifying)
            {
                return;
            }
            mTokenizedString = ReadDocument();
            MarkMisspelledWords();
            if (TokenizedStringChange != null)
            {
                TokenizedStringChange(this, new TokenizedStringChangedArgs(mTokenizedString));
            }
        }

        /// <summary>
        /// Underlines in red the words of the runs that the language's dictionary
        /// doesn't know and IgnoredWords doesn't hold.
        /// </summary>
        void MarkMisspelledWords()
        {
            bool modifying = IsModifying;
            IsModifying = true;
            try
            {
                TextRange all = new TextRange(Document.ContentStart, Document.ContentEnd);
                all.ApplyPropertyValue(Inline.TextDecorationsProperty, new TextDecorationCollection());
                if (!SpellCheckEnabled || LanguageCode == null)
                {
                    return;
                }
                List<TextRange> misspelled = new List<TextRange>();
                foreach (Run run in Document.Blocks.OfType<Paragraph>().SelectMany(p => p.Inlines.OfType<Run>()).ToList())
                {
                    foreach (Match word in Regex.Matches(run.Text, @"\w+"))
                    {
                        if (SpellChecker.IsMisspelled(LanguageCode, word.Value, IgnoredWords))
                        {
                            misspelled.Add(new TextRange(run.ContentStart.GetPositionAtOffset(word.Index), run.ContentStart.GetPositionAtOffset(word.Index + word.Length)));
                        }
                    }
                }
                // The ranges are all found before any is marked: marking splits the runs.
                foreach (TextRange range in misspelled)
                {
                    range.ApplyPropertyValue(Inline.TextDecorationsProperty, MisspelledDecoration);
                }
            }
            finally
            {
                IsModifying = modifying;
            }
        }

        static TextDecorationCollection MisspelledDecoration
        {
            get
            {
                TextDecoration underline = new TextDecoration { Location = TextDecorationLocation.Underline, Pen = new Pen(Brushes.Red, 1) };
                return new TextDecorationCollection { underline };
            }
        }

        /// <summary>
        /// Over a misspelled word the context menu offers the dictionary's suggestions (each
        /// EditSpellingReplaceWithThisTextCommand with a SpellSuggestion) and Ignore All
        /// (ToolsSpellCheckIgnoreAllCommand with an IgnoredWordsCandidate); elsewhere the
        /// standard menu shows.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            ContextMenu = null;
            TextPointer position = GetPositionFromPoint(new Point(e.CursorLeft, e.CursorTop), true);
            Run run = position == null ? null : position.Parent as Run;
            if (SpellCheckEnabled && LanguageCode != null && Responder != null && run != null)
            {
                int offset = run.ContentStart.GetOffsetToPosition(position);
                Match word = Regex.Matches(run.Text, @"\w+").Cast<Match>().FirstOrDefault(m => m.Index <= offset && offset <= m.Index + m.Length);
                if (word != null && SpellChecker.IsMisspelled(LanguageCode, word.Value, IgnoredWords))
                {
                    TextRange range = new TextRange(run.ContentStart.GetPositionAtOffset(word.Index), run.ContentStart.GetPositionAtOffset(word.Index + word.Length));
                    ContextMenu menu = new ContextMenu();
                    foreach (string suggestion in SpellChecker.Suggest(LanguageCode, word.Value).Take(5))
                    {
                        AddMenuItem(menu, suggestion, new EditSpellingReplaceWithThisTextCommand(), new SpellSuggestion(range, suggestion));
                    }
                    if (IgnoredWords != null)
                    {
                        menu.Items.Add(new Separator());
                        AddMenuItem(menu, "Ignore All", new ToolsSpellCheckIgnoreAllCommand(), new IgnoredWordsCandidate(IgnoredWords, word.Value));
                    }
                    ContextMenu = menu;
                }
            }
            base.OnContextMenuOpening(e);
        }

        void AddMenuItem(ContextMenu menu, string header, Command command, object argument)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += (sender, args) =>
            {
                CommandRouter.TryInvoke(Responder, this, command, argument);
                MarkMisspelledWords();
            };
            menu.Items.Add(item);
        }

        /// <summary>
        /// The plain text of the document.
        /// </summary>
        string Text
        {
            get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text.TrimEnd('\r', '\n'); }
        }

        /// <summary>
        /// The place offset characters into the text.
        /// </summary>
        TextPointer PositionAt(int offset)
        {
            TextPointer position = Document.ContentStart;
            while (position != null)
            {
                if (position.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                {
                    int length = position.GetTextRunLength(LogicalDirection.Forward);
                    if (offset <= length)
                    {
                        return position.GetPositionAtOffset(offset);
                    }
                    offset -= length;
                }
                position = position.GetNextContextPosition(LogicalDirection.Forward);
            }
            return Document.ContentEnd;
        }

        #region IFindAndReplaceable

        public bool SupportsReplace
        {
            get { return !IsReadOnly; }
        }

        /// <summary>
        /// Selects the next hit of the phrase after the last one; null when there is none left.
        /// </summary>
        public FindSelection Find(FindAndReplaceContext fc)
        {
            Match hit = fc.Matches(Text).Cast<Match>().FirstOrDefault(m => m.Index >= mFindStart);
            if (hit == null)
            {
                mFindStart = 0;
                return null;
            }
            mFindStart = hit.Index + hit.Length;
            Selection.Select(PositionAt(hit.Index), PositionAt(hit.Index + hit.Length));
            return new FindSelection { Phrase = hit.Value, Length = hit.Length, NodeRange = new XmlNodeRange(hit.Index.ToString()), CanReplace = SupportsReplace };
        }

        /// <summary>
        /// Replaces the selected hit; the change reaches the segment as a user's change does.
        /// </summary>
        public void Replace(FindAndReplaceContext fc)
        {
            if (SupportsReplace && fc.Matches(Selection.Text).Cast<Match>().Any(m => m.Length == Selection.Text.Length))
            {
                Selection.Text = fc.ReplaceWith ?? string.Empty;
            }
        }

        /// <summary>
        /// Replaces every hit in the segment; returns how many.
        /// </summary>
        public int ReplaceAll(FindAndReplaceContext fc)
        {
            if (!SupportsReplace)
            {
                return 0;
            }
            int count = 0;
            for (Match hit = fc.Matches(Text).Cast<Match>().LastOrDefault(); hit != null; hit = fc.Matches(Text.Substring(0, hit.Index)).Cast<Match>().LastOrDefault())
            {
                new TextRange(PositionAt(hit.Index), PositionAt(hit.Index + hit.Length)).Text = fc.ReplaceWith ?? string.Empty;
                count++;
            }
            mFindStart = 0;
            return count;
        }

        #endregion
    }
}
