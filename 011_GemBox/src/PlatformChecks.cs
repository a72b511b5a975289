/// <summary>
/// Thin wrappers over the System.OperatingSystem host checks. The SupportedOSPlatformGuard
/// attributes let platform analyzers treat code guarded by the Windows, macOS and Android checks as
/// limited to that platform.
/// </summary>
internal static class PlatformChecks {
    [System.Runtime.Versioning.SupportedOSPlatformGuard("windows")]
    public static bool IsWindowsHost() {
        return System.OperatingSystem.IsWindows();
    }

    public static bool IsLinuxHost() {
        return System.OperatingSystem.IsLinux();
    }

    [System.Runtime.Versioning.SupportedOSPlatformGuard("macos")]
    public static bool IsMacOSHost() {
        return System.OperatingSystem.IsMacOS();
    }

    [System.Runtime.Versioning.SupportedOSPlatformGuard("android")]
    public static bool IsAndroidHost() {
        return System.OperatingSystem.IsAndroid();
    }
}
