/*
 * Builds a start page with a row of four square image buttons and a rounded list of recent
 * projects taken from a UrlList; each button routes a command through CommandRouter. The
 * constructor creates and fills the list and records the buttons left to right in _ButtonList. The
 * Load handler then flattens and spaces those buttons and sets their tooltips, while OnLayout puts
 * the list under the button row and stretches it over the rest of the client area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.LingoMdiEditorKit
{
	using TELTATRO.AppKit;
	using TELTATRO.CoreKit;
	using TELTATRO.StartPageKit;

	public partial class GettingStartedDialogPage : Dialog
	{
		public GettingStartedDialogPage( CoreKit.UrlList urls )
		{
			this.InitializeComponent();

			_RecentList = new RoundCornerCellControl();

			_RecentList.MinimumSize = new Size( _MinPodWidth, _MinPodHeight );
			_RecentList.MaximumSize = new Size( _MaxPodWidth, _MaxPodHeight );
			_RecentList.Text = "Recent Projects";
			this.Controls.Add( _RecentList );
            LoadRecentList( urls );

            // Index order matters: the Load handler positions buttons by their place in this list,
            // so New ends up leftmost.
            _ButtonList.Add(_NewButton);
            _ButtonList.Add(_OpenButton);
            _ButtonList.Add(_AlignButton);
            _ButtonList.Add(_TutorialButton);

            _ToolTip = new System.Windows.Forms.ToolTip();

		}

        private void GettingStartedDialogPageLoad(object sender, EventArgs e)
        {

            // A flat zero-width border in the fully transparent _ButtonColor hides each button's
            // frame, leaving only its background image.
            foreach (Button b in _ButtonList)
            {
                b.TabStop = false;
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.FlatAppearance.BorderColor = _ButtonColor;
            }

            {
                int x;
                x = _LeftMargin + DisplayRectangle.X;

                {
                    int innerWidth;
                    innerWidth = ClientRectangle.Width - ( _LeftMargin + _RightMargin + _InnerMargin );

                    {
                        int InterButtonGapCount;
                        InterButtonGapCount = _ButtonList.Count - 1;

                        {
                            {
                                int ButtonSpacing;
                                // Leftover width is shared evenly between the gaps, and integer
                                // division drops the remainder. For the designer's 572-pixel
                                // client width, innerWidth = 542, four buttons take 520 and three
                                // gaps get 22 / 3 = 7. With DisplayRectangle.X at 0 the buttons
                                // start at x 10, 147, 284 and 421. A single button would make the
                                // divisor zero.
                                ButtonSpacing = ( innerWidth - ( _ButtonList.Count * _ButtonSideLength ) ) / ( InterButtonGapCount );
                                {
                                    Point loc = new Point( 10, 10 );
                                    {
                                        for ( int i = 0; i < _ButtonList.Count; i++ )
                                        {
                                            loc.X = x + _ButtonSideLength * i + ButtonSpacing * i;
                                            _ButtonList[ i ].Location = loc;
                                        }
                                        _ToolTip.SetToolTip(this._NewButton, "Create New Project");
                                        _ToolTip.SetToolTip(this._OpenButton, "Open a Lingo Project");
                                        _ToolTip.SetToolTip(this._AlignButton, "Launch Align");
                                        _ToolTip.SetToolTip(this._TutorialButton, "Tutorial");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

		protected override void OnDialogActivated( System.EventArgs e )
		{
			base.OnDialogActivated( e );
			if ( !this.PreviewMode )
			{
				// The heading is written on the hosting wizard on every activation, except in
				// preview mode.
				WizardDialog.WizardHeading = string.Format( "Welcome to {0}...", GlobalVariables.ProgramTitle );
				WizardDialog.WizardSubheading = "What do you want to do first?";
			}
		}

		protected override void OnLayout( System.Windows.Forms.LayoutEventArgs levent )
		{
            // Without a parent nothing is laid out, not even base.OnLayout.
            if ( Parent == null )
            {
                return;
            }
            
			{
				int x;
				int y;

				x = _LeftMargin + DisplayRectangle.X;
				// The list starts below the button row: top margin, then the 130-pixel button
				// side, then the top margin again, so y is 150 when DisplayRectangle.Y is 0.
				y = _TopMargin + DisplayRectangle.Y + _TopMargin + _ButtonSideLength;

                int _ScrollBarWidth;
                _ScrollBarWidth = 0;

				{
					int MinContentHeight;
					int MinContentWidth;

					MinContentWidth = _RecentList.MinimumSize.Width + _InnerMargin;
					MinContentHeight = _RecentList.MinimumSize.Height;

					{
						int ContentWidth;
						int ContentHeight;

						ContentWidth = ( ClientRectangle.Width - ( _LeftMargin + _RightMargin + _InnerMargin + _ScrollBarWidth ) );
						ContentHeight = ( ClientRectangle.Height - ( _TopMargin + _BottomMargin + _InnerMargin ) );

						int W;
						int H;
						// Minimum sizes act as floors: W never drops below 230 (220 plus the inner
						// margin), and H never drops below 135.
						W = Math.Max( MinContentWidth, ContentWidth );
						H = Math.Max( MinContentHeight, ContentHeight );

						_RecentList.SuspendLayout();
						_RecentList.Left = x;
						_RecentList.Top = y;
                        _RecentList.Width = W;
                        // Height is the floored content height minus the list's top. For a 572 by
                        // 400 client area, W = 542 and H = 370, so the list is 542 by 220 and ends
                        // 20 pixels short of the right edge. MaximumSize is reset to that size on
                        // every pass so the control cannot grow past it.
                        _RecentList.Height = H - y;
                        _RecentList.MaximumSize = new Size( W, H - y );
						_RecentList.ResumeLayout( true );

						base.OnLayout( levent );
					}
				}
			}
		}

		public void LoadRecentList( CoreKit.UrlList urls )
		{
			// Suspending both the page and the list lets all cell changes lay out once at the end,
			// where both are resumed.
			this.SuspendLayout();
			_RecentList.SuspendLayout();

			// Clearing first keeps repeated calls from piling up cells.
			this._RecentList.Cells.Clear();

			UrlList mru6;
			{
				UrlList copy;
				copy = urls.Duplicate();
				// Reversal is applied to the duplicate, not to urls. Taking from the front then
				// keeps the last six entries, last one first: for A to H the cells show H, G, F,
				// E, D, C.
				copy.Reverse();
				{
					mru6 = new UrlList();
					{
						foreach ( Url url in copy )
						{
							// The check runs before Add, so up to six entries are kept.
							if (mru6.Count >= 6)
							{
								break;
							}
							mru6.Add( url );
						}
					}
				}
			}

			foreach ( Url url in mru6 )
			{
				ControlCell cell;
				cell = new ControlCell();
                cell.CellStyle = CellStyle.Item;
				// Each cell holds a recent-file open command with its URL as the default argument,
				// and a click also raises URL_Click, which closes the wizard.
				cell.Command = new FileOpenRecentFileCommand();
				cell.Command.DefaultArgument = url;
				cell.Image = ExternalImageManager.Shared.GetSmallImageForExtension( url );
				cell.ToolTipText = url.ToUIString();
                cell.Text = url.ToUIString();
                cell.Cursor = Cursors.Hand;
                cell.OnCellClicked += new EventHandler(URL_Click);

				this._RecentList.Cells.Add( cell );
			}

			// With no URLs, a single disabled placeholder cell appears, with no command or click
			// handler.
			if ( _RecentList.Cells.Count == 0 )
			{
				ControlCell cell;
				cell = new ControlCell();
				cell.CellStyle = CellStyle.Item;
				cell.Text = "(The recent project list is empty)";
				cell.Enabled = false;
				_RecentList.Cells.Add( cell );
			}

			_RecentList.PerformLayout();
			_RecentList.ResumeLayout();
			this.ResumeLayout();
			this.Invalidate( true );
		}

        private void URL_Click(object sender, System.EventArgs e) 
        {
            this.WizardDialog.Close();
        }

		private void _NewButton_Click( object sender, EventArgs e )
		{
			bool ok = false;
			FileNewProjectCommand cmd = new FileNewProjectCommand();
 		    // All four click handlers follow this pattern: route the command with this page as
 		    // both arguments, then close the wizard whenever TryInvoke leaves ok false.
 		    CommandRouter.TryInvoke(this, this, cmd, null, out ok);
			if (!ok)
			{
				this.WizardDialog.Close();
			}

		}

		private void _NewButton_MouseEnter( object sender, EventArgs e )
		{
			// A 5-pixel border in _BorderColor marks the hovered button, and the matching Leave
			// handler restores width 0 and the transparent _ButtonColor. The other three buttons
			// have identical pairs.
			_NewButton.FlatAppearance.BorderSize = 5;
			_NewButton.FlatAppearance.BorderColor = _BorderColor;
		}

		private void _NewButton_MouseLeave( object sender, EventArgs e )
		{
			_NewButton.FlatAppearance.BorderSize = 0;
			_NewButton.FlatAppearance.BorderColor = _ButtonColor;
		}

		private void _OpenButton_Click( object sender, EventArgs e )
		{
			bool ok = false;
			FileOpenCommand cmd = new FileOpenCommand();

			CommandRouter.TryInvoke( this, this, cmd, null, out ok );

			if ( !ok )
			{
				this.WizardDialog.Close();
			}

		}

		private void _OpenButton_MouseEnter( object sender, EventArgs e )
		{
			_OpenButton.FlatAppearance.BorderSize = 5;
			_OpenButton.FlatAppearance.BorderColor = _BorderColor;
		}

		private void _OpenButton_MouseLeave( object sender, EventArgs e )
		{
			_OpenButton.FlatAppearance.BorderSize = 0;
			_OpenButton.FlatAppearance.BorderColor = _ButtonColor;
		}

		private void _AlignButton_Click( object sender, EventArgs e )
		{
			bool ok = false;
			ToolsLaunchAlignCommand cmd = new ToolsLaunchAlignCommand();

			CommandRouter.TryInvoke( this, this, cmd, null, out ok );

			if ( !ok )
			{
				this.WizardDialog.Close();
			}
		}

		private void _AlignButton_MouseEnter( object sender, EventArgs e )
		{
			_AlignButton.FlatAppearance.BorderSize = 5;
			_AlignButton.FlatAppearance.BorderColor = _BorderColor;
		}

		private void _AlignButton_MouseLeave( object sender, EventArgs e )
		{
			_AlignButton.FlatAppearance.BorderSize = 0;
			_AlignButton.FlatAppearance.BorderColor = _ButtonColor;
		}

		private void _TutorialButton_Click( object sender, EventArgs e )
		{
			bool ok = false;
			HelpBrowseVideoTutorialsCommand cmd = new HelpBrowseVideoTutorialsCommand();

			CommandRouter.TryInvoke( this, this, cmd, null, out ok );

			if ( !ok )
			{
				this.WizardDialog.Close();
			}
		}

		private void _TutorialButton_MouseEnter( object sender, EventArgs e )
		{
		    _TutorialButton.FlatAppearance.BorderSize = 5;
			_TutorialButton.FlatAppearance.BorderColor = _BorderColor;
		}

		private void _TutorialButton_MouseLeave( object sender, EventArgs e )
		{
			_TutorialButton.FlatAppearance.BorderSize = 0;
			_TutorialButton.FlatAppearance.BorderColor = _ButtonColor;
		}
	}
}
