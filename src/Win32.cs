/*
 * Declares the user32 and gdi32 functions that the program calls through platform invoke. These
 * cover window enumeration, visibility and title text for the window list, and window rectangles,
 * device contexts, compatible bitmaps, PrintWindow and BitBlt for copying a window's image. RECT's
 * sequential layout matches the native four-int rectangle that GetWindowRect fills.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GhostWorld
{
	/// <summary>
	/// The user32.dll calls of the window capture and the window list; they need Windows.
	/// </summary>
	public class User32
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// EnumWindows calls this once for each top-level window; returning false stops the
		/// enumeration early.
		/// </summary>
		public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);
		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);
		[DllImport("user32.dll")]
		public static extern bool PrintWindow(IntPtr hWnd, IntPtr hdcBlt, IntPtr nFlags);
		[DllImport("user32.dll")]
		public static extern bool EnumWindows(EnumWindowsProc enumFunc, IntPtr lParam);
		[DllImport("user32.dll")]
		public static extern bool IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowTextLength(IntPtr hWnd);
		/// <summary>
		/// GetWindowText copies at most count - 1 characters plus a terminating null, so callers
		/// pass the title's length plus one. CharSet.Auto selects the Unicode version on current
		/// Windows.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int count);
	}

	/// <summary>
	/// The gdi32.dll calls of the window capture; they need Windows.
	/// </summary>
	public class GDI32
	{
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);
		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hDC);
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
	}
}
