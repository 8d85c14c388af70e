/*
 * A container control that draws a header strip, either in a gradient main-heading style or in a
 * divider-line sub-heading style, and shrinks DisplayRectangle so that child controls are laid out
 * below that strip. RecalculatePanelRect is the only place the header bounds are computed, and
 * every change of font, image, style or size calls it. It then forces layout and a repaint, so
 * DisplayRectangle and OnPaint both see the new bounds. Painting uses the renderer of the buddy
 * pane's NavigationBar when there is one, and otherwise a renderer owned by this control. Every
 * request to show the control is filtered through SetVisibleCore, so it appears only while its
 * buddy pane is selected.
 */
namespace SOLNOZO.Eyefinder
{

	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Runtime.CompilerServices;
	using System.ComponentModel;

	/// <summary>
	/// Provides a header control that displays consistently with the
	/// navigation bar and navigation panes.
	/// </summary>
	/// <remarks>
	/// <para>Use the <b>HeaderControl</b> to display an outline of a view, such as folder contents or a naviagion tree.</para>
	/// <para>The HeaderControl works in conjunction with the
	/// <see cref="HeaderControl.BuddyPane"/> property.  Clicking on a
	/// <see cref="NavigationPane"/>  displays the items within that NavigationPane and
	/// the matching header.
	/// 
	/// You may also display other <b>HeaderControl</b>s. To display a second HeaderControl
	/// use the <see cref="HeaderControl.HeaderStyle"/> property to set the <b>HeaderControl</b>
	/// to <b>SubHeading</b>.
	/// </para>
	/// <para>A <b>HeaderControl</b> with a <b>SubHeading</b>
	/// displays a line, not a gradient, above the label and displays a containment frame around
	/// the Client area.
	/// </para></remarks>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(HeaderControl))]
	public class HeaderControl : ContainerControl
	{
		private IEyefinderRenderer renderer = null;             // Renders all of the Header control's visual elements.
		private Font panelFont = null;                          // The display font.
		private Rectangle headerRect = Rectangle.Empty;         // Bounds of the header portion of the control.
		private HeaderStyle headerType = HeaderStyle.MainHeading; // Type of header: Heading (default) or SubHeading.
		private Image panelImage = null;                        // The image to show at the left side of the header.
		private NavigationPane buddyPane = null;                    // Partner NavigationPane.

		/// <summary>
		/// Initializes a <see cref="HeaderControl"/> instance using 
		/// values from the specified structure.
		/// </summary>
		/// <returns>A <see cref="HeaderControl"/> instance, using default values.</returns>
		public HeaderControl()
		{
			// The header font is created before RecalculatePanelRect runs at the end of the
			// constructor, so that method never sees a null font. It is separate from the
			// inherited Font, which only the sub-heading style uses.
			panelFont = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Point);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			RecalculatePanelRect();
		}

		/// <summary>
		/// Overrides <see cref="Control.Dispose(bool)"/> to clean up any resources being used.
		/// </summary>
		/// <param name="disposing">**true** if managed resources should be disposed; otherwise, **false**.</param>
		protected override void Dispose(bool disposing)
		{
			// The image assigned through Image, the header font and the renderer held in the
			// renderer field are all disposed with this control. That field holds either the lazily
			// created default or one passed to SetActiveRenderer. A renderer borrowed from a
			// NavigationBar is never stored here, so it is not disposed.
			if (disposing)
			{
				// Dispose local resources.
				if (panelImage != null)
				{
					panelImage.Dispose();
				}
				if (panelFont != null)
				{
					panelFont.Dispose();
				}
				if (renderer != null)
				{
					renderer.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// A left-to-right rectangle representing the usable portion of the <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>A <b>Rectangle</b> that represents the bounds of the /ClientRectangle/ minus the header area.</value>
		/// <remarks>
		/// /DisplayRectangle/ is the bounds that reserve space for the header of the container control.
		/// The client rectangle is the bounds within the container control that are available for
		/// locating controls. In Windows Forms, the coordinates of the client area are relative to
		/// the upper-left corner of the container and do not include nonclient elements.
		/// </remarks>
		public override Rectangle DisplayRectangle
		{
			get
			{
				// Worked example for MainHeading: the base rectangle is (0,0,200,200) and
				// headerRect is (1,1,198,25), so its Bottom is 26. Inflating gives (1,1,198,198),
				// then Y becomes 1+25=26 and Height becomes 198-25=173, so children start directly
				// under the header and stay inside the one-pixel frame. SubHeading has no inset,
				// so a 19-pixel header gives (0,19,200,181).
				Rectangle rect = base.DisplayRectangle;
				if (headerType == HeaderStyle.MainHeading)
				{
					rect.Inflate(-1, -1);
					rect.Y += (headerRect.Bottom - 1);
					rect.Height -= (headerRect.Bottom - 1);
				}
				else
				{
					rect.Y += (headerRect.Bottom);
					rect.Height -= (headerRect.Bottom);
				}
				return rect;
			}
		}

		/// <summary>
		/// Gets or sets the image to display beside the text displayed on the <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>The <b>Image</b> to display on the control. The default value is **null**.</value>
		/// <remarks>
		/// Assign this property to display a picture similar to the <see cref="NavigationPane"/> picture
		/// next to the text displayed on the HeaderControl.
		/// Typically in an Outlook view, the HeaderControl displays an abstracted or smaller picture
		/// of the pictures shown on the <see cref="NavigationPane"/>.
		/// </remarks>
		[DefaultValue((Image)null)]
		[Description("The image to show in the header.")]
		[Category("Appearance")]
		public Image Image
		{
			get
			{
				return panelImage;
			}
			set
			{
				panelImage = value;
				RecalculatePanelRect();
			}
		}

		private void RecalculatePanelRect()
		{
			// The header always spans the current client width, which is why a resize must call
			// this method. MainHeading insets one pixel for the frame and uses the HeaderFont
			// height plus 5. SubHeading uses the inherited Font height plus 6 and has no inset.
			headerRect = ClientRectangle;
			if (headerType == HeaderStyle.MainHeading)
			{
				headerRect.Inflate(-1, -1);
				headerRect.Height = panelFont.Height + 5;
			}
			else
			{
				headerRect.Height = Font.Height + 6;
			}
			// An image taller than the text area grows the header so that 2 pixels remain above
			// and below it. For example, a 25-pixel header allows images up to 21 pixels, so a
			// 32-pixel image makes the header 36 pixels high. A shorter image leaves the
			// font-based height unchanged.
			if (panelImage != null && panelImage.Height > (headerRect.Height - 4))
			{
				headerRect.Height = panelImage.Height + 4;
			}
			// PerformLayout makes the children re-read DisplayRectangle with the new header
			// bottom, and Invalidate repaints the header. Both calls are needed because nothing
			// else reacts to headerRect changing.
			PerformLayout();
			Invalidate();
		}

		/// <summary>
		/// Gets the renderer used by this control when it is not paired with a <see cref="NavigationBar"/>.
		/// </summary>
		/// <value>The <see cref="IEyefinderRenderer"/> of this control.</value>
		[Browsable(false)]
		public IEyefinderRenderer Renderer
		{
			get
			{
				if (renderer == null)
				{
					renderer = new Office2003Renderer();
				}
				return renderer;
			}
		}

		private IEyefinderRenderer GetActiveRenderer()
		{
			// Using the NavigationBar's renderer keeps this header's look in step with the bar its
			// buddy pane sits in. That renderer also takes precedence over one set through
			// SetActiveRenderer. With no buddy pane, or a pane with any other parent, the control
			// falls back to Renderer.
			if (BuddyPane != null)
			{
				NavigationBar parentNavigationBar = BuddyPane.Parent as NavigationBar;
				if (parentNavigationBar != null)
				{
					return parentNavigationBar.Renderer;
				}
			}
			return Renderer;
		}

		/// <summary>
		/// Gets or sets the display font of the header for <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>The <b>Font</b> used to display text on the header.
		/// The default is Tahoma 12pt Bold.</value>
		[Category("Appearance")]
		[Description("The font to use for drawing the text in the header of the control.")]
		public Font HeaderFont
		{
			get
			{
				return panelFont;
			}
			set
			{
				// The replaced font is disposed here, and the new one is disposed with this control.
				if (panelFont != null && panelFont != value)
				{
					panelFont.Dispose();
				}
				panelFont = value;
				RecalculatePanelRect();
			}
		}

		/// <summary>
		/// Gets or sets the style of the displayed header.  The style may be a main heading or a sub-heading style.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(HeaderStyle), "MainHeading")]
		[Description("Indicates whether the heading will be a main heading or a sub heading.")]
		public HeaderStyle HeaderStyle
		{
			get
			{
				return headerType;
			}
			set
			{
				headerType = value;
				RecalculatePanelRect();
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint"/> event. See <see cref="PaintEventArgs"/> for information.
		/// </summary>
		/// <param name="e">A /PaintEventArgs/ that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			bool isRightToLeft = (RightToLeft == RightToLeft.Yes);
			IEyefinderRenderer activeRenderer = GetActiveRenderer();
			if (headerType == HeaderStyle.MainHeading)
			{
				// Draw the frame around the header control contents.
				activeRenderer.DrawBackground(e.Graphics, ClientRectangle, this.BackColor);

				// Draw the heading bar.
				activeRenderer.DrawHeader(e.Graphics, headerRect, this.Text,
					panelFont, panelImage, isRightToLeft);
			}
			else
			{
				// The sub-heading style draws no background frame, so the whole client area is
				// cleared to BackColor first. The divider and text are then drawn in the inherited
				// Font and ForeColor, not in HeaderFont.
				e.Graphics.Clear(this.BackColor);

				// Draw the divider bar and the header text.
				activeRenderer.DrawDivider(e.Graphics, headerRect, this.Text, this.Font,
					this.ForeColor, isRightToLeft);
			}
		}

		/// <summary>
		/// Clones the specified renderer to give the control a unique appearance that 
		/// differs from the other controls.
		/// </summary>
		/// <param name="renderer">The <see cref="IEyefinderRenderer"/> instance to cole for use by this control.</param>
		/// <exception cref="ArgumentException">
		/// The /renderer/ parameter is **null**.
		/// </exception>
		/// <remarks>
		/// Use this method to give the HeaderControl a unique appearance that
		/// differs from the other Eyefinder controls.
		/// </remarks>
		public void SetActiveRenderer(IEyefinderRenderer renderer)
		{
			if (renderer == null)
			{
				throw new ArgumentException();
			}
			// The replaced renderer is disposed here, and the new one becomes owned by this
			// control, which disposes it in Dispose.
			if (this.renderer != null)
			{
				this.renderer.Dispose();
			}
			this.renderer = renderer;
			Invalidate();
		}

		/// <summary>
		/// Handles the <see cref="Control.SizeChanged"/> event.
		/// </summary>
		/// <param name="e">An <b>EventArgs</b> that contains the event data.</param>
		/// <remarks>
		/// Initiates a paint event to redraw the contents of the control.
		/// Allows the HeaderControl to draw correpondingly when sized.
		/// </remarks>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RecalculatePanelRect();
		}

		/// <summary>
		/// Raises the <see cref="Control.FontChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			RecalculatePanelRect();
		}

		/// <summary>
		/// Gets or sets the text to display in the header area of this <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>A <see cref="System.String"/> that represents the text to display.</value>
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the default size of this <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>A <see cref="System.Drawing.Size"/> that represents the size of this control.</value>
		protected override Size DefaultSize
		{
			get
			{
				return new Size(200, 200);
			}
		}

		/// <summary>
		/// Gets or sets a matching <see cref="NavigationPane"/> for this instance of <see cref="HeaderControl"/>.
		/// </summary>
		/// <value>The <b>NavigationPane</b> to associate with this instance of <see cref="HeaderControl"/>. The default is **null**.</value>
		/// <remarks>
		/// Assign this property to associate the HeaderControl with a NavigationPane so that the
		/// header is only displayed when a <paramref name="BuddyPane"/> is active.
		/// </remarks>
		[DefaultValue((NavigationPane)null)]
		[AmbientValue((NavigationPane)null)]
		[Description("Associates the HeaderControl with a NavigationPane so that the HeaderControl is only displayed when the NavigationPane is active.")]
		[Category("Behavior")]
		public NavigationPane BuddyPane
		{
			get
			{
				return buddyPane;
			}
			set
			{
				// The handler is detached from the old pane before the field is replaced, so that
				// pane no longer changes this control's visibility. The SetVisibleCore call
				// afterwards applies its rule again (a Visible assignment would skip it on a runtime
				// where the value is unchanged), so the control shows or hides at once to match the
				// new pane.
				if (buddyPane != null)
				{
					buddyPane.RemoveStateChangedHandler(new EventHandler(BuddyPane_ActiveChanged));
				}
				buddyPane = value;
				if (buddyPane != null)
				{
					buddyPane.AddStateChangedHandler(new EventHandler(BuddyPane_ActiveChanged));
				}
				SetVisibleCore(true);
			}
		}

		/// <summary>
		/// Provides a way to change the visibility of a control without actually calling
		/// the public <see cref="Control.Show"/> and <see cref="Control.Hide"/> methods.
		/// </summary>
		/// <param name="value">
		/// **true** to make the control visible; otherwise, **false**.
		/// </param>
		protected override void SetVisibleCore(bool value)
		{
			if (BuddyPane != null)
			{
				// A show request passes only if the buddy pane's direct parent is a NavigationBar
				// whose SelectedPane is that pane. A buddy pane with any other parent keeps the
				// control hidden. With no buddy pane the request is used unchanged, and hide
				// requests always pass.
				value = (value && (BuddyPane.Parent is NavigationBar) && (((NavigationBar) BuddyPane.Parent).SelectedPane == BuddyPane));
			}
			base.SetVisibleCore(value);
		}

		private void BuddyPane_ActiveChanged(object sender, EventArgs e)
		{
			// Whenever the buddy pane's state changes, this applies the SetVisibleCore rule again,
			// so the header shows if that pane is now selected and hides otherwise.
			SetVisibleCore(true);
		}

		private static bool enableSuppressMinSize = false;
	}

}
