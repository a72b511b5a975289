/*
 * Reports the runtime and operating system through RuntimeInformation. The Mono check compares the
 * start of the framework description with a resource string, ignoring case, and is computed once
 * on first use.
 */
using System;
using System.Runtime.InteropServices;

internal static class PlatformInfo
{
	static readonly Lazy<bool> isMono = new Lazy<bool>(() => GetFrameworkDescription().StartsWith(ResourceStrings.GetString(-1865162355), StringComparison.OrdinalIgnoreCase));
	public static bool IsMono() => isMono.Value;

	public static string GetFrameworkDescription() => RuntimeInformation.FrameworkDescription;

	public static bool IsRunningOn(OSPlatform platform) => RuntimeInformation.IsOSPlatform(platform);
}
