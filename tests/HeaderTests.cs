/*
 * Tests HeaderControl in a shown form: where each style places its children, how a buddy pane
 * decides visibility and renderer, and how SetActiveRenderer replaces the header's renderer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;
using Xunit;
using static Eyefinder.Tests.TestHelpers;

namespace Eyefinder.Tests
{
	public class HeaderTests
	{
		static HeaderControl ShowHeader(HeaderStyle style)
		{
			Form form = new Form();
			HeaderControl header = new HeaderControl();
			header.HeaderStyle = style;
			header.Text = "Inbox";
			// IntegralHeight off lets the list box take exactly the display rectangle, so its
			// bounds can be compared.
			header.Controls.Add(new ListBox() { Dock = DockStyle.Fill, IntegralHeight = false });
			form.Controls.Add(header);
			form.Show();
			Application.DoEvents();
			return header;
		}

		[Fact]
		public void MainHeadingLaysChildrenOutBelowTheStripThatATallImageGrows()
		{
			HeaderControl header = ShowHeader(HeaderStyle.MainHeading);
			int strip = header.HeaderFont.Height + 5;
			// The main heading reserves a strip of the header font's height plus 5 and keeps a
			// one-pixel border on every side.
			Assert.Equal(new Rectangle(1, strip + 1, 198, 198 - strip), header.DisplayRectangle);
			Assert.Equal(header.DisplayRectangle, header.Controls[0].Bounds);
			header.Image = new Bitmap(60, 60);
			// A 60-pixel image makes the strip taller, moving the children down to 65.
			Assert.Equal(new Rectangle(1, 65, 198, 134), header.DisplayRectangle);
			Assert.Equal(65, header.Controls[0].Top);
			using (Bitmap image = new Bitmap(200, 200))
			{
				header.DrawToBitmap(image, header.ClientRectangle);
				Assert.Equal(header.Renderer.BorderColor.ToArgb(), image.GetPixel(0, 100).ToArgb());
				Assert.NotEqual(image.GetPixel(100, 3), image.GetPixel(100, 80));
			}
			header.FindForm().Dispose();
		}

		[Fact]
		public void SubHeadingDrawsADividerWithChildrenBelow()
		{
			HeaderControl header = ShowHeader(HeaderStyle.SubHeading);
			int strip = header.Font.Height + 6;
			// A sub-heading has no border inset; its strip is the control font's height plus 6.
			Assert.Equal(new Rectangle(0, strip, 200, 200 - strip), header.DisplayRectangle);
			Assert.Equal(strip, header.Controls[0].Top);
			using (Bitmap image = new Bitmap(200, 200))
			{
				header.DrawToBitmap(image, header.ClientRectangle);
				// The divider rule is drawn one pixel below the top.
				Assert.Equal(header.Renderer.BorderColor.ToArgb(), image.GetPixel(100, 1).ToArgb());
			}
			header.FindForm().Dispose();
		}

		[Fact]
		public void BuddyPaneHeaderShowsOnlyWhileItsPaneIsSelected()
		{
			NavigationBar bar = ShowBar(3, 1);
			HeaderControl header = new HeaderControl();
			bar.FindForm().Controls.Add(header);
			header.BuddyPane = bar.Pane("P1");
			// A header tied to an unselected pane hides; while its pane is selected it shows and
			// draws with the bar's renderer.
			Assert.False(header.Visible);
			bar.SelectedPane = bar.Pane("P1");
			Assert.True(header.Visible);
			Assert.Same(bar.Renderer, Call(header, "GetActiveRenderer"));
			Click(bar, Center(bar.Pane("P2").PaneBounds()));
			Assert.False(header.Visible);
			bar.SelectedPane = bar.Pane("P1");
			// Clearing the buddy pane leaves the header visible with another pane selected and
			// returns it to its own renderer.
			header.BuddyPane = null;
			bar.SelectedPane = bar.Pane("P0");
			Assert.True(header.Visible);
			Assert.Same(header.Renderer, Call(header, "GetActiveRenderer"));
			bar.FindForm().Dispose();
		}

		[Fact]
		public void SetActiveRendererReplacesTheHeadersOwn()
		{
			HeaderControl header = new HeaderControl();
			// Null is refused, and setting a new renderer disposes the one set before it.
			Assert.Throws<ArgumentException>(() => header.SetActiveRenderer(null));
			CountingRenderer own = new CountingRenderer();
			header.SetActiveRenderer(own);
			Assert.Same(own, header.Renderer);
			header.SetActiveRenderer(new Office2003Renderer());
			Assert.True(own.Disposed);
			header.Dispose();
		}
	}
}
