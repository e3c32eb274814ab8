using System;
using System.Collections.Generic;
using System.Text;

namespace GhostWorld.ElementBase
{
	/// <summary>
	/// A top-level window of the desktop.
	/// </summary>
	public class Window
	{
		public string Title;
		public IntPtr hWnd;
	}

	/// <summary>
	/// The visible top-level windows that have a title. Needs Windows (user32.dll).
	/// </summary>
	public class Windows : List<Window>
	{
		public Windows()
		{
			User32.EnumWindows(delegate(IntPtr hWnd, IntPtr lParam)
			{
				int length = User32.GetWindowTextLength(hWnd);
				if (User32.IsWindowVisible(hWnd) && length > 0)
				{
					StringBuilder title = new StringBuilder(length + 1);
					User32.GetWindowText(hWnd, title, title.Capacity);
					Window window = new Window();
					window.Title = title.ToString();
					window.hWnd = hWnd;
					Add(window);
				}
				return true;
			}, IntPtr.Zero);
		}
	}
}
