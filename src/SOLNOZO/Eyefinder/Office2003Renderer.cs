/*
 * Paints the parts of the Eyefinder controls (headers, dividers, pane buttons, footer icons,
 * gripper, chevrons, desktop alerts and menus) with gradients and one-pixel frames.
 * OnSystemColorsChanged fills seventeen colour fields from one of two palettes, fixed blue values
 * when ThemeQuery reports a theme colour name or values derived from SystemColors otherwise, and
 * the constructor calls it before any drawing. The Draw methods take colours from those fields,
 * with GetStateColors mapping a DrawItemState to a light and dark pair, and pass work to static
 * helpers that fill gradients, frame rectangles, place a leading image beside text and grey
 * disabled images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SOLNOZO.Eyefinder
{
	/// <summary>
	/// Draws the Eyefinder controls with gradients: a blue palette while a visual style is active,
	/// and one derived from the system colours otherwise.
	/// </summary>
	public class Office2003Renderer : RendererBase, IEyefinderRenderer
	{
		#region Instance fields

		/// <summary>
		/// Each colour is assigned in both branches of OnSystemColorsChanged; the Light and Dark
		/// pairs are the two ends of a gradient.
		/// </summary>
		Color fBorder, fHeaderLight, fHeaderDark, fButtonLight, fButtonDark, fHotLight, fHotDark;
		Color fPressedLight, fPressedDark, fCheckedLight, fCheckedDark, fGripDot;
		Color fMenuBack, fMenuMarginLight, fMenuMarginDark, fMenuHighlight, fMenuHighlightBorder;

		#endregion

		#region Initialization

		public Office2003Renderer()
		{
			// Fills the palette so BorderColor and the Draw methods have colours from the start.
			OnSystemColorsChanged();
		}

		protected override void OnSystemColorsChanged()
		{
			// A non-null theme colour name selects the fixed blue palette; without a visual style
			// the palette is built from the current system colours, which CommonTests checks
			// through BorderColor being SystemColors.ControlDark.
			if (ThemeQuery.GetThemeColorName() != null)
			{
				fBorder = Color.FromArgb(0, 45, 150);
				fHeaderLight = Color.FromArgb(89, 135, 214);
				fHeaderDark = Color.FromArgb(3, 56, 147);
				fButtonLight = Color.FromArgb(203, 225, 252);
				fButtonDark = Color.FromArgb(125, 166, 223);
				fHotLight = Color.FromArgb(255, 255, 220);
				fHotDark = Color.FromArgb(247, 192, 91);
				fPressedLight = Color.FromArgb(232, 127, 8);
				fPressedDark = Color.FromArgb(247, 218, 124);
				fCheckedLight = Color.FromArgb(251, 230, 148);
				fCheckedDark = Color.FromArgb(238, 149, 21);
				fGripDot = Color.FromArgb(39, 65, 118);
				fMenuBack = Color.FromArgb(246, 246, 246);
				fMenuMarginLight = Color.FromArgb(227, 239, 255);
				fMenuMarginDark = Color.FromArgb(135, 173, 228);
				fMenuHighlight = Color.FromArgb(255, 238, 194);
				fMenuHighlightBorder = Color.FromArgb(0, 0, 128);
			}
			else
			{
				fBorder = SystemColors.ControlDark;
				fHeaderLight = SystemColors.ControlDark;
				fHeaderDark = SystemColors.ControlDarkDark;
				fButtonLight = SystemColors.ControlLightLight;
				fButtonDark = SystemColors.Control;
				// Highlight tints of rising strength: the amount is Highlight's share of the mix,
				// so hot is the lightest tint and pressed (0.6 and 0.45) the strongest.
				fHotLight = Blend(SystemColors.Highlight, SystemColors.Window, 0.15);
				fHotDark = Blend(SystemColors.Highlight, SystemColors.Window, 0.3);
				fPressedLight = Blend(SystemColors.Highlight, SystemColors.Window, 0.6);
				fPressedDark = Blend(SystemColors.Highlight, SystemColors.Window, 0.45);
				fCheckedLight = Blend(SystemColors.Highlight, SystemColors.Window, 0.3);
				fCheckedDark = Blend(SystemColors.Highlight, SystemColors.Window, 0.5);
				fGripDot = SystemColors.ControlDarkDark;
				fMenuBack = SystemColors.Menu;
				fMenuMarginLight = SystemColors.ControlLightLight;
				fMenuMarginDark = SystemColors.Control;
				// Reuses fHotDark, so it must stay after the line that sets it.
				fMenuHighlight = fHotDark;
				fMenuHighlightBorder = SystemColors.Highlight;
			}
		}

		#endregion

		#region IEyefinderRenderer

		public Color BorderColor
		{
			get { return fBorder; }
		}

		/// <summary>
		/// Fills the whole rectangle in the given colour, then frames it in the border colour on
		/// its outermost pixels.
		/// </summary>
		public void DrawBackground(Graphics graphics, Rectangle bounds, Color backColor)
		{
			using (SolidBrush brush = new SolidBrush(backColor))
				graphics.FillRectangle(brush, bounds);
			DrawFrame(graphics, bounds, fBorder);
		}

		public void DrawHeader(Graphics graphics, Rectangle bounds, string text, Font font, Image image, bool rtl)
		{
			FillGradient(graphics, bounds, fHeaderLight, fHeaderDark, LinearGradientMode.Vertical);
			// The gap of 4 pads the image and text from the edges; the text gets whatever
			// DrawLeadingImage leaves.
			Rectangle textBounds = DrawLeadingImage(graphics, image, bounds, 4, rtl, false);
			// Hide drops ampersands without underlining, so a header text such as "&Mail" shows as
			// Mail.
			DrawText(graphics, text, font, Color.White, textBounds, rtl, HotkeyPrefix.Hide);
		}

		public void DrawDivider(Graphics graphics, Rectangle bounds, string text, Font font, Color foreColor, bool rtl)
		{
			using (Pen pen = new Pen(fBorder))
				graphics.DrawLine(pen, bounds.X, bounds.Y + 1, bounds.Right - 1, bounds.Y + 1);
			DrawText(graphics, text, font, foreColor, new Rectangle(bounds.X + 2, bounds.Y + 3, bounds.Width - 4, bounds.Height - 3), rtl, HotkeyPrefix.Hide);
		}

		public void DrawContentPaneBackground(Graphics graphics, Rectangle bounds, DrawItemState state)
		{
			Color light, dark;
			GetStateColors(state, out light, out dark);
			FillGradient(graphics, bounds, light, dark, LinearGradientMode.Vertical);
			// A border-coloured line along the top edge separates each pane button from the one
			// above it.
			using (Pen pen = new Pen(fBorder))
				graphics.DrawLine(pen, bounds.X, bounds.Y, bounds.Right - 1, bounds.Y);
		}

		public void DrawContentPane(Graphics graphics, Rectangle bounds, DrawItemState state, NavigationPane pane, Font font, bool rtl)
		{
			bool disabled = (state & DrawItemState.Disabled) != 0;
			Rectangle textBounds = DrawLeadingImage(graphics, pane.LargeImage, bounds, 6, rtl, disabled);
			// Show turns an ampersand into an underline under the next letter, so "&Mail" shows
			// its access key.
			DrawText(graphics, pane.Text, font, (disabled ? SystemColors.GrayText : pane.ForeColor), textBounds, rtl, HotkeyPrefix.Show);
		}

		public void DrawFooterPaneBackground(Graphics graphics, Rectangle bounds, DrawItemState state)
		{
			// With no hot, selected or checked flag nothing is drawn, leaving whatever lies
			// beneath showing.
			if ((state & (DrawItemState.HotLight | DrawItemState.Selected | DrawItemState.Checked)) == 0)
				return;
			Color light, dark;
			GetStateColors(state, out light, out dark);
			FillGradient(graphics, bounds, light, dark, LinearGradientMode.Vertical);
		}

		public void DrawFooterPane(Graphics graphics, Rectangle bounds, DrawItemState state, NavigationPane pane, Font font)
		{
			// A missing small image falls back to the large one, which is then scaled into 16 by
			// 16 so footer icons stay one size.
			Image image = (pane.SmallImage != null ? pane.SmallImage : pane.LargeImage);
			if (image == null)
				return;
			Size size = (pane.SmallImage != null ? image.Size : new Size(16, 16));
			DrawImage(graphics, image, Centered(bounds, size), (state & DrawItemState.Disabled) != 0);
		}

		public void DrawGripper(Graphics graphics, Rectangle bounds)
		{
			// Returns on an empty rectangle, so neither gradient nor dots appear when the gripper
			// has no room.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			FillGradient(graphics, bounds, fHeaderLight, fHeaderDark, LinearGradientMode.Vertical);
			// Nine 2 by 2 dots, 4 pixels apart, each over a white dot drawn first so only its
			// lower-right edge shows as a highlight; for width 100 at X 0 the dark dots run from
			// 32 to 65, around the middle.
			int y = bounds.Y + (bounds.Height - 2) / 2;
			int x = bounds.X + bounds.Width / 2 - 18;
			using (SolidBrush light = new SolidBrush(Color.White))
			using (SolidBrush dark = new SolidBrush(fGripDot))
				for (int i = 0; i < 9; i++, x += 4)
				{
					graphics.FillRectangle(light, x + 1, y + 1, 2, 2);
					graphics.FillRectangle(dark, x, y, 2, 2);
				}
		}

		public void DrawChevron(Graphics graphics, Rectangle bounds, Color color)
		{
			// Two right-pointing arrowheads, each 3 pixels wide and 6 tall, 4 pixels apart,
			// starting 3 pixels left of centre so the pair sits roughly centred.
			int x = bounds.X + bounds.Width / 2 - 3, y = bounds.Y + bounds.Height / 2;
			using (Pen pen = new Pen(color))
				for (int i = 0; i < 2; i++, x += 4)
				{
					graphics.DrawLine(pen, x, y - 3, x + 3, y);
					graphics.DrawLine(pen, x + 3, y, x, y + 3);
				}
		}

		public void DrawDesktopAlertBackground(Graphics graphics, Rectangle bounds)
		{
			FillGradient(graphics, bounds, fButtonLight, fButtonDark, LinearGradientMode.Vertical);
			DrawFrame(graphics, bounds, fBorder);
		}

		public void DrawAlertCommand(Graphics graphics, Rectangle bounds, Font font, string text, Image image, DrawItemState state)
		{
			// Only a hot command gets a background and frame; otherwise just its image is drawn
			// over the alert's gradient.
			if ((state & DrawItemState.HotLight) != 0)
			{
				Color light, dark;
				GetStateColors(state, out light, out dark);
				FillGradient(graphics, bounds, light, dark, LinearGradientMode.Vertical);
				DrawFrame(graphics, bounds, fMenuHighlightBorder);
			}
			if (image != null)
				DrawImage(graphics, image, Centered(bounds, image.Size), false);
		}

		public void DrawMenuItem(Graphics graphics, Rectangle bounds, Font font, string text, Image image, DrawItemState state, int marginWidth, StringFormat format, bool rtl)
		{
			// The menu background and margin gradient go down first, so the highlight and check
			// box are drawn on top of them.
			Rectangle margin = DrawMenuMargin(graphics, bounds, marginWidth, rtl);
			bool disabled = (state & DrawItemState.Disabled) != 0;
			// Disabled items never get the highlight, even while selected, as CommonTests
			// verifies.
			if ((state & DrawItemState.Selected) != 0 && !disabled)
			{
				// Inset by one pixel so the highlight and its frame sit inside the item.
				Rectangle highlight = Rectangle.Inflate(bounds, -1, -1);
				using (SolidBrush brush = new SolidBrush(fMenuHighlight))
					graphics.FillRectangle(brush, highlight);
				DrawFrame(graphics, highlight, fMenuHighlightBorder);
			}
			// A 20 by 20 box centred in the margin; with a margin of 31 it starts 5 pixels in,
			// since integer division drops the half pixel.
			Rectangle check = Centered(margin, new Size(20, 20));
			if ((state & DrawItemState.Checked) != 0)
			{
				using (SolidBrush brush = new SolidBrush(fCheckedLight))
					graphics.FillRectangle(brush, check);
				DrawFrame(graphics, check, fMenuHighlightBorder);
				// Without an image a tick is drawn in the checked box; with one, the image itself
				// marks the checked state.
				if (image == null)
					using (Pen pen = new Pen(SystemColors.MenuText, 2))
						graphics.DrawLines(pen, new Point[] { new Point(check.X + 6, check.Y + 10), new Point(check.X + 9, check.Y + 13), new Point(check.X + 14, check.Y + 7) });
			}
			if (image != null)
				DrawImage(graphics, image, Rectangle.Inflate(check, -2, -2), disabled);
			// The text area is the item minus the margin: the margin is on the left unless right
			// to left, where it is on the right and X stays put.
			Rectangle textBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - marginWidth, bounds.Height);
			if (!rtl)
				textBounds.X += marginWidth;
			using (SolidBrush brush = new SolidBrush(disabled ? SystemColors.GrayText : SystemColors.MenuText))
				graphics.DrawString(text, font, brush, textBounds, format);
		}

		public void DrawMenuSeparator(Graphics graphics, Rectangle bounds, DrawItemState state, int marginWidth, bool rtl)
		{
			DrawMenuMargin(graphics, bounds, marginWidth, rtl);
			// The rule is drawn at mid-height, starting 6 pixels past the margin on the margin's
			// side.
			int y = bounds.Y + bounds.Height / 2;
			using (Pen pen = new Pen(fBorder))
				if (rtl)
					graphics.DrawLine(pen, bounds.X, y, bounds.Right - marginWidth - 6, y);
				else
					graphics.DrawLine(pen, bounds.X + marginWidth + 6, y, bounds.Right - 1, y);
		}

		public void DrawMenuBackground(Graphics graphics, Rectangle bounds, int marginWidth, bool rtl)
		{
			// The frame: a border line, and two lines of the menu's back colour inside it, with the
			// margin's colour where the margin meets the frame.
			using (Pen pen = new Pen(fMenuBack, 2))
				graphics.DrawRectangle(pen, bounds.X + 1.5f, bounds.Y + 1.5f, bounds.Width - 3, bounds.Height - 3);
			// Spans the margin plus one pixel each side, beginning one pixel in from the outer
			// edge on the margin's side, so the frame's inner lines there take the margin colour.
			Rectangle margin = new Rectangle((rtl ? bounds.Right - 3 - marginWidth : bounds.X + 1), bounds.Y + 1, marginWidth + 2, bounds.Height - 2);
			using (SolidBrush brush = new SolidBrush(fMenuMarginLight))
			{
				graphics.FillRectangle(brush, margin.X, margin.Y, margin.Width, 2);
				graphics.FillRectangle(brush, margin.X, margin.Bottom - 2, margin.Width, 2);
				graphics.FillRectangle(brush, (rtl ? margin.Right - 2 : margin.X), margin.Y, 2, margin.Height);
			}
			DrawFrame(graphics, bounds, fBorder);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Mixes each channel as color * amount + back * (1 - amount), truncated; with a Highlight
		/// red of 0 over a Window red of 255 at 0.3, red becomes 178. Alpha is not carried over, so
		/// the result is opaque.
		/// </summary>
		static Color Blend(Color color, Color back, double amount)
		{
			return Color.FromArgb((int)(color.R * amount + back.R * (1 - amount)),
				(int)(color.G * amount + back.G * (1 - amount)), (int)(color.B * amount + back.B * (1 - amount)));
		}

		void GetStateColors(DrawItemState state, out Color light, out Color dark)
		{
			bool hot = (state & DrawItemState.HotLight) != 0, isChecked = (state & DrawItemState.Checked) != 0;
			// Selected, or hot and checked together, both draw as pressed; checked outranks hot,
			// and the plain button colours apply only when none of the three flags is set.
			if ((state & DrawItemState.Selected) != 0 || (hot && isChecked))
			{
				light = fPressedLight;
				dark = fPressedDark;
			}
			else if (isChecked)
			{
				light = fCheckedLight;
				dark = fCheckedDark;
			}
			else if (hot)
			{
				light = fHotLight;
				dark = fHotDark;
			}
			else
			{
				light = fButtonLight;
				dark = fButtonDark;
			}
		}

		static void FillGradient(Graphics graphics, Rectangle bounds, Color light, Color dark, LinearGradientMode mode)
		{
			// A gradient brush can't be built over an empty rectangle, so zero or negative sizes
			// draw nothing.
			if (bounds.Width <= 0 || bounds.Height <= 0)
				return;
			using (LinearGradientBrush brush = new LinearGradientBrush(bounds, light, dark, mode))
				graphics.FillRectangle(brush, bounds);
		}

		static void DrawFrame(Graphics graphics, Rectangle bounds, Color color)
		{
			using (Pen pen = new Pen(color))
				graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}

		static void DrawText(Graphics graphics, string text, Font font, Color color, Rectangle bounds, bool rtl, HotkeyPrefix prefix)
		{
			// Single line, vertically centred, cut with an ellipsis when too long.
			using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
			using (SolidBrush brush = new SolidBrush(color))
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				format.HotkeyPrefix = prefix;
				if (rtl)
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				graphics.DrawString(text, font, brush, bounds, format);
			}
		}

		static Rectangle Centered(Rectangle bounds, Size size)
		{
			// Integer division rounds an odd leftover toward the top left.
			return new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2,
				size.Width, size.Height);
		}

		/// <summary>
		/// Draws the image, if any, vertically centred at the leading side, and returns the bounds
		/// left for the text.
		/// </summary>
		static Rectangle DrawLeadingImage(Graphics graphics, Image image, Rectangle bounds, int gap, bool rtl, bool disabled)
		{
			// Worked example: bounds X 0 width 100, gap 6 and a 24-pixel image give text X 36 and
			// width 58 left to right; right to left the image sits from 70 to 94 and the text
			// keeps X 6 with width 58.
			Rectangle textBounds = Rectangle.Inflate(bounds, -gap, 0);
			if (image == null)
				return textBounds;
			int x = (rtl ? textBounds.Right - image.Width : textBounds.X);
			// The image keeps its own size and is centred vertically on the full bounds.
			DrawImage(graphics, image, new Rectangle(x, bounds.Y + (bounds.Height - image.Height) / 2, image.Width, image.Height), disabled);
			textBounds.Width -= image.Width + gap;
			if (!rtl)
				textBounds.X += image.Width + gap;
			return textBounds;
		}

		static void DrawImage(Graphics graphics, Image image, Rectangle bounds, bool disabled)
		{
			if (!disabled)
			{
				graphics.DrawImage(image, bounds);
				return;
			}
			// Greyed: every channel becomes the same weighted sum, at half opacity.
			float[][] grey = {
				new float[] { 0.3f, 0.3f, 0.3f, 0, 0 },
				new float[] { 0.59f, 0.59f, 0.59f, 0, 0 },
				new float[] { 0.11f, 0.11f, 0.11f, 0, 0 },
				new float[] { 0, 0, 0, 0.5f, 0 },
				new float[] { 0, 0, 0, 0, 1 } };
			using (ImageAttributes attributes = new ImageAttributes())
			{
				// With these weights pure red becomes about 76 in each channel, drawn at half
				// alpha over whatever is beneath.
				attributes.SetColorMatrix(new ColorMatrix(grey));
				graphics.DrawImage(image, bounds, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
		}

		Rectangle DrawMenuMargin(Graphics graphics, Rectangle bounds, int marginWidth, bool rtl)
		{
			// Fills the whole item with the menu back colour before the margin, so each item
			// covers what was drawn there before.
			using (SolidBrush brush = new SolidBrush(fMenuBack))
				graphics.FillRectangle(brush, bounds);
			// The margin is the marginWidth strip on the leading side, shaded left to right; it is
			// returned so the check box can be centred in it.
			Rectangle margin = new Rectangle((rtl ? bounds.Right - marginWidth : bounds.X), bounds.Y, marginWidth, bounds.Height);
			FillGradient(graphics, margin, fMenuMarginLight, fMenuMarginDark, LinearGradientMode.Horizontal);
			return margin;
		}

		#endregion
	}
}
