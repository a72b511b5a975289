/*
 * Detects once, during type initialization, whether the WPF FontFamily type can be loaded. It
 * combines that result with a runtime check to decide whether WPF-based features can run, must
 * fall back or must be refused.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Resources;

#nullable disable
internal static class WpfAvailability
{
    public static readonly bool IsAvailable = CheckAvailable();

    /// <summary>
    /// The typeof sits in a separate method so that a missing assembly fails when that method is
    /// compiled and called inside this try, rather than when CheckAvailable itself is compiled.
    /// </summary>
    private static bool CheckAvailable()
    {
        try
        {
            return HasFontFamilyType();
        }
        catch (FileNotFoundException)
        {
            return false;
        }
        catch (TypeInitializationException)
        {
            return false;
        }
    }

    private static bool HasFontFamilyType()
    {
        return typeof(System.Windows.Media.FontFamily) != null;
    }

    public static bool IsRuntimeSupported()
    {
        return IsAvailable && RuntimeDetection.bqsk.allq();
    }

    public static bool AllowFallback()
    {
        return true;
    }

    /// <summary>
    /// Returns false when everything is supported and true when the caller should use the fallback.
    /// If no fallback is requested, an unsupported runtime throws instead, and a missing WPF
    /// assembly always throws.
    /// </summary>
    public static bool EnsureSupported(bool useFallback)
    {
        if (!IsAvailable)
        {
            throw new NotSupportedException(ResourceStrings.ResolveString(1898172543));
        }

        if (!RuntimeDetection.bqsk.allq())
        {
            if (useFallback && AllowFallback())
            {
                return true;
            }

            throw new NotSupportedException(ResourceStrings.ResolveString(1898172515));
        }

        return false;
    }

    public static bool TryGetContentFile(Attribute attribute, out string path)
    {
        if (attribute is AssemblyAssociatedContentFileAttribute contentFile)
        {
            path = contentFile.RelativeContentFilePath;
            return true;
        }

        path = null;
        return false;
    }

    public static bool TryGetWpfAssembly(out Assembly assembly)
    {
        assembly = typeof(System.Windows.Media.FontFamily).Assembly;
        return assembly != null;
    }
}
#nullable restore
