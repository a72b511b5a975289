/*
 * Queries and sets the process DPI awareness and reads the system DPI through Win32 calls,
 * returning -1 or false off Windows. Each public method tries the newest API first. When calling
 * it throws because the DLL or export is absent, nested catches fall back to an older call and end
 * in -1 or false.
 */
using System;
using System.Runtime.InteropServices;

namespace GemBox.Drawing
{
	internal static class WindowsInterop
	{
		[DllImport("User32.dll")]
		private static extern IntPtr GetThreadDpiAwarenessContext();

		[DllImport("User32.dll")]
		private static extern int GetAwarenessFromDpiAwarenessContext(IntPtr value);

		[DllImport("Shcore.dll")]
		private static extern int GetProcessDpiAwareness(IntPtr hprocess, out int value);

		[DllImport("User32.dll")]
		private static extern int IsProcessDPIAware();

		[DllImport("User32.dll")]
		private static extern int IsValidDpiAwarenessContext(IntPtr value);

		[DllImport("User32.dll")]
		private static extern int SetProcessDpiAwarenessContext(IntPtr value);

		[DllImport("Shcore.dll")]
		private static extern int SetProcessDpiAwareness(int value);

		[DllImport("User32.dll")]
		private static extern int SetProcessDPIAware();

		[DllImport("User32.dll")]
		private static extern int GetDpiForSystem();

		[DllImport("User32.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("User32.dll")]
		private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("Gdi32.dll")]
		private static extern int GetDeviceCaps(IntPtr hdc, int index);

		/// <summary>
		/// Windows is detected by the presence of the windir environment variable.
		/// </summary>
		public static readonly bool IsWindows = Environment.GetEnvironmentVariable("windir") != null;

		public static int GetDpiAwareness()
		{
			if (!IsWindows)
				return -1;

			try
			{
				// Reports the awareness of the calling thread's context.
				return GetAwarenessFromDpiAwarenessContext(GetThreadDpiAwarenessContext());
			}
			catch
			{
				try
				{
					// A nonzero HRESULT means failure, so the out value is replaced with -1.
					if (GetProcessDpiAwareness(IntPtr.Zero, out int result) != 0)
						result = -1;
					return result;
				}
				catch
				{
					try
					{
						return IsProcessDPIAware();
					}
					catch
					{
						return -1;
					}
				}
			}
		}

		public static bool SetDpiAwareness(int value)
		{
			if (!IsWindows)
				return false;

			try
			{
				// The awareness level maps to a context handle as -value - 1, so 0 becomes -1 and
				// 2 becomes -3; a nonzero result means success.
				var hresult = SetProcessDpiAwarenessContext((IntPtr)(-value - 1));
				return hresult != 0;
			}
			catch
			{
				try
				{
					const int S_OK = 0;
					var maxValue = 2; // The maximum value for the GetProcessDpiAwareness and SetProcessDpiAwareness methods is 2, but 3 for SetProcessDpiAwarenessContext.
					// A level of 3 is clamped to 2 here.
					var hresult = SetProcessDpiAwareness(Math.Min(value, maxValue));
					return hresult == S_OK;
				}
				catch
				{
					try
					{
						var result = SetProcessDPIAware();
						return result != 0;
					}
					catch
					{
						return false;
					}
				}
			}
		}

		/// <summary>
		/// Reads vertical logical pixels per inch from the screen device context and releases the
		/// context afterwards; returns -1 when no context is obtained.
		/// </summary>
		private static int GetLOGPIXELSY()
		{
			var hdc = GetDC(IntPtr.Zero);
			if (hdc == IntPtr.Zero)
				return -1;

			const int LOGPIXELSY = 90;
			var result = GetDeviceCaps(hdc, LOGPIXELSY);
			ReleaseDC(IntPtr.Zero, hdc);

			return result;
		}

		public static int GetDpi()
		{
			if (!IsWindows)
				return -1;

			try
			{
				var result = GetDpiForSystem();
				return result;
			}
			catch
			{
				try
				{
					var result = GetLOGPIXELSY();
					return result;
				}
				catch
				{
					return -1;
				}
			}
		}
	}
}
