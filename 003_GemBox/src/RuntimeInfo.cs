/*
 * Reports the runtime framework and OS platform from RuntimeInformation. It also caches whether
 * the framework description starts with a fixed label, compared ignoring case.
 */
using System;
using System.Runtime.InteropServices;
internal static class RuntimeInfo
{
	[Serializable]
	private sealed class FrameworkCheck
	{
		public static readonly FrameworkCheck Instance = new FrameworkCheck();

		public FrameworkCheck()
		{
		}

		internal bool MatchesFramework()
		{
			return RuntimeInfo.GetFrameworkDescription().StartsWith(StringTable.GetLabel(-535572200), StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Lazy runs the check on the first IsFrameworkMatch call and reuses that result afterwards;
	/// its default mode lets only one thread run the check.
	/// </summary>
	private static readonly System.Lazy<bool> frameworkMatch = new System.Lazy<bool>(FrameworkCheck.Instance.MatchesFramework);

	public static bool IsFrameworkMatch()
	{
		return frameworkMatch.Value;
	}

	public static string GetFrameworkDescription()
	{
		return RuntimeInformation.FrameworkDescription;
	}

	public static bool IsOsPlatform(OSPlatform platform)
	{
		return RuntimeInformation.IsOSPlatform(platform);
	}
}
