/*
 * Draws one alert's image, header, body text, command buttons and close button, and turns mouse
 * input into activate and close requests on the alert. LayoutAlert runs whenever the control is
 * resized or the alert raises its layout event; it fills the bounds fields and each command's
 * Bounds, and painting and hit-testing read those results. Mouse moves keep two pieces of state
 * current: the command under the pointer (ActiveCommand) and whether the pointer is over the
 * activatable text (fHover). Mouse down and up then use them to show pressed buttons and to choose
 * which request to send.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using AlertWindows;

namespace SOLNOZO.Eyefinder.Alerts
{
	[ToolboxItem(false)]
	public partial class AlertDisplay : Control
	{
		Alert fAlert;
		IEyefinderRenderer fRenderer;
		TooltipHost fHelp;
		bool fHover, fCommandPressed;
		/// <summary>
		/// fTextBounds is the union of header and content when the alert supports activation, and
		/// Empty otherwise; it is the area that hover-tracks and activates on click.
		/// </summary>
		Rectangle fTextBounds, fImageBounds, fHeaderBounds, fContentBounds;
		/// <summary>
		/// fCloseCommand exists only when the alert allowed closing at construction, and it is kept
		/// apart from the alert's own command list.
		/// </summary>
		AlertCommand fActiveCommand, fCloseCommand;
		Color fNormalColor = SystemColors.WindowText, fHoverColor = Color.FromArgb(0, 61, 178);

		#region Initialization

		protected internal AlertDisplay(Alert alert, IEyefinderRenderer renderer)
		{
			if (alert == null || renderer == null)
				throw new ArgumentNullException();
			SetStyle(
				ControlStyles.DoubleBuffer |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.ResizeRedraw |
			ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			fAlert = alert;
			// The subscription keeps the layout current when the header, text, image or activation
			// support change; Dispose removes the handler.
			alert.AddLayoutChangedHandler(new EventHandler(OnAlertRequestLayout));
			fRenderer = renderer;
			fHelp = new TooltipHost(this);
			fHelp.AutoPopEnabled = false;
			fHelp.GetToolTip += new TooltipHost.TooltipTextProvider(OnFetchCommandHelp);
			// Create the built-in close command, if the alert can be closed
			if (alert.AllowClose)
			{
				// We need an image to use with the close verb. Create a simple
				// one based on the current system colors.
				Bitmap closeimage = new Bitmap(16, 16);
				// The 16x16 bitmap gets an X drawn in the control text colour; this control owns
				// it and disposes it in Dispose.
				using (Graphics g = Graphics.FromImage(closeimage))
					using (Pen p = new Pen(SystemColors.ControlText, 1))
					{
						g.DrawLine(p, 5, 5, 11, 11);
						g.DrawLine(p, 5, 11, 11, 5);
					}
				fCloseCommand = new AlertCommand(EyefinderLanguage.CloseAlertText, closeimage);
			}
		}

		#endregion

		#region Overridable methods

		/// <summary>
		/// Both font factories return a new Font that OnPaint disposes after drawing; the text is
		/// underlined while the pointer is over it.
		/// </summary>
		protected virtual Font CreateHeaderFont()
		{
			if (fHover)
				return new Font(Font, FontStyle.Bold | FontStyle.Underline);
			return new Font(Font, FontStyle.Bold);
		}

		protected virtual Font CreateNormalFont()
		{
			if (fHover)
				return new Font(Font, FontStyle.Underline);
			return new Font(Font, FontStyle.Regular);
		}

		#endregion

		/// <summary>
		/// Clears the pressed look, then chooses one action in priority order. A left release over
		/// the close button closes; over the activatable text it activates without a command; over
		/// a command it activates with that command. Anything else goes to the base handler. fHover
		/// and ActiveCommand come from the last mouse move.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (fCommandPressed)
			{
				fCommandPressed = false;
				if (ActiveCommand != null)
					Invalidate(ActiveCommand.Bounds);
			}
			if (e.Button == MouseButtons.Left && fCloseCommand != null &&
				ActiveCommand == fCloseCommand)
				fAlert.RequestClose();
			else if (e.Button == MouseButtons.Left && fAlert.SupportsActivation && fHover)
				fAlert.RequestActivate();
			else if (e.Button == MouseButtons.Left && fAlert.SupportsActivation && ActiveCommand != null)
				fAlert.RequestActivate(ActiveCommand);
			else
				base.OnMouseUp(e);
		}

		/// <summary>
		/// The header is kept on one line with NoWrap while the body wraps inside fContentBounds,
		/// and both are trimmed with an ellipsis. Commands with Empty bounds are skipped, and each
		/// button is drawn hot when it is under the pointer and also selected while pressed.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush brush = new SolidBrush(fHover ? HoverColor : NormalColor))
			{
				using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
				{
					format.FormatFlags = StringFormatFlags.NoWrap;
					if (RightToLeft == RightToLeft.Yes)
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					format.Trimming = StringTrimming.EllipsisCharacter;
					using (Font headerfont = CreateHeaderFont())
						e.Graphics.DrawString(fAlert.Header, headerfont, brush, fHeaderBounds, format);
				}
				using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
				{
					if (RightToLeft == RightToLeft.Yes)
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
					format.Trimming = StringTrimming.EllipsisCharacter;
					using (Font font = CreateNormalFont())
						e.Graphics.DrawString(fAlert.Text, font, brush, fContentBounds, format);
				}
			}
			// fImageBounds was sized from the image itself, so the image is drawn whole and
			// unscaled.
			if (fAlert.Image != null)
				e.Graphics.DrawImage(fAlert.Image, fImageBounds, 0, 0,
					fAlert.Image.Width, fAlert.Image.Height, GraphicsUnit.Pixel);
			DrawItemState state;
			foreach (AlertCommand command in fAlert.Commands)
				if (command.Bounds != Rectangle.Empty)
				{
					state = DrawItemState.None;
					if (ActiveCommand == command)
						state |= DrawItemState.HotLight;
					if (fCommandPressed && ActiveCommand == command)
						state |= DrawItemState.Selected;
					fRenderer.DrawAlertCommand(e.Graphics, command.Bounds, Font, command.Text, command.Image, state);
				}
			if (fCloseCommand != null)
			{
				state = DrawItemState.None;
				if (ActiveCommand == fCloseCommand)
					state |= DrawItemState.HotLight;
				if (fCommandPressed && ActiveCommand == fCloseCommand)
					state |= DrawItemState.Selected;
				fRenderer.DrawAlertCommand(e.Graphics, fCloseCommand.Bounds, Font, fCloseCommand.Text,
					fCloseCommand.Image, state);
			}
		}

		void CheckActiveCommand(Point position)
		{
			ActiveCommand = GetCommandAt(position);
		}

		/// <summary>
		/// The active command is taken from the press position before the button is marked pressed,
		/// so a press with no earlier move still hits the right button.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			CheckActiveCommand(new Point(e.X, e.Y));
			if (e.Button  == MouseButtons.Left && ActiveCommand != null)
			{
				fCommandPressed = true;
				Invalidate(ActiveCommand.Bounds);
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Text hover and an active command never hold together: being over a command turns text
		/// hover off. The whole control is repainted only when hover changes, because hover changes
		/// the text font and colour.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			CheckActiveCommand(new Point(e.X, e.Y));

			// Determine if the mouse pointer is over any clickable components
			if (ActiveCommand != null)
			{
				// It's over a command, so ensure the normal text is not hot-tracking
				if (fHover)
				{
					fHover = false;
					Invalidate();
				}
			}
			else
			{
				// Not over a command, so determine whether over normal text
				bool normalhover = fTextBounds.Contains(e.X, e.Y);
				if (normalhover != fHover)
				{
					fHover = normalhover;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Clearing ActiveCommand also repaints the button that was hot before the pointer left.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (fHover)
			{
				fHover = false;
				Invalidate();
			}
			ActiveCommand = null;
		}

		/// <summary>
		/// Setting the property invalidates the old and the new button bounds, and does nothing
		/// when the value is unchanged, so repeated moves over one button cause no repaint.
		/// </summary>
		protected AlertCommand ActiveCommand
		{
			get { return fActiveCommand; }
			set
			{
				if (value != fActiveCommand)
				{
					if (fActiveCommand != null)
						Invalidate(fActiveCommand.Bounds);
					fActiveCommand = value;
					if (fActiveCommand != null)
						Invalidate(ActiveCommand.Bounds);
				}
			}
		}

		/// <summary>
		/// The alert's commands are tested first in list order, then the close button. Commands
		/// with Empty bounds never match, because an empty rectangle contains no point.
		/// </summary>
		protected AlertCommand GetCommandAt(Point position)
		{
			foreach (AlertCommand command in fAlert.Commands)
				if (command.Bounds.Contains(position))
					return command;
			if (fCloseCommand != null && fCloseCommand.Bounds.Contains(position))
				return fCloseCommand;
			return null;
		}

		/// <summary>
		/// Places 18x18 buttons left to right in rows, wrapping when the next button would pass the
		/// right edge, and gives Empty bounds to every command after the last row that fits.
		/// Example: with commandBounds from x 42 to 301 and 18 high, the row takes 14 buttons (294
		/// + 18 = 312 &gt; 301 wraps). The next row would end at 79, past the bottom at 61, so
		/// commands 15 and later get Empty bounds.
		/// </summary>
		protected void LayoutCommands(Rectangle commandBounds)
		{
			if (commandBounds.Width >= 18 && commandBounds.Height >= 18)
			{
				int left = commandBounds.X, top = commandBounds.Y;
				bool full = false;
				foreach (AlertCommand command in fAlert.Commands)
				{
					if (full)
						command.Bounds = Rectangle.Empty;
					else
					{
						command.Bounds = new Rectangle(left, top, 18, 18);
						left += 18;
						if (left + 18 > commandBounds.Right)
						{
							top += 18;
							left = commandBounds.X;
							if (top + 18 > commandBounds.Bottom)
								full = true;
						}
					}
				}
			}
			else
			{
				// Not enough room to be able to display one command, so zero-size them all
				// to prevent them from being activated.
				foreach (AlertCommand command in fAlert.Commands)
					command.Bounds = Rectangle.Empty;
			}
		}

		/// <summary>
		/// Colour of the header and body text when not hovered; HoverColor replaces it while the
		/// pointer is over the activatable text.
		/// </summary>
		public Color NormalColor
		{
			get { return fNormalColor; }
			set
			{
				fNormalColor = value;
				Invalidate();
			}
		}

		public Color HoverColor
		{
			get { return fHoverColor; }
			set
			{
				fHoverColor = value;
				Invalidate();
			}
		}

		public IEyefinderRenderer Renderer
		{
			get { return fRenderer; }
		}

		public Alert Alert
		{
			get { return fAlert; }
		}

		/// <summary>
		/// Each resize redoes the whole layout.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutAlert();
		}

		/// <summary>
		/// Removing a new delegate works because delegates compare by target and method. The close
		/// image is disposed here because this control created it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				fAlert.RemoveLayoutChangedHandler(new EventHandler(OnAlertRequestLayout));
				fHelp.GetToolTip -= new TooltipHost.TooltipTextProvider(OnFetchCommandHelp);
				fHelp.Dispose();
				if (fCloseCommand != null)
					fCloseCommand.Image.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Works in left-to-right coordinates and mirrors at the end for right-to-left. With a
		/// 4-pixel margin, the close button takes the top-right 18x18 corner, the image the
		/// top-left at its own size, the header a row of Font.Height (0 when empty) and the command
		/// row the bottom 18 pixels (0 with no commands). The body fills the space between.
		/// Example: a 327x65 client with a 32x32 image puts close at (305, 4), the image at (4, 4),
		/// text from x 42 to 301 and the command row at y 43.
		/// </summary>
		void LayoutAlert()
		{
			const int margin = 4;
			Rectangle client = ClientRectangle;
			int textLeft = client.X + margin, textRight = client.Right - margin;
			if (fCloseCommand != null)
			{
				fCloseCommand.Bounds = new Rectangle(client.Right - margin - 18, client.Y + margin, 18, 18);
				textRight = fCloseCommand.Bounds.Left - margin;
			}
			fImageBounds = Rectangle.Empty;
			if (fAlert.Image != null)
			{
				fImageBounds = new Rectangle(textLeft, client.Y + margin, fAlert.Image.Width, fAlert.Image.Height);
				textLeft = fImageBounds.Right + margin + 2;
			}
			int top = client.Y + margin;
			fHeaderBounds = new Rectangle(textLeft, top, textRight - textLeft, (fAlert.Header.Length > 0 ? Font.Height : 0));
			Rectangle commandBounds = new Rectangle(textLeft, client.Bottom - margin - 18, textRight - textLeft,
				(fAlert.Commands.Length > 0 ? 18 : 0));
			// Two pixels of space follow the header only when it has height.
			top = fHeaderBounds.Bottom + (fHeaderBounds.Height > 0 ? 2 : 0);
			fContentBounds = new Rectangle(textLeft, top, textRight - textLeft, commandBounds.Top - top);
			fTextBounds = (fAlert.SupportsActivation ? Rectangle.Union(fHeaderBounds, fContentBounds) : Rectangle.Empty);
			if (RightToLeft == RightToLeft.Yes)
			{
				// Mirror every bound about the client area's centre.
				fImageBounds = Mirror(fImageBounds);
				fHeaderBounds = Mirror(fHeaderBounds);
				fContentBounds = Mirror(fContentBounds);
				fTextBounds = Mirror(fTextBounds);
				commandBounds = Mirror(commandBounds);
				if (fCloseCommand != null)
					fCloseCommand.Bounds = Mirror(fCloseCommand.Bounds);
			}
			// Commands are laid out after mirroring, so the buttons stay inside the mirrored area,
			// still ordered left to right.
			LayoutCommands(commandBounds);
			Invalidate();
		}

		/// <summary>
		/// Reflects horizontally: the new left edge is the old right edge's distance from the
		/// client's right. Example: close bounds at x 305, 18 wide, in a 327-wide client become x
		/// 4. Empty rectangles stay Empty, so they stay unhittable.
		/// </summary>
		Rectangle Mirror(Rectangle bounds)
		{
			if (bounds.IsEmpty)
				return bounds;
			return new Rectangle(ClientRectangle.Right - bounds.Right, bounds.Y, bounds.Width, bounds.Height);
		}

		void OnAlertRequestLayout(object sender, EventArgs e)
		{
			LayoutAlert();
		}

		/// <summary>
		/// Gives the tooltip host the text of the command under the point, or an empty string when
		/// no command is there.
		/// </summary>
		string OnFetchCommandHelp(Point position)
		{
			AlertCommand command = GetCommandAt(position);
			if (command == null)
				return string.Empty;
			return command.Text;
		}
	}
}
