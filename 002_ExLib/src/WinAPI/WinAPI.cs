/*
 * Declares the user32 functions used by Win, with window handles passed either as IntPtr or as
 * Int32.
 */
using System;
using System.Runtime.InteropServices;


namespace ExLib.WinAPI
{
	public static class WinAPI
	{
		[DllImport("user32.dll")]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		public static extern Int32 GetWindowThreadProcessId(IntPtr hWnd, out Int32 lpdwProcessId);

		/// <summary>
		/// Int32-handle overload, so the handle walk in Win can pass the Int32 values returned by
		/// FindWindow and GetWindow.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern Int32 GetWindowThreadProcessId(Int32 hWnd, out Int32 lpdwProcessId);

		[DllImport("user32.dll")]
		public static extern Int32 FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		public static extern Int32 IsWindowVisible(Int32 hWnd);

		[DllImport("user32.dll")]
		public static extern Int32 GetParent(Int32 hWnd);

		[DllImport("user32.dll")]
		public static extern Int32 GetWindow(Int32 hWnd, Int32 wCmd);

		[DllImport("user32.dll")]
		public static extern Int32 GetWindowRect(Int32 hWnd, out RECT lpRect);
	}

	/// <summary>
	/// Field order left, top, right, bottom matches the Win32 RECT that GetWindowRect fills.
	/// </summary>
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}
}
