/// <summary>
/// Returns true unless both IsRuntimeSupported and aegq are false, in which case AllowFallback
/// decides.
/// </summary>
internal static class PlatformChecks
{
	public static bool IsRestricted()
	{
		if (!WpfAvailability.IsRuntimeSupported() && !LibrarySupport.aegq())
		{
			return WpfAvailability.AllowFallback();
		}
		return true;
	}
}
