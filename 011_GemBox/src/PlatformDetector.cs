/// <summary>
/// True if WPF renders, FeatureFlagB is on, or fallback is allowed.
/// </summary>
internal static class PlatformDetector
{
    public static bool IsRestrictedPlatform() => WpfSupport.IsRenderingSupported() || FeatureFlagB.IsEnabled() || WpfSupport.AllowFallback();
}
