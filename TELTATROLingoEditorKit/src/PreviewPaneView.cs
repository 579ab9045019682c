/*
 * Shows a read-only, side-by-side preview with the source document in the left view and the target
 * document in the right view, both taken from the Editor set by Init. Open loads both views and
 * hooks the target's do, undo and redo events, so every edit reloads the target view. Open also
 * links the source view's vertical scroll to the target's. Init must run before Open, because
 * Open, ClearUI and the reload handler all dereference Editor. Detach removes the reload hooks and
 * runs on editor close and on dispose. Commands go first to the target view, and keys left
 * unhandled pass to the owning editor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using TELTATRO.XmlTextKit;
using TELTATRO.XmlTextApi;
using TELTATRO.XmlKit;
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.LingoEditorKit
{
    public partial class PreviewPaneView : UserControl, IPaneView, IKeyRouter, IResponder, IEditorClosedEventSink
    {
        #region Constructor
        public PreviewPaneView()
        {
            InitializeComponent(); 

            BorderStyle = BorderStyle.None;
        }
		#endregion

		#region Disposing
        /// <summary>
        /// Detach runs before the views are disposed, because it reads mTopicView.BoxView to unhook
        /// the reload handler.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Detach();

                mTopicView.Dispose();
                mSourceTopicView.Dispose();
                mSplitter.Dispose();

                mSourceHeader.Dispose();
                mHeader.Dispose();
                mSourceTitle.Dispose();
                mTitle.Dispose(); 
            }

            base.Dispose(disposing);
        }
        #endregion

        #region IResponder
        /// <summary>
        /// Only ToolsFindNextCommand is claimed here; every other command returns false, so routing
        /// goes on to GetNextResponder.
        /// </summary>
        public bool OnCommand(CommandContext cc)
        {
            if (cc.Command is ToolsFindNextCommand)
                if (OnToolsFindNextCommand(cc))
                    return true;

            return false;
        }

        /// <summary>
        /// Commands start at the translated-topic view, not the source view.
        /// </summary>
        public IResponder GetFirstResponder()
        {
            return mTopicView;
        }

        public IResponder GetNextResponder()
        {
            // Once the control has no parent, the responder chain ends here.
            if (Parent == null)
                return null;

            return CommandRouter.FindResponder(Parent);
        }
        #endregion
   
        #region Methods
        /// <summary>
        /// Must be called before Open, because Open reads SourceDocument and TargetDocument from
        /// this editor.
        /// </summary>
        public void Init(ILingoPreviewingEditor editor) {
            this.Editor = editor; 
        }

        /// <summary>
        /// Each title box is refreshed only when its view has a loaded BoxView; otherwise it keeps
        /// its earlier text. A missing title gives, for example, "Translated Title: " with ""
        /// passed as the lookup's second argument.
        /// </summary>
        public void UpdateUI()
        {
            if (mTopicView.BoxView != null)
            {
                string title = mTopicView.BoxView.LookupFileProperty("title", "");
                string s = string.Format("Translated Title: {0}", title);
                mTitle.Text = s; 
            }
           
            if (mSourceTopicView.BoxView != null)
            {
                string title = mSourceTopicView.BoxView.LookupFileProperty("title", "");
                string s = string.Format("Source Title: {0}", title);
                mSourceTitle.Text = s;
            }
        }

        protected void ClearUI()
        {           
            Editor.ClearUI();
        }

        public void OnEditorClosed(Editor e)
        {
            Detach(); 
        }
        #endregion
      
        #region Properties
        public ILingoPreviewingEditor Editor {get; protected set;}
        public IOperationOriginator OperationOriginator
        {
            get
            {
                return Editor;
            }
        }
        #endregion

        #region Topic
        /// <summary>
        /// Only the reload handler is removed from the three operation events; the BoxView_Scroll
        /// handler stays attached.
        /// </summary>
        public void Detach()
        {  
            if (mTopicView.BoxView != null &&
                mTopicView.BoxView.OperationManager != null)
            {
                mTopicView.BoxView.OperationManager.AfterDo -= OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterUndo -= OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterRedo -= OperationManager_Reload; 
            }
        }
        
        /// <summary>
        /// Nothing is loaded unless both files exist. Each reload handler is removed before it is
        /// added, so a repeated Open on the same BoxView keeps one subscription per event.
        /// </summary>
        public void Open(IUrl source, IUrl target)
        {
            if (!source.DoesFileExist() || !target.DoesFileExist())
                return;

			mSourceTopicView.LoadDocument(Editor.SourceDocument);
			mTopicView.LoadDocument(Editor.TargetDocument); 

            
            if (mTopicView.BoxView != null)
            {
                // in case it is re-opened
                mTopicView.BoxView.OperationManager.AfterDo -= OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterUndo -= OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterRedo -= OperationManager_Reload;
                
                // attach listener
                mTopicView.BoxView.OperationManager.AfterDo += OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterUndo += OperationManager_Reload;
                mTopicView.BoxView.OperationManager.AfterRedo += OperationManager_Reload;
                
                mTopicView.IsPreview = true;

                // The scroll handler is added again on every Open.
                mTopicView.BoxView.Scroll += new ScrollEventHandler(BoxView_Scroll);
            }

            // The source scrollbars are hidden on the host, the BoxView and the BoxView's host
            // control, so vertical position comes only from the target view through
            // BoxView_Scroll.
            if (mSourceTopicView.BoxView != null)
            {
                mSourceTopicView.VerticalScroll.Visible = false;  // extra scrollbar in source view 
                mSourceTopicView.BoxView.VerticalScroll.Visible = false; 
                mSourceTopicView.BoxView.BoxViewHostControl.VerticalScroll.Visible = false;

                mSourceTopicView.IsPreview = true;
            }
        }

        /// <summary>
        /// Copies the target's ScrollY onto the source view so both panes show the same vertical
        /// offset. The scrollbar is hidden again on every scroll event.
        /// </summary>
        private void BoxView_Scroll(object sender, ScrollEventArgs e)
        {
            mSourceTopicView.BoxView.VerticalScroll.Visible = false;   // necessary
            mSourceTopicView.BoxView.ScrollY = mTopicView.BoxView.ScrollY;
        }

        /// <summary>
        /// The selector comes from a string Tag, or else from a fragment that starts with
        /// "element:". "range:" carries a node range, "find:" carries escaped search text, and
        /// "element:" carries an element index. For example, "element:12" selects the element at
        /// position 12, while "element:x" parses to -1 and reports a failure in the status bar. A
        /// Tag that is a FindSelection or an XmlNodeRange is selected directly.
        /// </summary>
        internal void SelectFromUrl(IUrl url)
        {
            string src = "";
            if (url.Tag is string)
                src = (string)url.Tag;
            else if (url.PlainFragment != "" && url.PlainFragment.StartsWith("element:"))
                src = url.PlainFragment;

            if (src.StartsWith("range:")) {
                string escapedString = src.Substring(6);
                // A range string is unescaped only when its first character is '%'; otherwise it
                // is used as is.
                if (escapedString[0] == '%')
                    escapedString = Uri.UnescapeDataString(escapedString);

                XmlNodeRange range = new XmlNodeRange(escapedString);
			    SelectText(range);
            }
            else if (src.StartsWith("find:")) {
                string text = src.Substring(5);
                text = Uri.UnescapeDataString(text);

                Find(text);
            }
            else if (src.StartsWith("element:")) {
                string number = src.Substring(8);
                int pos = Value.GetIntValue(number, -1);
                if (pos >= 0) {
                    // The element is looked up only in the target document, and the range built
                    // from it is then applied to both views.
                    XmlNode node = XmlDocumentWrapper.GetElementAt(mTopicView.BoxDocument.XmlDocument, pos);
                    if (node != null) {
                        XmlNodeRange range = new XmlNodeRange(node);
                        SelectText(range);

                        return;
                    }
                }
                Editor.RootEditor.SetStatus("Failed to lookup element at position {0}", pos);
            }
            else if (url.Tag is FindSelection) {
		        SelectText(url.Tag as FindSelection);
            }
            else if (url.Tag is XmlNodeRange) {
                SelectText(url.Tag as XmlNodeRange);
            }
        }

        /// <summary>
        /// The same selection object is applied first to the target view and then to the source
        /// view.
        /// </summary>
        protected void SelectText(FindSelection sel)
        {  
            mTopicView.BoxView.SelectText(sel); 
            mSourceTopicView.BoxView.SelectText(sel);   
        }

        protected void SelectText(XmlNodeRange sel)
        {               
            mTopicView.BoxView.SelectText(sel);
            mSourceTopicView.BoxView.SelectText(sel);           
        }
        #endregion

        #region Reload Topic on Match.
        /// <summary>
        /// Runs after each do, undo or redo in the target view and reloads the target from
        /// Editor.TargetDocument, but only while this control is visible. Footnotes are invalidated
        /// only when the layout, its document and its stylesheet all exist and the root node has
        /// footnotes.
        /// </summary>
        void OperationManager_Reload(object sender, OperationEventArgs e)
        {
            if (mTopicView == null || !Visible)
                return;

            // refresh target document from file
            mTopicView.BoxDocument.Load(Editor.TargetDocument); 

            // get parent footnote and invalidate parent footnote if any footnotes
            BoxLayout layout = mTopicView.BoxLayout;
            if (layout == null || layout.BoxDocument == null || layout.Stylesheet == null)
                return;

            XmlNode node = layout.BoxDocument.RootNode;
            if (layout.HasFootnotes(node))
            {
                layout.InvalidateFootnotes();
            }
        }
        #endregion

        #region IPaneView
        public Pane Pane
        {
            get { return mPane; }
            set { mPane = value; }
        }

        /// <summary>
        /// Clears the pane's view before asking the pane to close. With no pane attached it reports
        /// success.
        /// </summary>
        public bool PerformClose()
        {
            Pane pane = Pane;

            if (pane != null)
            {
                pane.View = null;            // detach
                return pane.PerformClose(); // pane's view is set to null in the pane's destructor
            }

            return true;
        }

        public virtual void SelectPrimary()
        {
            mTopicView.SelectPrimary();
        }

        /// <summary>
        /// The explicit IPaneView members forward straight to the matching Control members.
        /// </summary>
        bool IPaneView.Focus()
        {
            return Focus(); 
        }

        string IPaneView.Name { 
            get { return Name; }
            set { Name = value; }
        }

        bool IPaneView.Visible {
            get { return Visible; }
            set { Visible = value; }
        }

        bool IPaneView.ContainsFocus {
            get { return ContainsFocus; }
        }
        #endregion

    	#region commands
		protected bool OnToolsFindNextCommand (CommandContext cc)
		{
			// During command update, Find Next is enabled only while a find context exists. On
			// execution the command is claimed without further action here.
			if (cc.InUpdate)
			{
				cc.Enabled = (FindAndReplacePaneViews.CurrentContext != null);
				return true;
			}
			
			return true;
		}
		#endregion

		#region overrides: OnScroll, PostProcessCmdKey, ProcessCmdKey, Events, Helpers
		
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll (se);
		}
        /// <summary>
        /// Lets an outer key router run this control's key chain, including the fallback to the
        /// editor.
        /// </summary>
        public virtual bool PostProcessCmdKey(ref Message msg, Keys keyData)
        {
            return ProcessCmdKey(ref msg, keyData);
        }
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
            // Keys the base control does not handle go to the editor found by CommandRouter. The
            // result is false when no editor is found or the editor declines the key.
            bool processed = base.ProcessCmdKey(ref msg, keyData);
            if (!processed)
            {       
                Editor editor = CommandRouter.FindEditor(this);
                if (editor != null)
                {
                    processed = editor.PostProcessCmdKey(ref msg, keyData);
                }
            }
            return processed;
		}
		
		#endregion

    }
}
