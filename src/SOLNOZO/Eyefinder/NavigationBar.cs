using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SOLNOZO.Eyefinder
{   
	/// <include file='Documentation/NavigationBar.xml' path='doc/doc[@name="NavigationBarInfo"]/*' />
	[ToolboxBitmap(typeof(NavigationBar))]
	[ DefaultEvent("SelectedPaneChanged"),
	 Designer("SOLNOZO.Eyefinder.Design.NavigationBarDesigner, Eyefinder.Design, " +
	 "Version=1.0.0.0, Culture=neutral, PublicKeyToken=75b7ec17dd7c14c3")]
	public partial class NavigationBar : ContainerControl
	{
		#region ControlBase

		#region Methods
		
		/// <include file='Documentation/NavigationBar.xml' path='doc/doc[@name="Dispose2"]/*' />
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				headerFont.Dispose();
				paneFont.Dispose();

				// remove tooltip notification handler
				tipManager.GetToolTip -= new AlertWindows.TooltipHost.TooltipTextProvider(GetToolTip);

				// dispose the tooltip manager
				tipManager.Dispose();

				// always call the renderer dispose method before dereferencing it
				renderer.Dispose();
				
				contextMenu.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Called when a ToolTip needs to be displayed.
		/// </summary>
		/// <param name="pos">Position of the mouse cursor.</param>
		private string GetToolTip(Point pos)
		{
			// show tooltip for configure buttons button
			if(actionsButtonRect.Contains(pos) && DrawActionsButton) 
				return EyefinderLanguage.ConfigureButtonsText;

			// get the pane under the mouse cursor
			NavigationPane pane = GetPaneAt(pos.X, pos.Y);
			
			// make sure it exists and is drawn as a footer button
			if(pane != null && pane.isFooter)
			{
				// return the text representation of the tooltip
				return pane.Text;
			}
			
			return "";
		}
		#endregion

		#endregion

		#region Public Properties
		[Browsable(false)]
		public Rectangle GripperBounds
		{
			get { return gripperBounds; }
		}

		/// <summary>
		/// Gets or sets whether the actions button is drawn.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether the actions button is drawn.")]
		[DefaultValue(true)]
		public bool DrawActionsButton
		{
			get{return drawactionsbutton;}
			set
			{
				drawactionsbutton = value;
				this.RefreshLayout();
			}
		}

		/// <summary>
		/// Gets or sets whether a gripper is drawn that allows the user to change the ShowPanes property visually.
		/// </summary>
		[Category("Appearance")]
		[Description("Indicates whether a gripper is drawn that allows the user to change the ShowPanes property visually.")]
		[DefaultValue(true)]
		public bool DrawGripper
		{
			get{return drawGripper;}
			set
			{
				drawGripper = value;
				this.RefreshLayout();
			}
		}
		
		[Browsable(false)]
		public IEyefinderRenderer Renderer
		{
			get{return renderer;}
		}

		/// <summary>
		/// Gets or sets the font to use for drawing the text in the header of the control.
		/// </summary>
		[Category("Appearance")]
		[Description("The font to use for drawing the text in the header of the control.")]
		public Font HeaderFont
		{
			get{return headerFont;}
			set
			{
				headerFont = value;
				this.RefreshLayout();
			}
		}

		/// <summary>
		/// Gets or sets the font to use for drawing the text on the 
		/// buttons that represent navigation panes.
		/// </summary>
		[Category("Appearance")]
		[Description("The font to use for drawing the text on the buttons that represent navigation panes.")]
		public Font PaneFont
		{
			get{return paneFont;}
			set
			{
				paneFont = value;
				this.RefreshLayout();
			}
		}

		protected override bool ProcessMnemonic(char charCode)
		{
			// check to see if any of the pane buttons display
			// the mnemonic in their text
			foreach(NavigationPane pane in Controls)
			{
				if(pane.Listed && IsMnemonic(charCode, pane.Text))
				{
					this.SelectedPane = pane;
					return true;
				}
			}

			// let base ContainerControl handle the mnemonics
			return base.ProcessMnemonic(charCode);

		}
		
		/// <summary>
		/// Gets or sets the selected navigation pane.
		/// </summary>
		/// <value>
		/// <para>
		/// The <see cref="SelectedPane"/> property indicates which
		/// <see cref="NavigationPane"/> is displayed in the main pane 
		/// area of the navigation bar control.
		/// </para>
		/// <para>
		/// At design time you can click a navigation pane at design time to
		/// make it the selected pane.
		/// </para>
		/// </value>
		/// <exception cref="ArgumentException">
		/// The specified pane is not a child of this control's Controls collection.
		/// </exception>
		[Browsable(false)]
		public NavigationPane SelectedPane
		{
			get
			{
				return selectedPane;
			}
			set
			{
				if (value != null && !Controls.Contains(value))
				{
					throw new ArgumentException("Specified pane does not belong to the Controls collection.");
				}

				// create event argument
				CancelEventArgs cancelArgs = new CancelEventArgs();

				// raise changing event
				this.OnSelectedPaneChanging(cancelArgs);

				// if the event was cancelled then return
				if (cancelArgs.Cancel)
				{
					return;
				}

				// set private member to new value
				selectedPane = value;

				// force a redraw
				RefreshLayout();

				// fire off the "does not bubble" event
				this.OnSelectedPaneChanged(EventArgs.Empty);

				// notify all children
				foreach(NavigationPane pane in Controls)
				{
					pane.RaiseStateChanged(EventArgs.Empty);
				}
			}
		}
		
		protected virtual void OnSelectedPaneChanged(EventArgs e)
		{
			if(SelectedPaneChanged != null) SelectedPaneChanged(this, e);
		}
		protected virtual void OnSelectedPaneChanging(CancelEventArgs e)
		{
			if(SelectedPaneChanging != null) SelectedPaneChanging(this, e);
		}
		
		/// <summary>
		/// Gets or sets the number of panes shown in the main area of the control.
		/// </summary>
		[DefaultValue(0), 
		 Category("Appearance"), 
		 Description("Indicates how many panes to show in the main area of the control.")]
		public int ShowPanes
		{
			get{return showPanes;}
			set
			{
				if(value < 0 || value > CountListedPanes()) 
				{
					throw new System.ArgumentException();
				}

				showPanes = value;

				this.PerformLayout();
			}
		}

		/// <summary>
		/// Gets or sets which edge of the parent container a control is docked to.
		/// </summary>
		/// <value>
		/// One of the <see cref="DockStyle"/> values. The default is <see cref="DockStyle.Left"/>.
		/// </value>
		[DefaultValue(typeof(DockStyle), "Left")]
		public override DockStyle Dock
		{
			get{return base.Dock;}
			set{base.Dock = value;}
		}
		#endregion

		#region Hidden Public Properties


		/// <override/>
		[Browsable(false)]
		public override Color ForeColor
		{
			get{return base.ForeColor;}
			set{base.ForeColor = value;}
		}
		/// <override/>
		[Browsable(false)]
		public override Image BackgroundImage
		{
			get{return base.BackgroundImage;}
			set{base.BackgroundImage = value;}
		}
		/// <override/>
		[Browsable(false)]
		public override string Text
		{
			get{return base.Text;}
			set{base.Text = value;}
		}
		/// <override/>
		[Browsable(false)]
		public override Cursor Cursor
		{
			get{return base.Cursor;}
			set{base.Cursor = value;}
		}

		#endregion

		#region Eyefinder

		#region Events

		public event EventHandler ShowNavigationPaneOptions;
		
		/// <summary>
		/// Occurs whenever the selected navigation pane has changed.
		/// </summary>
		public event EventHandler SelectedPaneChanged;
		/// <summary>
		/// Occurs whenever the selected navigation pane is about to chage.
		/// </summary>
		public event CancelEventHandler SelectedPaneChanging;

		#endregion

		#region Private Members

		private IEyefinderRenderer renderer = null;
		private bool mouseover = false;
		private bool mousedown = false;
		private bool drawactionsbutton = true;
		private int showPanes = 0;
		private bool dragsizing = false;
		private Font headerFont;
		private Font paneFont;
		private NavigationPane hotPane;
		private IntPtr hookHandle = IntPtr.Zero;
		private ContextMenu contextMenu;
		private Hashtable wndprocs;
		private Rectangle headerRect;
		private Rectangle panesRect;
		private Rectangle gripperBounds;
		private Rectangle actionsButtonRect;
		private NavigationPane selectedPane;
		private int firstOverflowIndex = -1;
		private bool skippingLayout = false;
		internal int CountListedPanes()
		{
			int c = 0;
			
			// count all navigationpanes that are supposed to display
			foreach(Control child in Controls)
			{
				if(child is NavigationPane && ((NavigationPane)child).Listed)
				{
					c++;
				}
			}

			// return number of listed panes
			return c;
		}

		private bool drawGripper = true;
		#endregion

		#region Methods

		/// <summary>
		/// Construct a new instance of a <see cref="NavigationBar"/> control.
		/// </summary>
		public NavigationBar()
		{
			headerFont = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point);
			paneFont = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point);
			this.Dock = DockStyle.Left;
			
			// set renderer
			renderer = new Office2003Renderer();

			// set styles
			SetStyle(
				ControlStyles.DoubleBuffer | 
				ControlStyles.AllPaintingInWmPaint | 
				ControlStyles.ResizeRedraw, 
				true );

			// create tip manager
			tipManager = new AlertWindows.TooltipHost(this);

			// turn off auto popup
			tipManager.AutoPopEnabled = false;
			
			// add get tooltip handler
			tipManager.GetToolTip += new AlertWindows.TooltipHost.TooltipTextProvider(GetToolTip);

			contextMenu = new ContextMenu();
			wndprocs = new Hashtable();
		}
		
		public void SetActiveRenderer(IEyefinderRenderer renderer)
		{
			if(renderer == null) throw new ArgumentException();
			
			// dispose of current resourse
			this.renderer.Dispose();

			// set new renderer
			this.renderer = renderer;

			// repaint
			this.Invalidate();
		}
		
		
		/// <summary>
		/// Returns the pane at the specified of coordinates or null if there is no pane
		/// located at that position.
		/// </summary>
		/// <param name="x">X-coordinate</param>
		/// <param name="y">Y-coordinate</param>
		/// <returns>Returns the <see cref="NavigationPane"/> at the specified coordinates.</returns>
		public NavigationPane GetPaneAt(int x, int y)
		{
			foreach(Control c in Controls)
			{
				NavigationPane pane = (NavigationPane)c;
				
				if(pane.paneBounds.X >= 0 && pane.Listed && pane.paneBounds.Contains(x,y))
				{
					return pane;
				}
			}
			return null;
		}

		#endregion

		#region Inherited

		protected override ControlCollection CreateControlsInstance()
		{
			return new NavigationPaneCollection( this );
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			bool rtl = this.RightToLeft == RightToLeft.Yes;

			// draw background
			renderer.DrawBackground(e.Graphics, this.ClientRectangle, this.BackColor);

			if(SelectedPane != null && this.headerRect != Rectangle.Empty)
			{
				renderer.DrawHeader(e.Graphics, headerRect, SelectedPane.Text, headerFont, null, rtl);
			}

			if(this.panesRect != Rectangle.Empty)
			{
				renderer.DrawContentPaneBackground(e.Graphics, panesRect, DrawItemState.None);
			}
			
			// draw chevron pane background
			if(drawactionsbutton)
			{
				// default state for chevron
				DrawItemState cState = DrawItemState.None;

				// determine state
				if(mouseover)
				{
					cState |= DrawItemState.HotLight;
					if(mousedown) cState |= DrawItemState.Selected;
				}

				if(cState != DrawItemState.None)
				{
					renderer.DrawFooterPaneBackground(e.Graphics, this.actionsButtonRect, cState);
				}
			}
			
			// draw footers
			foreach (Control child in Controls)
			{
				NavigationPane pane = (NavigationPane)child;

				// make sure pane is displayed and has bounds
				if(pane.Listed && pane.paneBounds != Rectangle.Empty)
				{
					Rectangle paneRect = pane.paneBounds;

					// make sure the pane is not hidden
					if(paneRect.X >= 0)
					{
						// determine if footer should be drawn active or normal mode
						DrawItemState state = DrawItemState.None;

						if(hotPane == pane)
						{
							state |= DrawItemState.HotLight;
						}
				
						if(mousedown && hotPane == pane)
						{
							state |= DrawItemState.Selected;
						}

						if(SelectedPane == pane)
						{
							state |= DrawItemState.Checked;
						}

						if(!pane.Enabled)
						{
							state |= DrawItemState.Disabled;
						}

						// determine if to draw footer as a pane or a button
						if(pane.isFooter == false)
						{
							renderer.DrawContentPaneBackground(e.Graphics, pane.paneBounds, state);
							renderer.DrawContentPane(e.Graphics, pane.paneBounds, state, pane, paneFont, rtl);
						}
						else
						{
							// draw as a button
							renderer.DrawFooterPaneBackground(e.Graphics, pane.paneBounds, state);
							renderer.DrawFooterPane(e.Graphics, pane.paneBounds, state, pane, paneFont);
						
						}
					}
				}
			}
			
			// draw gripper
			if(this.DrawGripper)
			{
				renderer.DrawGripper(e.Graphics, this.gripperBounds);
			}
			
			if(drawactionsbutton)
			{
				renderer.DrawChevron(e.Graphics, this.actionsButtonRect, this.ForeColor);
			}
		}
		
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if(!skippingLayout)
			{
				RefreshLayout();
			}
		}

		internal void RefreshLayout()
		{
			// update bounds

			if(!IsHandleCreated) return;

			// get number of listed panes
			int paneTotal = CountListedPanes();
			this.firstOverflowIndex = -1;
			
			// force creation of all child handles
			foreach(Control child in this.Controls)
			{
				IntPtr p = child.Handle;
			}

			try
			{
				// measure out all the bounds
				Rectangle bounds = this.ClientRectangle;
				bounds.Inflate(-1,-1);
				this.headerRect = bounds;

				headerRect.Height = headerFont.Height + 5;

				// figure out maximum image sizes
				int maxLargeHeight = 16;
				int maxSmallWidth = 16;

				// iterate through the children
				foreach(Control child in Controls)
				{
					// cast into a navigation pane
					NavigationPane pane = (NavigationPane)child;

					// make sure the large image exists and is the largest
					if(pane.LargeImage != null && pane.LargeImage.Height > maxLargeHeight)
					{
						maxLargeHeight = pane.LargeImage.Height;
					}

					// make sure the small image exists and is the largest
					if(pane.SmallImage != null && pane.SmallImage.Width > maxSmallWidth)
					{
						maxSmallWidth = pane.SmallImage.Width;
					}
				}
				// add border and margin
				maxLargeHeight += 8;
				maxSmallWidth += 6;

				this.panesRect = bounds;
				this.panesRect.Y = bounds.Bottom - maxLargeHeight;
				this.panesRect.Height = maxLargeHeight;

				// chevron bounds
				this.actionsButtonRect = panesRect;
				this.actionsButtonRect.Y += 1;
				this.actionsButtonRect.Height -= 1;
				this.actionsButtonRect.X = actionsButtonRect.Right-18;
				this.actionsButtonRect.Width = 18;

				int visibleLargePanes = this.ShowPanes + 1;
				int smallCount = paneTotal - ShowPanes;

				int paneIndex = 1;
				for(int i = Controls.Count-1; i >= 0; --i)
				{
					NavigationPane pane = (NavigationPane)Controls[i];
					
					if(pane.Listed)
					{
						Rectangle r;
						if(paneIndex <= ShowPanes)
						{	
							r = bounds;
							r.Y = bounds.Bottom - (maxLargeHeight * visibleLargePanes);
							r.Height=maxLargeHeight;

							pane.isFooter = false;

							// decrease the number of large panes left to draw
							visibleLargePanes--;
						}
						else
						{
							r = panesRect;

							r.Y += 1;
							r.Height -= 1;

							r.X = bounds.Right - (maxSmallWidth*smallCount) - actionsButtonRect.Width;
					
							if(!this.drawactionsbutton)
							{
								r.X += this.actionsButtonRect.Width;
							}

							r.Width = maxSmallWidth;

							pane.isFooter = true;

							// decrease the number of small panes left to draw
							smallCount--;

							if(r.Left < 0)
							{
								this.firstOverflowIndex = i;
							}
						}

						pane.paneBounds = r;
						paneIndex++;
					}

				}
				int gripperHeight = DrawGripper ? 6 : 0;

				// gripper bounds
				this.gripperBounds = bounds;
				this.gripperBounds.Y = bounds.Bottom - (maxLargeHeight * (ShowPanes + 1)) - gripperHeight;
				this.gripperBounds.Height = gripperHeight;
				
				
				Rectangle pr = bounds;

				pr.Y = this.headerRect.Bottom;
				pr.Height = this.gripperBounds.Top - this.headerRect.Bottom;

				if(pr.Height < 0) pr.Height = 0;

				this.skippingLayout = true;
				foreach(Control child in Controls)
				{
					child.Visible = child == this.SelectedPane;
					child.Bounds = pr;

				}
			}
			finally
			{
				this.skippingLayout = false;
			}
			
			// repaint
			this.Invalidate();
		}
		

	
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(this.dragsizing)
			{
				float hfp = (ClientRectangle.Height - e.Y);
				hfp -= this.panesRect.Height;
				hfp /= panesRect.Height;

				// get floating point remainder
				double fpr = hfp - (int)hfp;
				
				// round
				if(fpr >= 0.5)
				{
					hfp = (float)Math.Ceiling(hfp);
				}
				else
				{
					hfp = (float)Math.Floor(hfp);
				}

				int c = (int)hfp;

				if(c < 0)
				{
					c = 0;
				}

				if(c > CountListedPanes())
				{
					c = CountListedPanes();
				}
				ShowPanes = c;
				return;
			}

			// get the pane os the current mouse location (maybe null)
			NavigationPane p = GetPaneAt(e.X, e.Y);
			
			// is this pane disabled?
			if(p != null && p.Enabled == false)
			{
				p = null;
			}

			// has to location changed?
			if(p != hotPane)
			{
				// yes, so force a repaint of the location the mouse has been on
				if(hotPane != null) InvalidatePane(hotPane);
				
				// save new hot location
				hotPane = p;

				// repaint the new location that the mouse enters
				if(hotPane != null) InvalidatePane(hotPane);
			}


			if(drawactionsbutton)
			{
				// get actions button state
				bool actions = actionsButtonRect.Contains(e.X, e.Y);

				// has the actions button state changed
				if(actions != mouseover)
				{
					// save new state
					mouseover = actions;

					// create clip rect
					Rectangle r = actionsButtonRect;

					// inflate a little to erase 3d border
					r.Inflate(2,2);

					// update
					Invalidate(r);
				}
			}

			

			// determine mouse cursor style
			if(DrawGripper && gripperBounds.Contains(e.X, e.Y))
			{
				this.Cursor = Cursors.SizeNS;
			}
			else
			{
				if(hotPane != null || mouseover)
				{
					this.Cursor = Cursors.Hand;
				}
				else
				{
					this.Cursor = Cursors.Default;
				}
			}
			
			// let base handle
			base.OnMouseMove (e);
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(hotPane != null)
			{
				mousedown = true;
				InvalidatePane(hotPane);
			}

			if(mouseover && actionsButtonRect.Contains(e.X, e.Y))
			{
				// raise MouseDown first, so that the tooltip host hides the tip before the menu's loop runs
				base.OnMouseDown(e);

				// show overflow menu
				ShowMoreNavigationButtons(new Point(actionsButtonRect.Right, actionsButtonRect.Y + actionsButtonRect.Height/2));
				return;
			}
			else if(gripperBounds.Contains(e.X, e.Y)) 
			{
				this.dragsizing = true;
			}
			
			// call base
			base.OnMouseDown (e);
		}


		private void PopulateContextMenuItems(ContextMenu contextMenu)
		{
			if(firstOverflowIndex == -1) return;

			bool seperator = true;
			// fill in the remaining panes
			for(int i = firstOverflowIndex; i < this.Controls.Count; ++i)
			{
				if(this.Controls[i] is NavigationPane)
				{
					NavigationPane pane = (NavigationPane)this.Controls[i];
					if(pane.Listed)
					{
						Rectangle r = pane.paneBounds;

						if(r.X < 0)
						{
							// its not visible
							PaneMenuItem item = new PaneMenuItem(this);
							item.Text = pane.Text;
							item.TargetPane = pane;
							item.IsOverflowItem = true;
							item.Enabled = pane.Enabled;
							item.Click += new EventHandler(NavigationButton_Click);

							// add seperator
							if(seperator)
							{
								contextMenu.MenuItems.Add(new OwnerDrawMenuItem(this, "-"));
								seperator = false;
							}

							// add item to menu
							contextMenu.MenuItems.Add(item);
							if(pane.SmallImage != null)
							{
								item.MenuImage = new Bitmap(pane.SmallImage, new Size(16,16));
							}
							else if(pane.LargeImage != null)
							{
								item.MenuImage = new Bitmap(pane.LargeImage, new Size(16,16));
							}	
						}	
					}

				}

			}
		}
		private void ShowMoreNavigationButtons(Point pos)
		{
			Rectangle r = actionsButtonRect;
			
			// inflate a little to erase 3d border
			r.Inflate(2,2);

			// set pane state
			mousedown = true;

			// erase 3d border
			Invalidate(r);

			// load resources
			Image uparrow = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SOLNOZO.Eyefinder.Resources.uparrow.gif"));
			Image downarrow = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("SOLNOZO.Eyefinder.Resources.downarrow.gif"));
			
			// dispose the last showing's items and their images, and clear all existing contents
			for(int i = contextMenu.MenuItems.Count - 1; i >= 0; --i)
			{
				contextMenu.MenuItems[i].Dispose();
			}
			contextMenu.MenuItems.Clear();
			
			OwnerDrawMenuItem more = new OwnerDrawMenuItem(this, EyefinderLanguage.MoreButtonsText);
			more.MenuImage = uparrow;
			more.Enabled = ShowPanes < CountListedPanes();
			more.Click += new EventHandler(ShowMoreButton_Click);
			
			OwnerDrawMenuItem less = new OwnerDrawMenuItem(this, EyefinderLanguage.FewerButtonsText);
			less.MenuImage = downarrow;
			less.Enabled = ShowPanes > 0 ;
			less.Click += new EventHandler(ShowLessButton_Click);
			OwnerDrawMenuItem options = new OwnerDrawMenuItem(this, EyefinderLanguage.PaneOptionsText);
			options.Click +=new EventHandler(ShowNavigationPaneOptionsButton_Click);

			OwnerDrawMenuItem addRemove = new OwnerDrawMenuItem(this, EyefinderLanguage.AddRemoveButtonsText);
			
			
			// fill in the menu items
			contextMenu.MenuItems.AddRange
				(
				new MenuItem[]{
								  more,
								  less,
								  options,
								  addRemove
							  });
			
			// fill in overflow
			PopulateContextMenuItems(contextMenu);

			// iterate through the Navigation Panes
			for(int i = Controls.Count - 1; i >= 0; --i)
			{
				if(Controls[i] is NavigationPane)
				{
					NavigationPane pane = (NavigationPane)Controls[i];
					PaneMenuItem item = new PaneMenuItem(this);
					item.Text = pane.Text;
					item.TargetPane = pane;
					item.Checked = pane.Listed;
					item.Click += new EventHandler(DisplayButton_Click);
					addRemove.MenuItems.Add(item);
					if(pane.SmallImage != null)
					{
						item.MenuImage = new Bitmap(pane.SmallImage, new Size(16,16));
					}
					else if(pane.LargeImage != null)
					{
						item.MenuImage = new Bitmap(pane.LargeImage, new Size(16,16));
					}
				}
			}

			// display context menu
			NativeMethods.HookCallback theDelegate = new NativeMethods.HookCallback( OnMenu );
			this.hookHandle = NativeMethods.SetWindowsHookEx(WH_CALLWNDPROC, theDelegate, IntPtr.Zero, NativeMethods.GetWindowThreadProcessId(this.Handle, 0));
			contextMenu.Show(this, pos);
			if(this.hookHandle != IntPtr.Zero) NativeMethods.UnhookWindowsHookEx(this.hookHandle);
			GC.KeepAlive(theDelegate);
			uparrow.Dispose();
			downarrow.Dispose();
			
			// set mouse button state
			mousedown = false;
			mouseover = false;

			// erase 3d border
			Invalidate(r);	
		}

		private int OnMenu(int code, IntPtr wParam, ref NativeMethods.CallWndProcData m)
		{
			if(code == 0)
			{
				switch(m.Message)
				{
					case WM_CREATE:
						StringBuilder name = new StringBuilder(100);
						NativeMethods.GetClassName(m.Window, name, name.Capacity);
						string cls = name.ToString();
						if(cls=="#32768")
						{
							// popup menu
							NonClientPainter hook = new NonClientPainter(Renderer, 23, this.RightToLeft == RightToLeft.Yes);
							hook.AssignHandle(m.Window);
							wndprocs[m.Window.ToInt32()] = hook;
						}

						break;
					case WM_DESTROY:
						NonClientPainter prevHook = (NonClientPainter)wndprocs[m.Window.ToInt32()];
						if(prevHook != null) prevHook.ReleaseHandle();
						wndprocs.Remove(m.Window.ToInt32());
						break;
				}
			}
			return NativeMethods.CallNextHookEx(hookHandle, code, wParam, ref m);
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// set dragging mode off
			dragsizing = false;

			if(mousedown)
			{
				if(hotPane != null) 
				{
					// set back to normal
					mousedown = false;
					
					// repaint
					InvalidatePane(hotPane);

					// update the selected pane
					SelectedPane = hotPane;
				}
			}

			base.OnMouseUp (e);
		}
		protected override void OnMouseLeave(EventArgs e)
		{
			
			// set back to arrow mouse pointer
			this.Cursor = Cursors.Default;
			
			// is the mouse over a footer button?
			if(hotPane != null)
			{
				// footer button should no longer be hot
				InvalidatePane(hotPane);
				hotPane = null;
			}

			if(mouseover != false && mousedown == false)
			{
				// set hot location state to none
				mouseover = false;

				// create Rect2D
				Rectangle hotLocationR2D = actionsButtonRect;

				// inflate to get clip region
				hotLocationR2D.Inflate(2,2);

				// update
				this.Invalidate(hotLocationR2D);
			}

			// set state to no mouse buttons are down
			mousedown = false;
			base.OnMouseLeave(e);
		}

		#endregion

		#region Helpers
		internal NavigationPane GetFirstPane()
		{
			if(Controls.Count == 0) return null;

			return (NavigationPane)Controls[0];
		}
		internal void InvalidatePane(NavigationPane pane)
		{
			
			// create rect2 d
			Rectangle r2d = pane.paneBounds;

			// inflate to get clip region
			r2d.Inflate(2,2);

			// update
			this.Invalidate(r2d);
		}
		#endregion

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			RefreshLayout();
		}

		#region Tool Tips
		private AlertWindows.TooltipHost tipManager;
		#endregion

		#region Overflow Context Menu
		partial class OwnerDrawMenuItem : System.Windows.Forms.MenuItem
		{
			#region Fields
			public Image MenuImage;
			#endregion
			NavigationBar nbar;
			public OwnerDrawMenuItem( NavigationBar navigationBar)
			{
				this.nbar = navigationBar;
				this.OwnerDraw = true;
				
			}
			public OwnerDrawMenuItem(NavigationBar navigationBar, string text) : base(text)
			{
				this.nbar = navigationBar;
				this.OwnerDraw = true;
			}
			protected override void Dispose(bool disposing)
			{
				if(disposing && MenuImage != null)
				{
					MenuImage.Dispose();
				}
				base.Dispose(disposing);
			}

			/// <summary>
			/// Creates the format that measures and draws an item's text with its &amp; hot-key shown.
			/// </summary>
			private StringFormat CreateHotkeyStringFormat()
			{
				StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				sf.LineAlignment = StringAlignment.Center;
				if(nbar.RightToLeft == RightToLeft.Yes)
				{
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}
				return sf;
			}

			protected override void OnMeasureItem(MeasureItemEventArgs e)
			{
				if(this.Text == "-")
				{
					e.ItemWidth = 4;
					e.ItemHeight = 4;
					return;
				}
				Size size;
				using(StringFormat sf = CreateHotkeyStringFormat())
				{
					 size = Size.Ceiling(e.Graphics.MeasureString(this.Text, nbar.Font, Int32.MaxValue, sf));
				}

				size.Width += 31;
				size.Height = Math.Max(23, size.Height);

				e.ItemWidth = size.Width;
				e.ItemHeight = size.Height;
			}

			protected override void OnDrawItem(DrawItemEventArgs e)
			{
				using(StringFormat sf = CreateHotkeyStringFormat())
				{
					
					if(this.Text != "-")
					{
						nbar.Renderer.DrawMenuItem(e.Graphics, e.Bounds, nbar.Font, Text, MenuImage, e.State, 31, sf, nbar.RightToLeft == RightToLeft.Yes); 
						
					}
					else
					{
						nbar.Renderer.DrawMenuSeparator(e.Graphics, e.Bounds, e.State, 31, nbar.RightToLeft == RightToLeft.Yes); 
					}
				}
			}
		}

		class PaneMenuItem : OwnerDrawMenuItem
		{
			public NavigationPane TargetPane;
			public bool IsOverflowItem = false;

			public PaneMenuItem(NavigationBar navigationBar) : base(navigationBar)
			{}
		}
		#endregion

		#region Event Handling

		protected virtual void OnShowNavigationPaneOptions(EventArgs e)
		{
			if(ShowNavigationPaneOptions != null) ShowNavigationPaneOptions(this, e);
		}

		private void ShowMoreButton_Click(object sender, EventArgs e)
		{
			this.ShowPanes++;
		}

		private void ShowLessButton_Click(object sender, EventArgs e)
		{
			this.ShowPanes--;
		}

		private void ShowNavigationPaneOptionsButton_Click(object sender, EventArgs e)
		{
			OnShowNavigationPaneOptions(EventArgs.Empty);
		}

		private void DisplayButton_Click(object sender, EventArgs e)
		{
			PaneMenuItem item = (PaneMenuItem)sender;
			
			item.TargetPane.Listed = !item.TargetPane.Listed;
        }

		private void NavigationButton_Click(object sender, EventArgs e)
		{
			PaneMenuItem item = (PaneMenuItem)sender;
			this.SelectedPane = item.TargetPane;
		}
		#endregion

		#region UnManaged Code

		const int WM_CREATE = 0x0001;
		const int WM_DESTROY = 0x0002;
		const int WH_CALLWNDPROC = 4;

		#endregion

		#endregion
	}
}
