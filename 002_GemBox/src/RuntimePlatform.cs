/*
 * Wraps RuntimeInformation queries. IsFrameworkMatch tests once, lazily, whether the framework
 * description starts with ".NET" ignoring case, and reuses that answer on later calls.
 */
using System;
using System.Buffers;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal static class RuntimePlatform
{
    private static readonly Lazy<bool> frameworkMatch = new Lazy<bool>(() => GetFrameworkDescription().StartsWith(".NET", StringComparison.OrdinalIgnoreCase));
    public static bool IsFrameworkMatch()
    {
        return frameworkMatch.Value;
    }
    public static string GetFrameworkDescription()
    {
        return RuntimeInformation.FrameworkDescription;
    }
    public static bool IsOSPlatform(OSPlatform platform)
    {
        return RuntimeInformation.IsOSPlatform(platform);
    }
}
