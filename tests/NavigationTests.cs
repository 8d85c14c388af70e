/*
 * Tests the navigation bar's layout, selection, gripper dragging, actions menu, tooltips,
 * mnemonics, collection rules and renderer swap. Each test builds a shown form through ShowBar and
 * then drives the bar. It uses the helper methods that raise the mouse handlers, read private
 * fields by reflection and act inside the modal actions menu. Each test ends by disposing the
 * form, which also disposes the bar it holds. The assembly runs tests one at a time because the
 * forms and language strings are shared.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;
using Xunit;
using static Eyefinder.Tests.TestHelpers;

namespace Eyefinder.Tests
{
	public class NavigationTests
	{
		[Fact]
		public void BarLaysOutHeaderLargeButtonsGripperAndFooter()
		{
			// Seven panes P0 to P6 with two large buttons: the assertions below pin P6 and P5 as
			// the large ones and P0 as the first footer button.
			NavigationBar bar = ShowBar(7, 2);
			Assert.Equal(DockStyle.Left, bar.Dock);
			Rectangle header = (Rectangle)Get(bar, "headerRect");
			Assert.Equal(bar.HeaderFont.Height + 5, header.Height);
			// The two large buttons lie above the footer row, the gripper above them.
			Rectangle top = bar.Pane("P6").PaneBounds(), second = bar.Pane("P5").PaneBounds();
			Assert.False((bool)Get(bar.Pane("P6"), "isFooter"));
			Assert.Equal(top.Bottom, second.Top);
			Assert.Equal(bar.GripperBounds.Bottom, top.Top);
			Rectangle footer = bar.Pane("P0").PaneBounds();
			Assert.True((bool)Get(bar.Pane("P0"), "isFooter"));
			// One pixel separates the last large button from the footer row.
			Assert.Equal(second.Bottom, footer.Top - 1);
			// The footer ends in the actions button; a pane that doesn't fit is out of sight.
			Assert.Equal(bar.ActionsButtonBounds().Left, footer.Right);
			// A footer pane with no room is parked at a negative X, so it is neither drawn nor
			// hit.
			Assert.True(bar.Pane("P4").PaneBounds().X < 0);
			// Only the selected pane's controls show, below the header and above the gripper.
			NavigationPane selected = bar.Pane("P0");
			Assert.Same(selected, bar.SelectedPane);
			Assert.True(selected.Visible && !bar.Pane("P6").Visible);
			// A 120-wide bar leaves a one-pixel border on each side: left 1, right 119.
			Assert.Equal(Rectangle.FromLTRB(1, header.Bottom, 119, bar.GripperBounds.Top), selected.Bounds);
			using (Bitmap image = new Bitmap(bar.Width, bar.Height))
			{
				bar.DrawToBitmap(image, bar.ClientRectangle);
				// The header is painted unlike the pane area, so pixels just inside the header and
				// 10 below it differ.
				Assert.NotEqual(image.GetPixel(60, header.Top + 2), image.GetPixel(60, header.Bottom + 10));
			}
			bar.FindForm().Dispose();
		}

		[Fact]
		public void ClickingButtonsSelectsPanesUnlessCancelledOrDisabled()
		{
			// Four panes with two shown makes P3 and P2 the large buttons and P1 and P0 the footer
			// buttons.
			NavigationBar bar = ShowBar(4, 2);
			int changed = 0;
			bar.SelectedPaneChanged += delegate { changed++; };
			Point large = Center(bar.Pane("P3").PaneBounds());
			Mouse(bar, "Move", large);
			Assert.Same(bar.Pane("P3"), Get(bar, "hotPane"));
			Assert.Equal(Cursors.Hand, bar.Cursor);
			Mouse(bar, "Down", large);
			// Mouse down only arms the press; the selection happens on the following mouse up.
			Assert.True((bool)Get(bar, "mousedown"));
			Mouse(bar, "Up", large);
			Assert.Same(bar.Pane("P3"), bar.SelectedPane);
			Assert.Equal(1, changed);
			Assert.True(bar.Pane("P3").Visible && !bar.Pane("P0").Visible);
			// A footer button selects too, unless SelectedPaneChanging cancels.
			CancelEventHandler cancel = delegate(object sender, CancelEventArgs e) { e.Cancel = true; };
			bar.SelectedPaneChanging += cancel;
			Click(bar, Center(bar.Pane("P0").PaneBounds()));
			Assert.Same(bar.Pane("P3"), bar.SelectedPane);
			bar.SelectedPaneChanging -= cancel;
			Click(bar, Center(bar.Pane("P0").PaneBounds()));
			Assert.Same(bar.Pane("P0"), bar.SelectedPane);
			// The cancelled click raised no change, so two selections give a count of 2.
			Assert.Equal(2, changed);
			// A disabled pane is never hot and can't be picked.
			bar.Pane("P1").Enabled = false;
			Click(bar, Center(bar.Pane("P1").PaneBounds()));
			Assert.Same(bar.Pane("P0"), bar.SelectedPane);
			// The move over the disabled pane cleared the hot pane instead of setting it.
			Assert.Null(Get(bar, "hotPane"));
			// A pane that is not in the bar's collection is rejected as the selection.
			Assert.Throws<ArgumentException>(() => bar.SelectedPane = new NavigationPane());
			bar.FindForm().Dispose();
		}

		[Fact]
		public void DraggingTheGripperChangesShowPanesByWholeButtons()
		{
			NavigationBar bar = ShowBar(4, 1);
			int buttonHeight = bar.Pane("P3").PaneBounds().Height;
			Point grip = Center(bar.GripperBounds);
			Mouse(bar, "Move", grip);
			Assert.Equal(Cursors.SizeNS, bar.Cursor);
			Mouse(bar, "Down", grip);
			// Dragging up by one button height plus 3 pixels adds exactly one button: 1 becomes 2.
			Mouse(bar, "Move", new Point(grip.X, grip.Y - buttonHeight - 3));
			Assert.Equal(2, bar.ShowPanes);
			Mouse(bar, "Move", new Point(grip.X, 0));
			// Dragging to the top clamps at the pane count, 4.
			Assert.Equal(4, bar.ShowPanes);
			Mouse(bar, "Move", new Point(grip.X, bar.Height + 100));
			// Dragging past the bottom clamps at 0.
			Assert.Equal(0, bar.ShowPanes);
			Mouse(bar, "Up", new Point(grip.X, bar.Height));
			Mouse(bar, "Move", new Point(grip.X, 0));
			// After mouse up, moves no longer drag, so ShowPanes stays 0.
			Assert.Equal(0, bar.ShowPanes);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void ShowMoreAndFewerButtonsChangeShowPanesAndDisableAtTheEnds()
		{
			// Two panes with one shown, so one step up reaches the maximum and one step down from
			// 1 reaches 0.
			NavigationBar bar = ShowBar(2, 1);
			WithMenu(bar, delegate(Menu menu)
			{
				Assert.True(Item(menu, EyefinderLanguage.MoreButtonsText).Enabled);
				Item(menu, EyefinderLanguage.MoreButtonsText).PerformClick();
			});
			Assert.Equal(2, bar.ShowPanes);
			WithMenu(bar, delegate(Menu menu)
			{
				// At ShowPanes equal to the pane count, the "more" item is disabled.
				Assert.False(Item(menu, EyefinderLanguage.MoreButtonsText).Enabled);
				Item(menu, EyefinderLanguage.FewerButtonsText).PerformClick();
			});
			Assert.Equal(1, bar.ShowPanes);
			bar.ShowPanes = 0;
			WithMenu(bar, delegate(Menu menu) { Assert.False(Item(menu, EyefinderLanguage.FewerButtonsText).Enabled); });
			bar.FindForm().Dispose();
		}

		[Fact]
		public void NavigationPaneOptionsRaisesItsEvent()
		{
			NavigationBar bar = ShowBar(2, 1);
			int raised = 0;
			bar.ShowNavigationPaneOptions += delegate { raised++; };
			WithMenu(bar, delegate(Menu menu) { Item(menu, EyefinderLanguage.PaneOptionsText).PerformClick(); });
			Assert.Equal(1, raised);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void AddOrRemoveButtonsListsEveryPaneAndTogglesListed()
		{
			NavigationBar bar = ShowBar(3, 3);
			bar.Pane("P1").Listed = false;
			// Unlisting a shown pane lowers ShowPanes from 3 to 2.
			Assert.Equal(2, bar.ShowPanes);
			WithMenu(bar, delegate(Menu menu)
			{
				Menu panes = Item(menu, EyefinderLanguage.AddRemoveButtonsText);
				// The submenu lists every pane, unlisted ones too, with Checked mirroring Listed.
				Assert.Equal(3, panes.MenuItems.Count);
				Assert.False(Item(panes, "P1").Checked);
				Assert.True(Item(panes, "P2").Checked);
				Item(panes, "P2").PerformClick();
			});
			Assert.False(bar.Pane("P2").Listed);
			Assert.Equal(1, bar.ShowPanes);
			// An unlisted pane is skipped by hit testing.
			Assert.Null(bar.GetPaneAt(Center(bar.Pane("P2").PaneBounds()).X, Center(bar.Pane("P2").PaneBounds()).Y));
			WithMenu(bar, delegate(Menu menu) { Item(Item(menu, EyefinderLanguage.AddRemoveButtonsText), "P1").PerformClick(); });
			Assert.True(bar.Pane("P1").Listed);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void PanesThatDontFitFollowASeparatorAndSelect()
		{
			// Eight panes with two shown: two overflow panes follow the separator.
			NavigationBar bar = ShowBar(8, 2);
			WithMenu(bar, delegate(Menu menu)
			{
				int separator = menu.MenuItems.IndexOf(Item(menu, "-"));
				// Four fixed items come before the separator at index 4, then P4 and P5 at 5 and
				// 6.
				Assert.Equal(4, separator);
				Assert.Equal(new[] { "P4", "P5" }, new[] { menu.MenuItems[5].Text, menu.MenuItems[6].Text });
				Assert.Equal(7, menu.MenuItems.Count);
				menu.MenuItems[6].PerformClick();
			});
			Assert.Same(bar.Pane("P5"), bar.SelectedPane);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void TooltipsShowFooterPaneTextAndConfigureButtons()
		{
			NavigationBar bar = ShowBar(3, 1);
			object tips = Get(bar, "tipManager");
			Control focused = bar.SelectedPane.Controls[0];
			focused.Focus();
			Assert.Equal("P0", TipAt(bar, tips, Center(bar.Pane("P0").PaneBounds())));
			// Showing a footer tip leaves the keyboard focus on the pane's control.
			Assert.True(focused.Focused);
			Assert.Equal(EyefinderLanguage.ConfigureButtonsText, TipAt(bar, tips, Center(bar.ActionsButtonBounds())));
			// A large button has no tip: the empty text hides the one shown.
			Cursor.Position = bar.PointToScreen(Center(bar.Pane("P2").PaneBounds()));
			Mouse(bar, "Move", Center(bar.Pane("P2").PaneBounds()));
			// The empty tip of a large button hides the tooltip window.
			Assert.False(((Form)Get(tips, "_toolTip")).Visible);
			// Selecting another pane hides the focused control: the tip hands the focus to the form.
			bar.SelectedPane = bar.Pane("P1");
			Assert.Equal("P0", TipAt(bar, tips, Center(bar.Pane("P0").PaneBounds())));
			// P0's text box is hidden with its pane, so the focus ends on the form rather than
			// being lost.
			Assert.True(bar.FindForm().ContainsFocus);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void AltAndTheMnemonicSelectsAListedPane()
		{
			NavigationBar bar = ShowBar(3, 1);
			bar.Pane("P1").Text = "&Calendar";
			bar.Pane("P2").Text = "C&ontacts";
			Assert.True((bool)Call(bar, "ProcessMnemonic", 'o'));
			Assert.Equal("C&ontacts", bar.SelectedPane.Text);
			// Pane looks up by the exact Text, ampersand included.
			bar.Pane("&Calendar").Listed = false;
			// An unlisted pane's mnemonic is not handled, and the selection stays.
			Assert.False((bool)Call(bar, "ProcessMnemonic", 'c'));
			Assert.Equal("C&ontacts", bar.SelectedPane.Text);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void CollectionRules()
		{
			NavigationBar bar = ShowBar(0, 0);
			Assert.Throws<ArgumentException>(() => bar.Controls.Add(new Button()));
			// AddRange with one bad control adds none of them, which is why the collection is
			// still empty.
			Assert.Throws<ArgumentException>(() => bar.Controls.AddRange(new Control[] { new NavigationPane(), new Button() }));
			Assert.Empty(bar.Controls);
			NavigationPane first = new NavigationPane(), second = new NavigationPane(), third = new NavigationPane();
			bar.Controls.Add(first);
			bar.Controls.Add(second);
			// The first pane added becomes the selection.
			Assert.Same(first, bar.SelectedPane);
			Assert.Equal(0, bar.ShowPanes);
			bar.ShowPanes = 2;
			bar.Controls.Add(third);
			// Adding a pane raised ShowPanes from 2 to 3.
			Assert.Equal(3, bar.ShowPanes);
			Assert.Throws<ArgumentException>(() => bar.ShowPanes = 4);
			// ShowPanes must lie from 0 to the pane count.
			Assert.Throws<ArgumentException>(() => bar.ShowPanes = -1);
			bar.Controls.Remove(first);
			Assert.Equal(2, bar.ShowPanes);
			// Removing the selected pane selects the one now first in the collection.
			Assert.Same(bar.Controls[0], bar.SelectedPane);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void PaneAndBarChangesRelayOut()
		{
			NavigationBar bar = ShowBar(3, 2);
			bar.Pane("P2").LargeImage = new Bitmap(40, 40);
			// Large buttons share one height: a 40-pixel large image on P2 makes P1 48 high.
			Assert.Equal(48, bar.Pane("P1").PaneBounds().Height);
			bar.Pane("P0").SmallImage = new Bitmap(30, 30);
			// A 30-pixel small image widens the footer buttons to 36.
			Assert.Equal(36, bar.Pane("P0").PaneBounds().Width);
			bar.Pane("P1").Listed = false;
			// With P1 unlisted, P0 moves up from the footer into the large buttons.
			Assert.False((bool)Get(bar.Pane("P0"), "isFooter"));
			bar.DrawGripper = false;
			Assert.Equal(0, bar.GripperBounds.Height);
			bar.DrawActionsButton = false;
			// Without the actions button, the footer runs to one pixel short of the bar's width.
			Assert.Equal(bar.Width - 1, bar.Pane("P0").PaneBounds().Right);
			bar.HeaderFont = new Font(FontFamily.GenericSansSerif, 20);
			Assert.Equal(bar.HeaderFont.Height + 5, ((Rectangle)Get(bar, "headerRect")).Height);
			// A bigger header font pushes the selected pane's top down to the new header bottom.
			Assert.Equal(((Rectangle)Get(bar, "headerRect")).Bottom, bar.SelectedPane.Top);
			bar.FindForm().Dispose();
		}

		[Fact]
		public void SetActiveRendererReplacesAndDisposesTheOld()
		{
			NavigationBar bar = ShowBar(1, 1);
			// A null renderer is rejected.
			Assert.Throws<ArgumentException>(() => bar.SetActiveRenderer(null));
			CountingRenderer old = new CountingRenderer();
			bar.SetActiveRenderer(old);
			Office2003Renderer next = new Office2003Renderer();
			bar.SetActiveRenderer(next);
			Assert.Same(next, bar.Renderer);
			// Replacing the renderer disposed the old one through IDisposable.
			Assert.True(old.Disposed);
			bar.FindForm().Dispose();
		}
	}

	/// <summary>The library's renderer, telling whether it was disposed.</summary>
	class CountingRenderer : Office2003Renderer, IDisposable
	{
		/// <summary>
		/// Set only when the renderer is disposed through the IDisposable interface.
		/// </summary>
		public bool Disposed;

		/// <summary>
		/// Reimplementing the interface routes calls made through IDisposable here, where the flag
		/// is recorded before the inherited Dispose runs.
		/// </summary>
		void IDisposable.Dispose()
		{
			Disposed = true;
			Dispose();
		}
	}
}
