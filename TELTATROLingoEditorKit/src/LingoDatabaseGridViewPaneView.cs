namespace TELTATRO.LingoEditorKit
{
    using System.Linq;
    using System.Text;

    using TELTATRO.AppKit;

    /// <summary>
    /// Windows Control for Table/Grid view in LingoDatabaseGridViewPaneView
    /// </summary>
    public class LingoDatabaseGridViewPaneView : LingoGridViewPaneView
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LingoDatabaseGridViewPaneView"/>.
        /// </summary>
        public LingoDatabaseGridViewPaneView()
        {
            this.AllowUserToResizeRows = false;
            this.AllowUserToResizeColumns = true;
            this.AllowUserToDeleteRows = true;
            this.AllowUserToAddRows = false;

            this.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;

            // Without row headers, column indexes and clicks map straight to data cells.
            this.RowHeadersVisible = false; // going to make the handling easer to deal with at the moment
                                            // we don't need anyway.
        }

        /// <summary>
        /// Changes into any of the formats that the given <see cref="LingoDatabaseGridViewPaneView"/> can support.
        /// </summary>
        /// <param name="format">the data format the desire output object should be in.</param>
        /// <returns>
        /// A formatted object in the selection.
        /// </returns>
        public override object ProvideData(string format)
        {
            StringBuilder sb = new StringBuilder();
            // Only selected items that are tokenized strings are output, one XLIFF string per
            // line; an empty selection gives an empty string.
            foreach (var selection in this.Selection.Rows.Cast<object>())
            {
                if (selection is ITokenizedString)
                {
                    // foreach of them append to the string the output needed.
                    sb.AppendLine(((ITokenizedString)selection).XliffString);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Command and dialog handler for the standard commands and dialogs.
        /// </summary>
        /// <param name="cc">The actual command or a query on the current status of the command or dialog.</param>
        /// <returns>True iff the object was capable of handling the incoming command or command query.</returns>
        protected override bool OnEditDeleteCommand(CommandContext cc)
        {
            if (cc.InUpdate)
            {
                // Delete is enabled whenever a selection object exists, even if it holds no rows.
                cc.Enabled = this.Selection != null;
                return true;
            }

            this.Delete();
            return true;
        }
    }
}
