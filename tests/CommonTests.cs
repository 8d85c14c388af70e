/*
 * Tests shared parts of Eyefinder: the replaceable language strings, the system-colour palette of
 * Office2003Renderer, and how the renderer's drawing changes with item state. The drawing tests
 * paint into a bitmap cleared to magenta and read single pixels back, so a magenta pixel shows the
 * renderer drew nothing there.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;
using SOLNOZO.Eyefinder.Alerts;
using Xunit;
using static Eyefinder.Tests.TestHelpers;

namespace Eyefinder.Tests
{
	public class CommonTests
	{
		[Fact]
		public void AnAssignedStringReachesMenuTooltipAndCloseButton()
		{
			string more = EyefinderLanguage.MoreButtonsText, configure = EyefinderLanguage.ConfigureButtonsText,
				close = EyefinderLanguage.CloseAlertText;
			// The language strings are static and shared by every test, so the originals are put
			// back in finally even when an assert fails.
			try
			{
				EyefinderLanguage.MoreButtonsText = "Mehr &Schaltflächen";
				EyefinderLanguage.ConfigureButtonsText = "Schaltflächen konfigurieren";
				EyefinderLanguage.CloseAlertText = "Schließen";
				NavigationBar bar = ShowBar(2, 1);
				// The menu item keeps the ampersand, so it is found by the text exactly as
				// assigned.
				WithMenu(bar, delegate(Menu menu) { Assert.NotNull(Item(menu, "Mehr &Schaltflächen")); });
				Assert.Equal("Schaltflächen konfigurieren", TipAt(bar, Get(bar, "tipManager"), Center(bar.ActionsButtonBounds())));
				bar.FindForm().Dispose();
				DesktopAlert alerts = new DesktopAlert();
				alerts.ShowAlert("Text");
				AlertDisplay display = (AlertDisplay)((Form)Get(alerts, "fCurrentForm")).Controls[0];
				Assert.Equal("Schließen", ((AlertCommand)Get(display, "fCloseCommand")).Text);
				alerts.Dispose();
			}
			finally
			{
				EyefinderLanguage.MoreButtonsText = more;
				EyefinderLanguage.ConfigureButtonsText = configure;
				EyefinderLanguage.CloseAlertText = close;
			}
		}

		[Fact]
		public void WithoutAVisualStyleThePaletteComesFromSystemColors()
		{
			// Confirms first that no visual style is active; otherwise the fixed blue palette
			// would apply and the checks below would not hold.
			Assert.Null(typeof(Office2003Renderer).Assembly.GetType("SOLNOZO.Eyefinder.ThemeQuery")
				.GetMethod("GetThemeColorName", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null));
			using (Office2003Renderer renderer = new Office2003Renderer())
			{
				Assert.Equal(SystemColors.ControlDark, renderer.BorderColor);
				// Toggling CustomColors on and off must leave the system palette in place.
				renderer.CustomColors = true;
				renderer.CustomColors = false;
				Assert.Equal(SystemColors.ControlDark, renderer.BorderColor);
			}
		}

		static Color Drawn(Action<Graphics> draw, int x, int y)
		{
			using (Bitmap image = new Bitmap(100, 40))
			{
				using (Graphics graphics = Graphics.FromImage(image))
				{
					// Magenta marks pixels the draw call left untouched.
					graphics.Clear(Color.Magenta);
					draw(graphics);
				}
				return image.GetPixel(x, y);
			}
		}

		[Fact]
		public void RendererStatesChangeWhatIsDrawn()
		{
			using (Office2003Renderer renderer = new Office2003Renderer())
			{
				Rectangle bounds = new Rectangle(0, 0, 100, 40);
				Func<DrawItemState, Color> button = delegate(DrawItemState state)
				{
					return Drawn(delegate(Graphics g) { renderer.DrawContentPaneBackground(g, bounds, state); }, 50, 20);
				};
				Color normal = button(DrawItemState.None), hot = button(DrawItemState.HotLight),
					selected = button(DrawItemState.Checked), pressed = button(DrawItemState.HotLight | DrawItemState.Selected);
				// None, hot, checked and hot-selected give four different colours at the centre,
				// and checked plus hot draws the same as pressed.
				Assert.Equal(4, new[] { normal, hot, selected, pressed }.Distinct().Count());
				Assert.Equal(pressed, button(DrawItemState.Checked | DrawItemState.HotLight));
				// A footer button in no state leaves the strip beneath it.
				Assert.Equal(Color.Magenta.ToArgb(), Drawn(delegate(Graphics g) { renderer.DrawFooterPaneBackground(g, bounds, DrawItemState.None); }, 50, 20).ToArgb());
				// A gripper with zero height draws nothing.
				Assert.Equal(Color.Magenta.ToArgb(), Drawn(delegate(Graphics g) { renderer.DrawGripper(g, new Rectangle(0, 10, 100, 0)); }, 50, 10).ToArgb());
				// The pane's image is greyed when disabled, and leads on the right when right to left.
				NavigationPane pane = new NavigationPane();
				pane.LargeImage = new Bitmap(24, 24);
				using (Graphics g = Graphics.FromImage(pane.LargeImage))
					g.Clear(Color.Red);
				// The 24-pixel image starts 6 pixels in and is centred on the 40-pixel height, so
				// (10, 20) lands on it; right to left it ends 6 pixels from the right, covering
				// (90, 20).
				Color image = Drawn(delegate(Graphics g) { renderer.DrawContentPane(g, bounds, DrawItemState.None, pane, SystemFonts.DefaultFont, false); }, 10, 20);
				Assert.Equal(Color.Red.ToArgb(), image.ToArgb());
				Color greyed = Drawn(delegate(Graphics g) { renderer.DrawContentPane(g, bounds, DrawItemState.Disabled, pane, SystemFonts.DefaultFont, false); }, 10, 20);
				// Greying mixes red into grey, so the green channel rises well above pure red's
				// zero.
				Assert.True(greyed.G > 20);
				Assert.Equal(Color.Red.ToArgb(), Drawn(delegate(Graphics g) { renderer.DrawContentPane(g, bounds, DrawItemState.None, pane, SystemFonts.DefaultFont, true); }, 90, 20).ToArgb());
				// A menu item is highlighted while selected, unless disabled.
				Func<DrawItemState, Color> item = delegate(DrawItemState state)
				{
					// With a margin of 31 and empty text, x = 80 samples the item background past
					// the margin.
					return Drawn(delegate(Graphics g) { renderer.DrawMenuItem(g, bounds, SystemFonts.MenuFont, "", null, state, 31, StringFormat.GenericDefault, false); }, 80, 20);
				};
				Assert.NotEqual(item(DrawItemState.None), item(DrawItemState.Selected));
				Assert.Equal(item(DrawItemState.None), item(DrawItemState.Selected | DrawItemState.Disabled));
			}
		}
	}
}
