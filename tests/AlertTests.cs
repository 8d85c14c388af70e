/*
 * xUnit tests for DesktopAlert, Alert and AlertDisplay that drive real windows and reach private
 * fields and methods through the Get and Call helpers by name. They cover where the alert window
 * opens, how fading and the duration time it, how alerts shown while one is up are queued and
 * repeats dropped, how clicks and the close button raise or skip activation, how a moved window
 * sets the place of later alerts, how edits relay out a shown alert, and how settings are checked
 * and clamped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;
using SOLNOZO.Eyefinder.Alerts;
using Xunit;
using static Eyefinder.Tests.TestHelpers;

namespace Eyefinder.Tests
{
	public class AlertTests
	{
		/// <summary>
		/// The alert's current window, read from a private field by name, so this string must
		/// follow any rename in DesktopAlert.
		/// </summary>
		static Form Window(DesktopAlert alerts)
		{
			return (Form)Get(alerts, "fCurrentForm");
		}

		static AlertDisplay Display(DesktopAlert alerts)
		{
			// The display is expected as the window's first child control.
			return (AlertDisplay)Window(alerts).Controls[0];
		}

		static DesktopAlert HeldAlerts()
		{
			// No transition and the longest allowed duration keep each alert fully up while a test
			// inspects it.
			DesktopAlert alerts = new DesktopAlert();
			alerts.Transition = AlertTransition.None;
			alerts.Duration = 30000;
			return alerts;
		}

		static Alert AlertWithCommand(string text)
		{
			Alert alert = new Alert(text, new Bitmap(32, 32));
			alert.AddCommand("Flag", new Bitmap(16, 16));
			return alert;
		}

		[Fact]
		public void ShowAlertOpensAWindowAtTheBottomRightOrAtLocation()
		{
			Form owner = new Form();
			owner.RightToLeft = RightToLeft.Yes;
			TextBox focused = new TextBox();
			owner.Controls.Add(focused);
			owner.Show();
			focused.Focus();
			DesktopAlert alerts = HeldAlerts();
			alerts.OwnerForm = owner;
			alerts.ShowAlert("New mail");
			Application.DoEvents();
			// Showing an alert leaves the keyboard focus in the owner form.
			Assert.True(focused.Focused);
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			// 329 by 74, ten pixels in from the right and bottom of the primary screen's working
			// area.
			Assert.Equal(new Rectangle(area.Right - 339, area.Bottom - 84, 329, 74), Window(alerts).Bounds);
			Assert.True(Window(alerts).Visible);
			// The window follows the owner's right-to-left setting; the second host has no owner
			// and shows No.
			Assert.Equal(RightToLeft.Yes, Window(alerts).RightToLeft);
			Assert.Equal("New mail", Display(alerts).Alert.Text);
			using (Bitmap image = new Bitmap(329, 74))
			{
				Window(alerts).DrawToBitmap(image, new Rectangle(0, 0, 329, 74));
				// The left edge is framed in the renderer's border colour, and the gradient makes
				// top and bottom differ.
				Assert.Equal(alerts.Renderer().BorderColor.ToArgb(), image.GetPixel(0, 40).ToArgb());
				Assert.NotEqual(image.GetPixel(300, 4), image.GetPixel(300, 60));
			}
			alerts.Dispose();
			alerts = HeldAlerts();
			alerts.UseCustomLocation = true;
			alerts.Location = new Point(20, 30);
			Bitmap picture = new Bitmap(32, 32);
			alerts.ShowAlert("Picture", picture);
			Assert.Equal(new Point(20, 30), Window(alerts).Location);
			Assert.Same(picture, Display(alerts).Alert.Image);
			Assert.Equal(RightToLeft.No, Window(alerts).RightToLeft);
			alerts.Dispose();
			owner.Dispose();
		}

		[Fact]
		public void FadeRisesHoldsAndFallsWhileNoneShowsAtOpacity()
		{
			DesktopAlert alerts = new DesktopAlert();
			alerts.Duration = 1000;
			alerts.Opacity = 0.5;
			alerts.ShowAlert("Fading");
			Form window = Window(alerts);
			List<double> seen = new List<double>();
			DateTime start = DateTime.Now;
			// Samples the window's opacity on each poll until the alert is gone, for at most five
			// seconds.
			Assert.True(WaitFor(delegate { seen.Add(window.Opacity); return !alerts.ShowingAlert; }, 5000));
			Assert.True(DateTime.Now - start >= TimeSpan.FromMilliseconds(1000));
			// A fade starts fully transparent, rises to the set opacity, and passes through values
			// in between both going up and coming down.
			Assert.Equal(0, seen[0]);
			Assert.Equal(0.5, Math.Round(MaxOf(seen), 6));
			int top = seen.IndexOf(MaxOf(seen));
			Assert.Contains(seen.GetRange(0, top), o => o > 0 && o < 0.5);
			Assert.Contains(seen.GetRange(top, seen.Count - top), o => o > 0 && o < 0.5);
			Assert.True(window.IsDisposed);
			alerts.Transition = AlertTransition.None;
			alerts.ShowAlert("Plain");
			window = Window(alerts);
			// Without a transition the window shows at the set opacity straight away.
			Assert.Equal(0.5, window.Opacity);
			start = DateTime.Now;
			Assert.True(WaitFor(delegate { return !alerts.ShowingAlert; }, 3000));
			Assert.True(DateTime.Now - start >= TimeSpan.FromMilliseconds(900));
			alerts.Dispose();
		}

		static double MaxOf(List<double> values)
		{
			// Starting at 0 is enough because opacity is clamped to no less than 0.
			double max = 0;
			foreach (double value in values)
				max = Math.Max(max, value);
			return max;
		}

		[Fact]
		public void AlertsShownWhileOneIsUpWaitInTurn()
		{
			DesktopAlert alerts = HeldAlerts();
			Alert first = new Alert(), second = new Alert();
			alerts.ShowAlert(first);
			alerts.ShowAlert(second);
			alerts.ShowAlert("third");
			alerts.ShowAlert(first);
			alerts.ShowAlert(second);
			Assert.True(alerts.ShowingAlert);
			// The host shows first and queues second and "third"; the repeats of first (on screen)
			// and second (already queued) are not queued again, so two wait.
			Assert.Equal(2, alerts.QueuedAlertCount);
			Form window = Window(alerts);
			// Clicking the close command disposes the window and brings up the next queued alert.
			Click(Display(alerts), Center(((AlertCommand)Get(Display(alerts), "fCloseCommand")).Bounds));
			Assert.True(window.IsDisposed);
			Assert.Same(second, Display(alerts).Alert);
			Assert.Equal(1, alerts.QueuedAlertCount);
			window = Window(alerts);
			alerts.Dispose();
			// Disposing the host empties the queue and closes the window on screen.
			Assert.Equal(0, alerts.QueuedAlertCount);
			Assert.False(alerts.ShowingAlert);
			Assert.True(window.IsDisposed);
		}

		[Fact]
		public void ClickingTheTextOrACommandActivates()
		{
			DesktopAlert alerts = HeldAlerts();
			Alert alert = AlertWithCommand("Read me");
			AlertActivateEventArgs fromAlert = null, fromHost = null;
			alert.Activate += delegate(object sender, AlertActivateEventArgs e) { fromAlert = e; };
			alerts.AlertActivated += delegate(object sender, AlertActivateEventArgs e) { fromHost = e; };
			alerts.ShowAlert(alert);
			AlertDisplay display = Display(alerts);
			Point text = Center((Rectangle)Get(display, "fTextBounds"));
			// Hovering the text makes the display's text font underlined.
			Mouse(display, "Move", text);
			using (Font font = (Font)Call(display, "CreateNormalFont"))
				Assert.True(font.Underline);
			// Releasing the mouse on the text raises both the alert's Activate and the host's
			// AlertActivated with no command, and closes the alert.
			Mouse(display, "Up", text);
			Assert.Same(alert, fromAlert.Alert);
			Assert.Same(alert, fromHost.Alert);
			Assert.Null(fromHost.Command);
			Assert.False(alerts.ShowingAlert);
			alerts.ShowAlert(alert);
			// Clicking a command passes that command in both events.
			Click(Display(alerts), Center(alert.Commands[0].Bounds));
			Assert.Same(alert.Commands[0], fromHost.Command);
			Assert.Same(alert.Commands[0], fromAlert.Command);
			fromAlert = fromHost = null;
			// With activation off, neither the text nor a command raises an event and the alert
			// stays up.
			alert.SupportsActivation = false;
			alerts.ShowAlert(alert);
			Click(Display(alerts), text);
			Click(Display(alerts), Center(alert.Commands[0].Bounds));
			Assert.Null(fromHost);
			Assert.Null(fromAlert);
			Assert.True(alerts.ShowingAlert);
			alerts.Dispose();
		}

		[Fact]
		public void TheCloseButtonClosesWithoutActivatingAndTipsNameTheButtons()
		{
			DesktopAlert alerts = HeldAlerts();
			Alert alert = AlertWithCommand("Read me");
			bool activated = false;
			alerts.AlertActivated += delegate { activated = true; };
			alerts.ShowAlert(alert);
			AlertDisplay display = Display(alerts);
			AlertCommand close = (AlertCommand)Get(display, "fCloseCommand");
			object tips = Get(display, "fHelp");
			// The close button's tip is the shared language string; a command's tip is its text.
			Assert.Equal(EyefinderLanguage.CloseAlertText, TipAt(display, tips, Center(close.Bounds)));
			Assert.Equal("Flag", TipAt(display, tips, Center(alert.Commands[0].Bounds)));
			Click(display, Center(close.Bounds));
			Assert.False(alerts.ShowingAlert);
			Assert.False(activated);
			// AllowClose false leaves the display without a close command.
			alert.AllowClose = false;
			alerts.ShowAlert(alert);
			Assert.Null(Get(Display(alerts), "fCloseCommand"));
			alerts.Dispose();
		}

		[Fact]
		public void AMovedWindowSetsTheLocationForLaterAlerts()
		{
			DesktopAlert alerts = HeldAlerts();
			alerts.ShowAlert("Moved");
			// Moving the window writes through to the host's Location and turns on
			// UseCustomLocation, so the next alert opens there.
			Window(alerts).Location = new Point(50, 60);
			Assert.Equal(new Point(50, 60), alerts.Location);
			Assert.True(alerts.UseCustomLocation);
			Click(Display(alerts), Center(((AlertCommand)Get(Display(alerts), "fCloseCommand")).Bounds));
			alerts.ShowAlert("Next");
			Assert.Equal(new Point(50, 60), Window(alerts).Location);
			alerts.Dispose();
		}

		[Fact]
		public void ChangesWhileShownRelayOut()
		{
			DesktopAlert alerts = HeldAlerts();
			Alert alert = new Alert();
			alerts.ShowAlert(alert);
			AlertDisplay display = Display(alerts);
			Rectangle content = (Rectangle)Get(display, "fContentBounds");
			alert.Image = new Bitmap(32, 32);
			// Setting an image while shown relays out at once: the image keeps its size and the
			// content shifts right by at least its width.
			Assert.Equal(new Size(32, 32), ((Rectangle)Get(display, "fImageBounds")).Size);
			Assert.True(((Rectangle)Get(display, "fContentBounds")).X >= content.X + 32);
			alert.Header = "Header";
			Assert.True(((Rectangle)Get(display, "fContentBounds")).Y > ((Rectangle)Get(display, "fHeaderBounds")).Y);
			// Without activation the text gets no clickable bounds.
			alert.SupportsActivation = false;
			Assert.Equal(Rectangle.Empty, Get(display, "fTextBounds"));
			for (int i = 0; i < 30; i++)
				alert.AddCommand("Command " + i, new Bitmap(16, 16));
			alert.Text = "Relaid out";
			// Command buttons are 18 by 18; with thirty of them the last doesn't fit and gets
			// empty bounds, and the content stays above the command row.
			Assert.Equal(new Size(18, 18), alert.Commands[0].Bounds.Size);
			Assert.Equal(Rectangle.Empty, alert.Commands[29].Bounds);
			Assert.True(((Rectangle)Get(display, "fContentBounds")).Bottom <= alert.Commands[0].Bounds.Top);
			alerts.Dispose();
		}

		[Fact]
		public void SettingsAreCheckedAndClamped()
		{
			DesktopAlert alerts = new DesktopAlert();
			Assert.Equal(AlertTransition.Fade, alerts.Transition);
			Assert.Equal(7000, alerts.Duration);
			Assert.Equal(0.8, alerts.Opacity);
			// Duration accepts 1000 to 30000 ms and throws outside that, while Opacity is clamped
			// into 0 to 1 instead of throwing.
			Assert.Throws<ArgumentException>(() => alerts.Duration = 999);
			Assert.Throws<ArgumentException>(() => alerts.Duration = 30001);
			alerts.Duration = 30000;
			alerts.Opacity = 1.5;
			Assert.Equal(1, alerts.Opacity);
			alerts.Opacity = -1;
			Assert.Equal(0, alerts.Opacity);
			Alert alert = new Alert();
			Assert.Throws<ArgumentNullException>(() => alert.AddCommand(null, new Bitmap(16, 16)));
			Assert.Throws<ArgumentNullException>(() => alert.AddCommand("Flag", null));
			AlertCommand command = new AlertCommand("Flag", new Bitmap(16, 16));
			alert.AddCommand(command);
			// The same command object can't be added to an alert twice.
			Assert.Throws<ArgumentException>(() => alert.AddCommand(command));
			Assert.Throws<ArgumentNullException>(() => alerts.ShowAlert((Alert)null));
			alerts.Dispose();
		}
	}

	static class DesktopAlertExtensions
	{
		/// <summary>
		/// Reads the host's private renderer so tests can compare drawn pixels with its
		/// BorderColor.
		/// </summary>
		public static IEyefinderRenderer Renderer(this DesktopAlert alerts)
		{
			return (IEyefinderRenderer)Get(alerts, "fRenderer");
		}
	}
}
