using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal static class DpiAwareness
{
	[DllImport("User32.dll", EntryPoint = "GetThreadDpiAwarenessContext")]
	private static extern IntPtr GetThreadDpiAwarenessContext();

	[DllImport("User32.dll", EntryPoint = "GetAwarenessFromDpiAwarenessContext")]
	private static extern int GetAwarenessFromDpiAwarenessContext(IntPtr context);

	[DllImport("Shcore.dll", EntryPoint = "GetProcessDpiAwareness")]
	private static extern int GetProcessDpiAwareness(IntPtr process, out int awareness);

	[DllImport("User32.dll", EntryPoint = "IsProcessDPIAware")]
	private static extern int IsProcessDPIAware();

	[DllImport("User32.dll", EntryPoint = "IsValidDpiAwarenessContext")]
	private static extern int IsValidDpiAwarenessContext(IntPtr context);

	[DllImport("User32.dll", EntryPoint = "SetProcessDpiAwarenessContext")]
	private static extern int SetProcessDpiAwarenessContext(IntPtr context);

	[DllImport("Shcore.dll", EntryPoint = "SetProcessDpiAwareness")]
	private static extern int SetProcessDpiAwarenessNative(int awareness);

	[DllImport("User32.dll", EntryPoint = "SetProcessDPIAware")]
	private static extern int SetProcessDPIAware();

	[DllImport("User32.dll", EntryPoint = "GetDpiForSystem")]
	private static extern int GetDpiForSystem();

	[DllImport("User32.dll", EntryPoint = "GetDC")]
	private static extern IntPtr GetDC(IntPtr window);

	[DllImport("User32.dll", EntryPoint = "ReleaseDC")]
	private static extern int ReleaseDC(IntPtr window, IntPtr deviceContext);

	[DllImport("Gdi32.dll", EntryPoint = "GetDeviceCaps")]
	private static extern int GetDeviceCaps(IntPtr deviceContext, int index);

	/// <summary>
	/// Every DPI call is skipped unless this environment variable is set.
	/// </summary>
	public static readonly bool IsEnabled = Environment.GetEnvironmentVariable(StringResources.GetString(1104279125)) != null;

	public static int GetDpiAwareness()
	{
		if (!DpiAwareness.IsEnabled)
		{
			return -1;
		}
		// Each catch falls back to an older API when the newer entry point or DLL is missing on
		// the running Windows; -1 means the awareness could not be determined.
		try
		{
			return DpiAwareness.GetAwarenessFromDpiAwarenessContext(DpiAwareness.GetThreadDpiAwarenessContext());
		}
		catch
		{
			try
			{
				int awareness;
				if (DpiAwareness.GetProcessDpiAwareness(IntPtr.Zero, out awareness) != 0)
				{
					awareness = -1;
				}
				return awareness;
			}
			catch
			{
				try
				{
					// Returns 0 or 1, which lines up with unaware and system aware.
					return DpiAwareness.IsProcessDPIAware();
				}
				catch
				{
					return -1;
				}
			}
		}
	}

	public static bool SetDpiAwareness(int awareness)
	{
		if (!DpiAwareness.IsEnabled)
		{
			return false;
		}
		bool result;
		try
		{
			// Maps awareness 0, 1, 2, 3 to the pseudo-handles -1, -2, -3, -4 that
			// SetProcessDpiAwarenessContext takes. Only an exception moves on to an older API; a
			// false return is reported as is.
			result = (DpiAwareness.SetProcessDpiAwarenessContext((IntPtr)(-awareness - 1)) != 0);
		}
		catch
		{
			try
			{
				// SetProcessDpiAwareness accepts only 0 to 2 and returns S_OK (0) on success, so
				// higher levels are clamped.
				result = (DpiAwareness.SetProcessDpiAwarenessNative(Math.Min(awareness, 2)) == 0);
			}
			catch
			{
				try
				{
					// This last fallback takes no level and always requests system awareness.
					result = (DpiAwareness.SetProcessDPIAware() != 0);
				}
				catch
				{
					result = false;
				}
			}
		}
		return result;
	}

	private static int GetDeviceDpi()
	{
		IntPtr deviceContext = DpiAwareness.GetDC(IntPtr.Zero);
		if (deviceContext == IntPtr.Zero)
		{
			return -1;
		}
		// 90 is LOGPIXELSY, the vertical logical pixels per inch. The context from
		// GetDC(IntPtr.Zero) covers the whole screen and must be released after the read.
		int dpi = DpiAwareness.GetDeviceCaps(deviceContext, 90);
		DpiAwareness.ReleaseDC(IntPtr.Zero, deviceContext);
		return dpi;
	}

	public static int GetSystemDpi()
	{
		if (!DpiAwareness.IsEnabled)
		{
			return -1;
		}
		int result;
		try
		{
			// When GetDpiForSystem is unavailable, the screen device context is queried instead;
			// -1 means neither worked.
			result = DpiAwareness.GetDpiForSystem();
		}
		catch
		{
			try
			{
				result = DpiAwareness.GetDeviceDpi();
			}
			catch
			{
				result = -1;
			}
		}
		return result;
	}
}
