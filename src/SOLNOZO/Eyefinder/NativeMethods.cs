/*
 * Gathers user32 declarations for platform invoke into one class that cannot be instantiated:
 * window device contexts, message hooks with their callback and data struct, class names and
 * window rectangles, plus message numbers and flag values for callers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SOLNOZO.Eyefinder {

	internal class NativeMethods  {

		#region Declarations
		/// <summary>
		/// In hexadecimal, 133 is 0x85 and 791 is 0x317.
		/// </summary>
		public const int NonClientPaintMessage = 133;
		public const int PrintMessage = 791;
		public const int FlagOne = 1;
		public const int FlagTwo = 2;
		public const int FlagFour = 4;

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern IntPtr SetWindowsHookEx(int idHook, HookCallback lpfn, IntPtr hMod, uint dwThreadId);

		[DllImport("user32.dll", SetLastError=true)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, int ProcessId);

		[DllImport("user32.dll")]
		public static extern bool UnhookWindowsHookEx(IntPtr hHook);

		[DllImport("user32.dll")]
		public static extern int CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, ref CallWndProcData cwp);

		[DllImport("user32.dll")]
		public static extern int GetClassName(IntPtr hWnd, [Out] StringBuilder s, int n);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, out WindowRect lpRect);

		/// <summary>
		/// Keep a reference to the delegate passed to SetWindowsHookEx until UnhookWindowsHookEx,
		/// or the garbage collector may free it while Windows still calls it.
		/// </summary>
		public delegate int HookCallback(int code, IntPtr wParam, ref CallWndProcData cwp);

		/// <summary>
		/// Fields are laid out in sequence, so their order is the marshalled layout and must not
		/// change.
		/// </summary>
		public struct CallWndProcData {
			public IntPtr LParam;
			public IntPtr WParam;
			public int Message;
			public IntPtr Window;
		}

		public struct WindowRect {
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}
		#endregion

		#region Private constructor
		private NativeMethods() {}
		#endregion
	}
}
