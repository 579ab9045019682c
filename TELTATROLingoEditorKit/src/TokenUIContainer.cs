/*
 * Inline WPF element that shows a tag token in a flow document as a templated text label and
 * selects itself when clicked. On initialization it picks one of three shared static data
 * templates by tag type. It builds the label from the token's name and ID, adding "<" before open
 * tags and ">" after close tags. The static templates must be assigned before any instance
 * initializes, or the label gets a null template. Mouse-down expects the element to sit in a
 * Paragraph, inside a FlowDocument, hosted by a TokenizedTextBox.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELTATRO.AppKit;


namespace TELTATRO.LingoEditorKit
{
    [Serializable]
    public class TokenUIContainer: InlineUIContainer
    {
		#region Public Properties

        public ITagToken TagToken { get; set; }

        public static DataTemplate AtomicTemplate { get; set; }
        public static DataTemplate CloseTemplate { get; set; }
        public static DataTemplate OpenTemplate { get; set; }
	
		#endregion

        //  Construction
        public TokenUIContainer( ITagToken token )
        {
            this.TagToken = token;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            DataTemplate tokenTemplate;
            // By default the label is the name followed by the ID, e.g. name "b" and ID 3 give
            // "b3".
            String formatString = "{0}{1}";
            String tokenName;

            switch (this.TagToken.Type)
            {
                case TagType.Atomic:
                case TagType.Placeholder:
                    tokenTemplate = TokenUIContainer.AtomicTemplate;
                    break;
                case TagType.Close:
                    tokenTemplate = TokenUIContainer.CloseTemplate;
                    // A close tag with name "b" and ID 3 gives "b3>".
                    formatString = "{0}{1}>";
                    break;
                case TagType.Open:
                    tokenTemplate = TokenUIContainer.OpenTemplate;
                    // An open tag with name "b" and ID 3 gives "<b3".
                    formatString = "<{0}{1}";
                    break;
                default:
                    // Any other tag type keeps the plain format and has no template.
                    tokenTemplate = null;
                    break;
            }

            if (this.TagToken.Name == "CharacterStyleRange" )
            {
                // CharacterStyleRange is shortened to "csr" to keep the label short.
                tokenName = "csr";
            }
            else
            {
                tokenName = this.TagToken.Name;
            }
                
            String content = String.Format(formatString, tokenName, this.TagToken.ID);
            this.Child = new ContentPresenter { Content = content, ContentTemplate = tokenTemplate };
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            Paragraph paragraph = this.Parent as Paragraph;
            FlowDocument document = paragraph.Parent as FlowDocument;
            TokenizedTextBox textBox = document.Parent as TokenizedTextBox;
            // Selecting from ContentStart to ContentEnd covers exactly this token.
            textBox.Selection.Select(this.ContentStart, this.ContentEnd);
        }
    }
}
