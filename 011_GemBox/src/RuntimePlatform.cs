using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

internal static class RuntimePlatform {
    /// <summary>
    /// The value is computed once per process on first use.
    /// </summary>
    private static readonly Lazy<bool> isMono = new Lazy<bool>(() =>
        GetFrameworkDescription().StartsWith(StringTable.bvwc(-1060751221), StringComparison.OrdinalIgnoreCase));

    public static bool IsMono() {
        return isMono.Value;
    }

    public static string GetFrameworkDescription() {
        return RuntimeInformation.FrameworkDescription;
    }

    public static bool IsRunningOn(OSPlatform platform) {
        return RuntimeInformation.IsOSPlatform(platform);
    }
}
