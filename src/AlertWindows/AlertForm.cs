/*
 * Hosts one alert as a borderless, topmost popup that never takes activation. It fades the popup
 * in, holds it, fades it out and then asks the alert to close. The manager builds it with the
 * alert, renderer and settings, then calls StartShowing, which places the window and starts a 40
 * ms timer. OnTimerTick moves fPhase from 0 (showing) to 1 (holding) to 2 (hiding), and
 * fTransitionStep counts ticks within the current phase. The alert's display control fills the
 * area below a 7-pixel gripper that this form paints itself, and dragging the body moves the
 * window and writes the new place back to the host.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using SOLNOZO.Eyefinder;
using SOLNOZO.Eyefinder.Alerts;

namespace AlertWindows
{
	partial class AlertForm : Form
	{
		#region Static methods and fields

		/// <summary>
		/// Win32 constants and user32 imports used to show the window without activating it, to
		/// refuse activation on click and to start a caption drag from the body.
		/// </summary>
		static class NativeMethods
		{
			public const int WmMouseActivate = 0x21;
			public const int WmSetFocus = 0x07;
			public const int MaNoActivate = 3;
			public const int SwpNoActivate = 0x10;
			public const int SwpShowWindow = 0x40;
			public const int HwndTopmost = -1;
			public const int WmNcLButtonDown = 0xA1;
			public const int HtCaption = 2;

			/// <summary>
			/// SetWindowPos places the window in the topmost band and shows it in one call, and
			/// SwpNoActivate leaves the focus where it was.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SetWindowPos")]
			public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int flags);
			[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint="SendMessage")]
			public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
		}

		#endregion

		Alert fAlert;
		IEyefinderRenderer fRenderer;
		AlertTransition fTransition;
		int fDuration;
		double fOpacity;
		Rectangle fAlertBounds;
		/// <summary>
		/// 0 while showing, 1 while held fully visible, 2 while hiding.
		/// </summary>
		int fPhase;
		Form fHostWindow;
		int fPreferredWidth;
		int fPreferredHeight;
		Timer fTimer;
		/// <summary>
		/// Starts at -1 so that the first tick raises it to 0 and the fade-in begins at opacity 0.
		/// </summary>
		int fTransitionStep = -1;

		/// <summary>
		/// Throws InvalidOperationException when the alert's CreateDisplay returns null. The timer
		/// is created here but only started by StartShowing, and the form becomes an owned form of
		/// ownerForm when one is given.
		/// </summary>
		public AlertForm(Alert alert, IEyefinderRenderer renderer, AlertTransition transition,
			int duration, double opacity, Rectangle bounds, RightToLeft rtl, Form ownerForm)
		{
			fAlert = alert;
			fRenderer = renderer;
			fTransition = transition;
			fDuration = duration;
			fOpacity = opacity;
			fAlertBounds = bounds;
			fHostWindow = ownerForm;
			SetStyle(
				ControlStyles.DoubleBuffer |
				ControlStyles.AllPaintingInWmPaint |
				ControlStyles.ResizeRedraw |
				ControlStyles.UserPaint, true);
			RightToLeft = rtl;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			AlertDisplay display = alert.CreateDisplay(renderer);
			if (display == null)
				throw new InvalidOperationException("The CreateDisplay method on the specified alert returned a null reference.");
			Controls.Add(display);
			display.Dock = DockStyle.Fill;
			fTimer = new Timer();
			fTimer.Interval = 40; // 25fps - looks perfectly smooth for this low motion.
			fTimer.Tick += new EventHandler(OnTimerTick);
			if (ownerForm != null)
				ownerForm.AddOwnedForm(this);
		}

		/// <summary>
		/// Only the timer is disposed here; the display control is a child in Controls and is
		/// disposed with the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				fTimer.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shrinks the client area by the 1-pixel border on each side and by the 7-pixel gripper
		/// strip at the top, so the Fill-docked display sits below the gripper drawn in OnPaint.
		/// Example: a 329x74 form yields a 327x65 rectangle starting at (1, 8).
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rect = base.DisplayRectangle;
				rect.Inflate(-1, -1);
				rect.Y += 7;
				rect.Height -= 7;
				return rect;
			}
		}

		#region Show/hide mechanism

		/// <summary>
		/// Number of ticks each fade takes; at the 40 ms interval a fade lasts about 400 ms.
		/// </summary>
		const int FadeSteps = 10;

		/// <summary>
		/// Opacity starts at 0 only for the Fade transition; otherwise the window appears at the
		/// set opacity at once and the timer only measures the hold.
		/// </summary>
		public void StartShowing()
		{
			Bounds = fAlertBounds;
			Opacity = (fTransition == AlertTransition.Fade ? 0 : fOpacity);
			NativeMethods.SetWindowPos(Handle, NativeMethods.HwndTopmost, fAlertBounds.X, fAlertBounds.Y,
				fAlertBounds.Width, fAlertBounds.Height, NativeMethods.SwpNoActivate | NativeMethods.SwpShowWindow);
			// Under Mono the call above only prints, so the window is shown through Windows Forms too.
			Visible = true;
			fTimer.Start();
		}

		/// <summary>
		/// Trace with Fade and Duration 7000: steps 0 to 9 raise opacity in tenths of fOpacity, and
		/// step 10 sets full opacity and enters phase 1. The hold ends at step 175, when 175*40
		/// reaches 7000. Phase 2 steps 1 to 9 then lower opacity from 9/10 to 1/10, and step 10
		/// stops the timer and closes. With any other transition, the first tick of phase 0 goes
		/// straight to phase 1 and the first tick of phase 2 closes.
		/// </summary>
		void OnTimerTick(object sender, EventArgs e)
		{
			fTransitionStep++;
			if (fPhase == 1)
			{
				// Fully shown: hold for the duration.
				if (fTransitionStep * fTimer.Interval >= fDuration)
				{
					fPhase = 2;
					fTransitionStep = 0;
				}
			}
			else if (fTransition == AlertTransition.Fade && fTransitionStep < FadeSteps)
			{
				// Phase 0 fades in, phase 2 fades out.
				int step = (fPhase == 0 ? fTransitionStep : FadeSteps - fTransitionStep);
				Opacity = fOpacity * step / FadeSteps;
			}
			else if (fPhase == 0)
			{
				Opacity = fOpacity;
				fPhase = 1;
				fTransitionStep = 0;
			}
			else
			{
				fTimer.Stop();
				// RequestClose goes through the host, which closes this form and shows the next
				// queued alert.
				fAlert.RequestClose();
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Keeps showing the window from activating it, so the user's current window keeps the
		/// focus.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		/// <summary>
		/// Answering WM_MOUSEACTIVATE with MA_NOACTIVATE lets clicks reach the alert without
		/// activating it. For WM_SETFOCUS, wParam holds the window that lost focus; when that
		/// window is a control of this process, focus goes back to its top-level form.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == NativeMethods.WmMouseActivate)
			{
				m.Result = new IntPtr(NativeMethods.MaNoActivate);
			}
			else if (m.Msg == NativeMethods.WmSetFocus && Control.FromHandle(m.WParam) != null)
				Control.FromHandle(m.WParam).TopLevelControl.Focus(); // Mono focuses every form it shows: give the focus back
			else
				base.WndProc(ref m);
		}

		/// <summary>
		/// Records the new bounds and switches the host to its custom location, so the next alert
		/// opens where this one was moved.
		/// </summary>
		protected override void OnMove(EventArgs e)
		{
			base.OnMove(e);
			fAlertBounds = Bounds;
			fAlert.Host.Location = fAlertBounds.Location;
			fAlert.Host.UseCustomLocation = true;
		}

		/// <summary>
		/// Releasing mouse capture first lets the simulated WM_NCLBUTTONDOWN on HTCAPTION start the
		/// system's own move loop, so the window follows the mouse.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Start normal drag operation on the form body - the same as if its caption bar / titlebar
			if (e.Button == MouseButtons.Left)
			{
				Capture = false;
				NativeMethods.SendMessage(Handle, NativeMethods.WmNcLButtonDown, NativeMethods.HtCaption, 0);
			}
		}

		/// <summary>
		/// The renderer paints the whole client area, including the border and the gripper strip.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			fRenderer.DrawDesktopAlertBackground(pevent.Graphics, ClientRectangle);
		}

		/// <summary>
		/// The gripper is the 7-pixel band inside the 1-pixel border that DisplayRectangle leaves
		/// free.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle grip = ClientRectangle;
			grip.Inflate(-1, -1);
			grip.Height = 7;
			fRenderer.DrawGripper(e.Graphics, grip);
		}

		#endregion
	}
}
