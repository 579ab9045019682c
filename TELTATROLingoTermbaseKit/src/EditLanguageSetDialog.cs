/*
 * A dialog for editing one language set, held in Root as an XmlNode whose "tig" children are each
 * shown as a grid row, with the row's Tag pointing back at its node. OnDialogInit builds an empty
 * set if none was given, fills the grid columns and pick lists from the termbase's data context,
 * then LoadData fills the rows from Root. Picking a row first saves the panel fields and cells of
 * the previous tig (SaveTig), then shows the new one's (LoadTig). The Loading counter stops grid
 * selection handling while rows are built or removed in code. OnValidateInput checks the language
 * and the context sentences, and OnAcceptInput writes every row back into its node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using TELTATRO.AppKit;
using TELTATRO.ControlsKit;
using TELTATRO.CoreKit;
using TELTATRO.LingoTermbaseKit.DatabaseModel;
using TELTATRO.XmlKit;
using System.Windows.Forms.VisualStyles;
using System.Data.Linq;
using System.Linq.Expressions;

namespace TELTATRO.LingoTermbaseKit
{
	public class EditLanguageSetDialog : TELTATRO.AppKit.Dialog
	{
		/// <summary>
		/// DataContext is reached through the LingoTermbase cast, so the assigned termbase must be
		/// a Termbase for the database lookups in OnDialogInit and LoadColumns to work.
		/// </summary>
		public TELTATRO.AppKit.ITermbase Termbase { private get; set; }
		private Termbase LingoTermbase { get { return Termbase as Termbase; } }
		/// <summary>
		/// A counter rather than a flag, because calls nest: LoadData raises it to 1 and each
		/// AddRow inside raises it to 2 and back. Selection handling resumes only when it returns
		/// to 0.
		/// </summary>
		protected int Loading { get; set; }
		private LingoTermbaseDataContext DataContext { get { return LingoTermbase.TermbaseDataContext; } }
		private CustomDataGridView GridView { get { return this.mTigs; } set { mTigs = value; } }
		/// <summary>
		/// Raw backing value, where -1 means no current tig. Reads go through CurrentTermIndex,
		/// which clamps it to the current row count.
		/// </summary>
		private int mCurrentTermIndex = -1;
		/// <summary>
		/// Return the terminology index (in GridView) of the tig which should currently be
		/// displayed below the language set.
		/// </summary>
		private int CurrentTermIndex
		{
			get
			{
				// The index is clamped on every read, so a stale value after rows are removed
				// still points at a real row. With no rows it becomes -1, which callers check
				// before reading Rows.
				if (mCurrentTermIndex < 0 && TermCount > 0) { mCurrentTermIndex = 0; }
				else if (mCurrentTermIndex >= TermCount) { mCurrentTermIndex = TermCount - 1; }
				return mCurrentTermIndex;
			}
			set 
			{
				mCurrentTermIndex = value;
				// The index is re-read through the clamping getter, so a value past the end
				// selects the last row. For example, with 2 rows, setting 5 selects row 1.
				GridView.Rows[CurrentTermIndex].Selected = true;
				CurrentTermNode = GridView.Rows[CurrentTermIndex].Tag as XmlNode;
			}
		}
		/// <summary>
		/// Return a reference to the XmlNode node holding the localized terminology
		/// propoerly bound to that node.
		/// </summary>
		public XmlNode Root { get; set; }
		private int TermCount
		{
			get
			{
				return GridView.RowCount;
			}
		}
		/// <summary>
		/// Return the XmlNode holding the tig data currently displayed (and levied) below the
		/// language set controls.
		/// </summary>
		private XmlNode CurrentTermNode { get; set; }
		/// <summary>
		/// Static, so the "newtid" ids stay distinct across every dialog opened in the process. It
		/// is pre-incremented, so the first id is newtid1. The "new" prefix is what Remove checks
		/// to decide between dropping a node and marking it.
		/// </summary>
		public static int NewTermsAdded { get; set; }

		#region Regular Designer Stuff
		/// <summary>
		///  Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button mCancel;
		private System.Windows.Forms.Button mOK;
		private TELTATRO.AppKit.CustomDataGridView mTigs;
		private System.Windows.Forms.Button mAdd;
		private System.Windows.Forms.Button mRemove;
		private System.Windows.Forms.Panel mTop;
		private System.Windows.Forms.Panel mRight;
		private System.Windows.Forms.ComboBox mGeography;
		private System.Windows.Forms.ComboBox mSource;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.ComboBox mCustomers;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.ComboBox mProjects;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Panel mLeft;
		private System.Windows.Forms.TextBox mContext;
		private System.Windows.Forms.Label label5;
		private TELTATRO.ControlsKit.LanguageComboBox mLanguages;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox mDefinition;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Drawing.StringFormat stringFormat1 = new System.Drawing.StringFormat();
			this.mCancel = new System.Windows.Forms.Button();
			this.mOK = new System.Windows.Forms.Button();
			this.mTigs = new TELTATRO.AppKit.CustomDataGridView();
			this.mAdd = new System.Windows.Forms.Button();
			this.mRemove = new System.Windows.Forms.Button();
			this.mTop = new System.Windows.Forms.Panel();
			this.mRight = new System.Windows.Forms.Panel();
			this.mGeography = new System.Windows.Forms.ComboBox();
			this.mSource = new System.Windows.Forms.ComboBox();
			this.label15 = new System.Windows.Forms.Label();
			this.mCustomers = new System.Windows.Forms.ComboBox();
			this.label12 = new System.Windows.Forms.Label();
			this.mProjects = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.mLeft = new System.Windows.Forms.Panel();
			this.mContext = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.mLanguages = new TELTATRO.ControlsKit.LanguageComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.mDefinition = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.mTigs)).BeginInit();
			this.mTop.SuspendLayout();
			this.mRight.SuspendLayout();
			this.mLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// mCancel 
			// 
			this.mCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancel.CausesValidation = false;
			this.mCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancel.Location = new System.Drawing.Point(474, 621);
			this.mCancel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new System.Drawing.Size(79, 23);
			this.mCancel.TabIndex = 15;
			this.mCancel.Text = "Cancel";
			// 
			// mOK 
			// 
			this.mOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOK.Location = new System.Drawing.Point(389, 621);
			this.mOK.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mOK.Name = "mOK";
			this.mOK.Size = new System.Drawing.Size(79, 23);
			this.mOK.TabIndex = 14;
			this.mOK.Text = "OK";
			// 
			// mTigs 
			// 
			this.mTigs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
			this.mTigs.AutoPatchHeaderCellsWithNonBreakingSpaces = true;
			this.mTigs.AutoSelectOnRightClick = true;
			this.mTigs.BackgroundColor = System.Drawing.Color.White;
			this.mTigs.BorderColor = System.Drawing.Color.DarkGray;
			this.mTigs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.mTigs.DisplayRowIndeces = false;
			this.mTigs.HandleClipboardCommands = true;
			this.mTigs.ListValueColumn = null;
			this.mTigs.Location = new System.Drawing.Point(12, 305);
			this.mTigs.Name = "mTigs";
			this.mTigs.RemoveRowsOnDelete = false;
			this.mTigs.RemoveSelectedRowsOnDelete = false;
			stringFormat1.Alignment = System.Drawing.StringAlignment.Far;
			stringFormat1.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			stringFormat1.LineAlignment = System.Drawing.StringAlignment.Center;
			stringFormat1.Trimming = System.Drawing.StringTrimming.Character;
			this.mTigs.RowIndexFormat = stringFormat1;
			this.mTigs.RowIndexFormatRightMargin = 5;
			this.mTigs.Size = new System.Drawing.Size(541, 278);
			this.mTigs.SupportsFind = false;
			this.mTigs.SupportsReplace = false;
			this.mTigs.SyncXml = false;
			this.mTigs.SyncXmlChild = "Node";
			this.mTigs.SyncXmlFromChildValues = false;
			this.mTigs.SyncXmlRoot = "Root";
			this.mTigs.TabIndex = 56;
			this.mTigs.WithinInit = false;
			// 
			// mAdd 
			// 
			this.mAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mAdd.Location = new System.Drawing.Point(14, 589);
			this.mAdd.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mAdd.Name = "mAdd";
			this.mAdd.Size = new System.Drawing.Size(61, 23);
			this.mAdd.TabIndex = 10;
			this.mAdd.Text = "Add";
			// 
			// mRemove 
			// 
			this.mRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.mRemove.Location = new System.Drawing.Point(81, 589);
			this.mRemove.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
			this.mRemove.Name = "mRemove";
			this.mRemove.Size = new System.Drawing.Size(61, 23);
			this.mRemove.TabIndex = 11;
			this.mRemove.Text = "Remove";
			// 
			// mTop 
			// 
			this.mTop.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mTop.Controls.Add(this.mRight);
			this.mTop.Controls.Add(this.mLeft);
			this.mTop.Location = new System.Drawing.Point(12, 12);
			this.mTop.Name = "mTop";
			this.mTop.Size = new System.Drawing.Size(541, 287);
			this.mTop.TabIndex = 67;
			// 
			// mRight 
			// 
			this.mRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mRight.Controls.Add(this.mGeography);
			this.mRight.Controls.Add(this.mSource);
			this.mRight.Controls.Add(this.label15);
			this.mRight.Controls.Add(this.mCustomers);
			this.mRight.Controls.Add(this.label12);
			this.mRight.Controls.Add(this.mProjects);
			this.mRight.Controls.Add(this.label11);
			this.mRight.Controls.Add(this.label10);
			this.mRight.Location = new System.Drawing.Point(269, 9);
			this.mRight.Name = "mRight";
			this.mRight.Size = new System.Drawing.Size(262, 264);
			this.mRight.TabIndex = 67;
			// 
			// mGeography 
			// 
			this.mGeography.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mGeography.Location = new System.Drawing.Point(3, 231);
			this.mGeography.Name = "mGeography";
			this.mGeography.Size = new System.Drawing.Size(256, 20);
			this.mGeography.TabIndex = 68;
			// 
			// mSource 
			// 
			this.mSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mSource.Location = new System.Drawing.Point(3, 160);
			this.mSource.Name = "mSource";
			this.mSource.Size = new System.Drawing.Size(256, 20);
			this.mSource.TabIndex = 67;
			// 
			// label15 
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(3, 135);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(71, 13);
			this.label15.TabIndex = 72;
			this.label15.Text = "Term Source:";
			// 
			// mCustomers 
			// 
			this.mCustomers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mCustomers.FormattingEnabled = true;
			this.mCustomers.Location = new System.Drawing.Point(4, 36);
			this.mCustomers.Name = "mCustomers";
			this.mCustomers.Size = new System.Drawing.Size(255, 21);
			this.mCustomers.TabIndex = 65;
			// 
			// label12 
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(3, 11);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(54, 13);
			this.label12.TabIndex = 71;
			this.label12.Text = "Customer:";
			// 
			// mProjects 
			// 
			this.mProjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mProjects.FormattingEnabled = true;
			this.mProjects.Location = new System.Drawing.Point(3, 92);
			this.mProjects.Name = "mProjects";
			this.mProjects.Size = new System.Drawing.Size(256, 21);
			this.mProjects.TabIndex = 66;
			// 
			// label11 
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(3, 67);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(43, 13);
			this.label11.TabIndex = 70;
			this.label11.Text = "Project:";
			// 
			// label10 
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(2, 206);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(107, 13);
			this.label10.TabIndex = 69;
			this.label10.Text = "Geographical Usage:";
			// 
			// mLeft 
			// 
			this.mLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mLeft.Controls.Add(this.mContext);
			this.mLeft.Controls.Add(this.label5);
			this.mLeft.Controls.Add(this.mLanguages);
			this.mLeft.Controls.Add(this.label3);
			this.mLeft.Controls.Add(this.mDefinition);
			this.mLeft.Controls.Add(this.label1);
			this.mLeft.Location = new System.Drawing.Point(3, 9);
			this.mLeft.Name = "mLeft";
			this.mLeft.Size = new System.Drawing.Size(262, 264);
			this.mLeft.TabIndex = 66;
			// 
			// mContext 
			// 
			this.mContext.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mContext.Location = new System.Drawing.Point(5, 187);
			this.mContext.Multiline = true;
			this.mContext.Name = "mContext";
			this.mContext.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.mContext.Size = new System.Drawing.Size(248, 65);
			this.mContext.TabIndex = 21;
			// 
			// label5 
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(2, 160);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(95, 13);
			this.label5.TabIndex = 24;
			this.label5.Text = "Context Sentence:";
			// 
			// mLanguages 
			// 
			this.mLanguages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mLanguages.DisplayMember = "Label";
			this.mLanguages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mLanguages.FormattingEnabled = true;
			this.mLanguages.Location = new System.Drawing.Point(5, 36);
			this.mLanguages.Name = "mLanguages";
			this.mLanguages.Size = new System.Drawing.Size(247, 21);
			this.mLanguages.TabIndex = 19;
			this.mLanguages.ValueMember = "Value";
			// 
			// label3 
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(5, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(58, 13);
			this.label3.TabIndex = 23;
			this.label3.Text = "Language:";
			// 
			// mDefinition 
			// 
			this.mDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.mDefinition.Location = new System.Drawing.Point(5, 92);
			this.mDefinition.Multiline = true;
			this.mDefinition.Name = "mDefinition";
			this.mDefinition.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.mDefinition.Size = new System.Drawing.Size(247, 58);
			this.mDefinition.TabIndex = 20;
			// 
			// label1 
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 65);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(102, 13);
			this.label1.TabIndex = 22;
			this.label1.Text = "Localized Definition:";
			// 
			// EditLanguageSetDialog 
			// 
			this.AcceptButton = this.mOK;
			this.CancelButton = this.mCancel;
			this.ClientSize = new System.Drawing.Size(566, 654);
			this.Controls.Add(this.mTop);
			this.Controls.Add(this.mRemove);
			this.Controls.Add(this.mAdd);
			this.Controls.Add(this.mTigs);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.mCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(480, 500);
			this.Name = "EditLanguageSetDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Language Set";
			((System.ComponentModel.ISupportInitialize)(this.mTigs)).EndInit();
			this.mTop.ResumeLayout(false);
			this.mRight.ResumeLayout(false);
			this.mRight.PerformLayout();
			this.mLeft.ResumeLayout(false);
			this.mLeft.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion // Windows Form Designer generated code
		#endregion // Regular Designer Stuff
		public EditLanguageSetDialog()
		{
			this.InitializeComponent();
			// The top panel's designed height becomes its minimum height before it is wrapped in
			// the splitter with the grid.
			mTop.MinimumSize = new Size(0, mTop.Height);
			WrapInVerticalSplitter(mLeft, mRight);
			WrapInHorizontalSplitter(mTop, mTigs);
			HelpSystemCSHID = "Language_Set_Dialog";
		}
		protected override void OnSelectedIndexChanged(Control c)
		{
			if (c == mLanguages)
			{
				// A language change is written to Root at once, not on accept.
				XmlLanguage l = XmlLanguageManager.Shared[GetControlString(mLanguages)];
				Root.SetTbxLanguage(l);
				return;
			}

			if (c == mTigs)
			{
				// Selection changes raised by AddRow, LoadData or row removal are ignored here,
				// because those callers set the current index themselves.
				if (Loading > 0) return;

				if (mTigs.SelectedRows.Count > 0)
				{
					// The order matters: the panel still shows the old tig, so it must be saved
					// before the index moves. Otherwise its values would be written into the newly
					// selected node.
					SaveTig();
					CurrentTermIndex = mTigs.SelectedRows[0].Index;
					LoadTig();
				}
				return;
			}

			base.OnSelectedIndexChanged(c);
		}
		/// <summary>
		/// Load the tig indexed by CurrentTermIndex into left.
		/// </summary>
		private void LoadTig()
		{
			// With no current node, the panels keep whatever they showed before.
			if (CurrentTermNode == null) return;
			SetControl(mSource, CurrentTermNode.GetTbxSource());
			SetControl(mContext, CurrentTermNode.GetTbxContext());
			SetControl(mProjects, CurrentTermNode.GetTbxProject());
			SetControl(mCustomers, CurrentTermNode.GetTbxCustomer());
			SetControl(mGeography, CurrentTermNode.GetTbxGeography());
		}
		/// <summary>
		/// Save data in currently displayed tig and on selected line in grid view.
		/// </summary>
		private void SaveTig()
		{
			// Panel fields go into the node first, then the row's grid cells go into the same node
			// through SaveTig(row).
			if (CurrentTermNode == null || GridView.RowCount == 0 || CurrentTermIndex < 0)
				return;

			CurrentTermNode.SetTbxSource(GetControlString(mSource));
			CurrentTermNode.SetTbxContext(GetControlString(mContext));
			CurrentTermNode.SetTbxProject(GetControlString(mProjects));
			CurrentTermNode.SetTbxCustomer(GetControlString(mCustomers));
			CurrentTermNode.SetTbxGeography(GetControlString(mGeography));

			// Save term in selected row in the grid.
			DataGridViewRow row = GridView.Rows[CurrentTermIndex];
			SaveTig(row);
		}
		/// <summary>
		/// Save data in a single row of tig.
		/// </summary>
		/// <param name="row"></param>
		private void SaveTig(DataGridViewRow row)
		{
			// The whole row is skipped when its trimmed term is blank, so gender, usage and the
			// other cells are not written either, and the node keeps its earlier values. For
			// example, " foo " is stored as "foo".
			XmlNode tig = row.Tag as XmlNode;
			string term = GetCell<string>(row.Cells["Phrase"]);

			// nechceme ukladat tigy s prazdnyma termy
			if (term != null) { term = term.Trim(); }
			if (string.IsNullOrEmpty(term)) return;

			tig.SetTbxTermText(term);
			tig.SetTbxGender(GetCell<string>(row.Cells["Gender"]));
			tig.SetTbxUsage(GetCell<string>(row.Cells["Usage"]));
			tig.SetTbxPartOfSpeech(GetCell<string>(row.Cells["PartOfSpeech"]));
			tig.SetTbxLocation(GetCell<string>(row.Cells["Location"]));
			tig.SetTbxTermType(GetCell<string>(row.Cells["TermType"]));
		}
		/// <summary>
		/// Return false if any context doesn't contain the term given it.
		/// The term in context check is not case sensitive.
		/// </summary>
		private bool ValidateContextsContainTerms()
		{
			// The current tig is checked from the live panel text and grid cell, because it may
			// not be saved yet. The others are checked from their XML nodes. An empty context
			// passes, and the match ignores case, so "Cat" in "the cat sat" passes. Every failure
			// is collected into one message.
			StringBuilder alertMessage = new StringBuilder("Context sentences must contain their term.");
			alertMessage.AppendLine();
			alertMessage.AppendLine("The following terms don't appear in their context sentences:");
			int failCount = 0;

			// First validate the context for the current term.
			string currentTerm = CurrentTermIndex < 0 ? String.Empty : GetCell<string>(GridView.Rows[CurrentTermIndex].Cells["Phrase"]);
			string currentContext = GetControlString(mContext);
			if (!String.IsNullOrEmpty(currentContext) &&
				!currentContext.ContainsIgnoreCase(currentTerm))
			{
				failCount++;
				alertMessage.AppendFormat("\"{0}\" not in \"{1}\"", currentTerm, currentContext);
				alertMessage.AppendLine();
			}

			// Now validate all the other ones in the node tree, leaving out
			// those marked for deletion.
			var node_pairs = from tig in Root.ChildNodes.Cast<XmlNode>()
							 where tig != CurrentTermNode && tig.Name == "tig" && !tig.ShouldDelete()
							 let ctxt = tig.GetTbxContext()
							 select new { tig, context = ctxt };

			var fails = from c in node_pairs
						let phrase = c.tig.GetTbxTermText()
						where !String.IsNullOrEmpty(c.context) &&
							  !c.context.ContainsIgnoreCase(phrase)
						select new { Context = c.context, Phrase = phrase };

			foreach (var v in fails)
			{
				failCount++;
				alertMessage.AppendFormat("\"{0}\" not in \"{1}\"", v.Phrase, v.Context);
				alertMessage.AppendLine();
			}

			if (failCount > 0)
			{
				UA.ReportException(alertMessage.ToString());
				return false;
			}
			return true;
		}
		protected override bool OnControlClicked(Control c)
		{
			if (c == mAdd)
			{
				MakeFreshTerm();
				return true;
			}
			if (c == mRemove)
			{
				// Ids starting with "new" belong to tigs added in this dialog, so the node is
				// simply removed from Root. Other tigs stay in the tree with a deletion mark,
				// which validation then skips.
				XmlNode tig = mTigs.SelectedRows[0].Tag as XmlNode;
				if(tig.GetID().StartsWith("new")) { tig.ParentNode.RemoveChild(tig); }
				else { tig.MarkForDeletion(); }
				try
				{
					Loading++;
					GridView.RemoveSelectedRows();
					// The row that takes the removed one's place (or the last row) becomes the
					// current tig, and its details replace the removed tig's.
					CurrentTermIndex = mCurrentTermIndex;
				}
				finally { Loading--; }
				LoadTig();

				return true;
			}
			// Clicks on the grid are consumed here so the base dialog does not act on them.
			if (c == GridView)
			{
				return true;
			}
			return base.OnControlClicked(c);
		}
		protected override void OnDialogInit(System.EventArgs e)
		{
			base.OnDialogInit(e);

			if (Root == null)
			{
				// Without a Root, a new language set is made with one empty tig, so the grid opens
				// with a single row.
				XmlNodeCreator nc = XmlNodeCreator.SafeCreate("langSet");
				nc.AppendInnerXml(string.Format("<tig id=\"newtid{0}\"><term/></tig>", ++NewTermsAdded));
				Root = nc.Node;
			}

			// With no shared registry, neither columns nor data are loaded, and the grid stays
			// empty.
			if (Registry.Shared != null)
			{
				LoadColumns();
				ClearList(mProjects);
				ClearList(mCustomers);
				ClearList(mSource);
				ClearList(mGeography);

				// Only non-empty values already used by existing terms are offered. Distinct
				// removes repeats, and the query runs when InitPickList enumerates it.
				var sourcesSet = 
					from t in DataContext.Terms
					where t.Source != null &&
						  t.Source != String.Empty
					select t.Source;
				var sources = sourcesSet.Distinct();

				var geographiesSet =
					from t in DataContext.Terms
					where t.Geography != null &&
						  t.Geography != String.Empty
					select t.Geography;
				var geographies = geographiesSet.Distinct();

				// Code and label are both the name, so the stored value is the text the user sees.
				InitPickList(mProjects, DataContext.Projects, new Func<Project, string>(p => p.Name), new Func<Project, string>(p => p.Name));
				InitPickList(mCustomers, DataContext.Customers, new Func<Customer, string>(p => p.Name), new Func<Customer, string>(p => p.Name));
				InitPickList(mSource, sources, new Func<string, string>(s => s), new Func<string, string>(s => s));
				InitPickList(mGeography, geographies, new Func<string, string>(s => s), new Func<string, string>(s => s));

				LoadData();
			}
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
		}

		protected override void OnUpdateUI(Control c)
		{
			// Remove needs a selection and at least two rows, so the grid can never be emptied
			// through the button.
			this.mRemove.Enabled = this.mTigs.SelectedRows.Count > 0 && this.mTigs.RowCount > 1;
			base.OnUpdateUI(c);
		}

		protected override void OnValidateInput(System.ComponentModel.CancelEventArgs e)
		{
			// The language is checked first, so context failures are reported only once a language
			// is present.
			if (!ValidateNonEmpty(mLanguages, "Language"))
			{
				e.Cancel = true;
				return;
			}

			if(!ValidateContextsContainTerms())
			{
				e.Cancel = true;
				return;
			}

			base.OnValidateInput(e);
		}

		protected override void OnAcceptInput(System.EventArgs e)
		{
			{
				// The definition and language are written to Root before the tigs are saved.
				Root.SetTbxDefinition(GetControlString(mDefinition));

				object lang = GetControl(this.mLanguages);
				if (lang is string)
				{
					// A language given as a string is matched first on its exact code, otherwise
					// on a language name starting with that text, the first such name winning.
					// With no match null is stored.
					IEnumerable<XmlLanguage> langs = from XmlLanguage xl in XmlLanguageManager.Shared
													 select new { xl, sl = lang as string } into c
													 where c.xl.Code == c.sl ||
														   c.xl.Language.StartsWith(c.sl)
													 select c.xl;
					lang = langs.FirstOrDefault(xl => xl.Code == lang as string) ?? langs.FirstOrDefault();
				}

				Root.SetTbxLanguage(lang as XmlLanguage);
			}

			// Save current tig into the grid that holds all tigs
			// and into the xml node it refers to.
			SaveTig();
			// Save all other tigs beside the current one into the nodes they happened to reference.
			foreach (DataGridViewRow row in GridView.Rows)
			{
				// The current row was already written by SaveTig() together with the panel fields,
				// so it is skipped here.
				if (row.Index != CurrentTermIndex) { SaveTig(row); }
			}

			base.OnAcceptInput(e);
		}

		void OnDoubleClick(object sender, EventArgs e)
		{
			// These handlers only print the sender and event arguments to the console.
			Console.WriteLine(sender.ToString());
			Console.WriteLine(e.ToString());
		}

		void OnDataError(object sender, EventArgs e)
		{
			Console.WriteLine(sender.ToString());
			Console.WriteLine(e.ToString());
		}
		/// <summary>
		/// Initialize a combo box column of the grid view with values from the db
		/// that can be picked in its cells.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="TKey"></typeparam>
		/// <param name="column">new list column</param>
		/// <param name="options">values to display on the list- from db</param>
		/// <param name="code">value of an item in the list, also used for ordering</param>
		/// <param name="label">name(label) for a value in the list</param>
		private void InitComboBoxColumn<T, TKey>(DataGridViewComboBoxColumn column, IEnumerable<T> options, Func<T, TKey> code, Func<T, string> label) where T : class
		{
			// The first item is an empty DialogItem, so a cell can hold no value. The options
			// follow in code order. Because the key selector is a Func and not an expression,
			// Enumerable.OrderBy is chosen and the sort happens in memory.
			column.Items.Clear();
			column.Items.Add(new DialogItem(string.Empty, string.Empty));
			column.DisplayMember = "Label";
			column.ValueMember = "Value";
			var opts =
				from item in options.AsQueryable().OrderBy(code)
				select new DialogItem(code(item), label(item));
			foreach (var o in opts) { column.Items.Add(o); }
		}

		// Project customer and stuff like that
		private void InitPickList<T, TKey>(ComboBox c, IEnumerable<T> table, Func<T, TKey> code, Func<T, string> label) where T : class
		{
			// An empty entry comes first and the sorted items follow. Setting SelectedIndex to 0
			// picks the blank entry, so each field starts empty until LoadTig fills it.
			base.AddList(c, string.Empty);
			var opts =
				from item in table.AsQueryable().OrderBy(code)
				select new DialogItem(code(item), label(item));
			AddList(c, opts.ToArray(), false);
			c.SelectedIndex = 0;
		}

		private void MakeFreshTerm()
		{
			// The new tig is added to Root at once with an empty term and the current time as its
			// creation date. It then becomes the current row, and its fields are shown.
			XmlNode tig = XmlNodeWrapper.AddChild(Root, "tig");
			tig.SetID("newtid" + ++NewTermsAdded);
			tig.SetTbxTermText(string.Empty);
			tig.SetTbxCreationDate(DateTime.Now);
			CurrentTermIndex = AddRow(tig);
			LoadTig();
		}
		private int AddRow(XmlNode tig)
		{
			try
			{
				// Rows.Add can raise selection changes, which Loading suppresses while the row is
				// still unfilled.
				Loading++;
				int ri = GridView.Rows.Add();
				DataGridViewRow row = GridView.Rows[ri];
				LoadNode(row, tig);
				return ri;
			}
			finally { Loading--; }
		}
		protected virtual void LoadData()
		{
			try
			{
				Loading++;
				{
					// The definition control is set only when the "Definition" key exists.
					// Otherwise it keeps its current text.
					IDictionary<string, string> tbx = Root.GetTbxDefinition();
					if (tbx.ContainsKey("Definition")) { SetControl(this.mDefinition, tbx["Definition"]); }

					XmlLanguage xl = Root.GetTbxLanguage();
					if (xl != null) { SetControl(this.mLanguages, xl.Code); }
					else { SetControl(this.mLanguages, null); }
				}
				this.GridView.Rows.Clear();
				XmlNodeList tigs = XmlNodeWrapper.LookupChildren(Root, "tig");
				// Rows follow the document order of the tig children, and the first row becomes
				// current when there is any.
				foreach (XmlNode tig in tigs) { AddRow(tig); }
				if (TermCount > 0) { CurrentTermIndex = 0; }
				LoadTig();
			}
			finally
			{
				Loading--;
			}
		}
		private void LoadNode(DataGridViewRow row, XmlNode tig)
		{
			// The Tag link is how SaveTig(row), Remove and the selection handling find the node
			// behind a row.
			row.Tag = tig;
			SetCell(row.Cells["Phrase"], tig.GetTbxTermText());

			SetDialogItemCell(row.Cells["Gender"], tig.GetTbxGender());
			SetDialogItemCell(row.Cells["Usage"], tig.GetTbxUsage());
			SetDialogItemCell(row.Cells["TermType"], tig.GetTbxTermType());
			SetDialogItemCell(row.Cells["PartOfSpeech"], tig.GetTbxPartOfSpeech());
			SetDialogItemCell(row.Cells["Location"], tig.GetTbxLocation());
		}

		private void LoadColumns()
		{
			// Column names such as "Phrase" and "Gender" must match the names that LoadNode and
			// SaveTig(row) use to look up cells. Users cannot add rows, so every row comes from
			// AddRow and carries a node in its Tag.
			GridView.Rows.Clear();
			GridView.Columns.Clear();
			GridView.AllowUserToAddRows = false;
			GridView.AllowUserToDeleteRows = true;
			GridView.AllowUserToResizeColumns = false;
			GridView.AllowUserToOrderColumns = true;
			GridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			// Single full-row selection is what lets SelectedRows[0] stand for the one chosen tig.
			GridView.MultiSelect = false;
			GridView.RowHeadersVisible = false;
			GridView.BackgroundColor = Color.White;
			GridView.GridColor = GridView.BackgroundColor;
			GridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			GridView.RowHeaderMouseDoubleClick += new DataGridViewCellMouseEventHandler(OnDoubleClick);
			GridView.CellDoubleClick += new DataGridViewCellEventHandler(OnDoubleClick);
			GridView.DataError += new DataGridViewDataErrorEventHandler(OnDataError);

			GridView.AddStandardTextColumn("Phrase", "Phrase", false);

			DataGridViewComboBoxColumn colGender = GridView.AddStandardComboBoxColumn("Gender", "Gender", false, false);
			InitComboBoxColumn(colGender, DataContext.Genders, g => g.Code, g => g.Name);

			DataGridViewComboBoxColumn colPartOfSpeech = GridView.AddStandardComboBoxColumn("PartOfSpeech", "Part of Speech", false, false);
			InitComboBoxColumn(colPartOfSpeech, DataContext.PartOfSpeeches, g => g.Code, g => g.Name);

			DataGridViewComboBoxColumn colLocation = GridView.AddStandardComboBoxColumn("Location", "Location", false, false);
			InitComboBoxColumn(colLocation, DataContext.Locations, g => g.Code, g => g.Name);

			DataGridViewComboBoxColumn colTermType = GridView.AddStandardComboBoxColumn("TermType", "Type", false, false);
			InitComboBoxColumn(colTermType, DataContext.TermTypes, g => g.Code, g => g.Name);

			DataGridViewComboBoxColumn colUsage = GridView.AddStandardComboBoxColumn("Usage", "Usage", false, false);
			InitComboBoxColumn(colUsage, DataContext.Usages, g => g.Code, g => g.Name);


			// A filler column is added last, after the five data columns.
			GridView.AddFillerColumn();
		}
	}
}
