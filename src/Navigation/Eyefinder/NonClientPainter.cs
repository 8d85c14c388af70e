/*
 * A NativeWindow subclass that intercepts a hooked window's non-client paint and print messages
 * and draws a gripper over them. It uses the renderer, margin width and direction that are fixed
 * at construction, and every other message goes to the default window procedure.
 */
namespace SOLNOZO.Eyefinder
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Provides support for hooking into the UI messages of Windows Forms controls.
	/// </summary>
	internal partial class NonClientPainter : NativeWindow
	{
		private const int WM_NCPAINT = 0x0085;
		private const int WM_PRINT = 0x0317;

		private IEyefinderRenderer renderer;                    // The renderer used for drawing.
		private int marginWidth;                        // The width of the margin.
		private bool rtl;                                   // Indicates whether this control is right to left.

		public NonClientPainter(IEyefinderRenderer renderer,
			int marginWidth, bool rtl)
		{
			this.renderer = renderer;
			this.marginWidth = marginWidth;
			this.rtl = rtl;
		}

		/// <summary>
		/// Paints the hooked window's frame through the renderer, over the window's whole bounds.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> of the window's device context.</param>
		private void DrawGripper(Graphics g)
		{
			NativeMethods.WindowRect rect;
			NativeMethods.GetWindowRect(Handle, out rect);
			renderer.DrawMenuBackground(g, new Rectangle(0, 0, rect.Right - rect.Left, rect.Bottom - rect.Top), marginWidth, rtl);
		}

		protected override void WndProc(ref Message m)
		{
			// The messages WM_NCPAINT and WM_PRINT are intercepted so that the
			// gripper is drawn on top of the window's own painting.
			switch (m.Msg)
			{
				case WM_NCPAINT:
					// For WM_NCPAINT the base procedure is never called. The window DC covers the
					// non-client area. The Graphics is disposed before ReleaseDC returns that DC,
					// and the zero result marks the message as handled.
					System.IntPtr parentDC = NativeMethods.GetWindowDC(m.HWnd);
					using (Graphics g = Graphics.FromHdc(parentDC))
					{
						DrawGripper(g);
					}
					NativeMethods.ReleaseDC(m.HWnd, parentDC);
					m.Result = IntPtr.Zero;
					break;
				case WM_PRINT:
					// Allow the window to draw itself first. This saves having
					// to draw the other window elements manually.
					base.WndProc(ref m);
					// Draw the gripper.
					using (Graphics g = Graphics.FromHdc(m.WParam))
					{
						// For WM_PRINT, WParam carries the target device context, so the gripper
						// is drawn onto the printed image after the window has painted itself.
						DrawGripper(g);
					}
					break;
				default:
					base.WndProc(ref m);
					break;
			}
		}
	}

}
