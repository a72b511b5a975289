/*
 * Detects once whether the assembly holding FontFamily can be loaded. That result is combined with
 * a platform check to decide whether rendering can run, may fall back, or must fail.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;

internal static class WpfSupport
{
    /// <summary>
    /// Evaluated when the type initializes; a missing assembly or a failed type initializer yields
    /// false instead of an exception.
    /// </summary>
    public static readonly bool IsWpfLoaded = CheckWpfLoaded();

    private static bool CheckWpfLoaded()
    {
        try
        {
            return IsFontFamilyAvailable();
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

    private static bool IsFontFamilyAvailable()
    {
        // Kept as a separate method so that loading FontFamily's assembly happens when this method
        // is compiled, inside the caller's try; once loading succeeds, the comparison is true.
        return typeof(FontFamily) != null;
    }

    public static bool IsRenderingSupported()
    {
        return IsWpfLoaded && PlatformInfo.Current.IsSupported();
    }

    public static bool AllowFallback()
    {
        return true;
    }

    /// <summary>
    /// Throws first if WPF is not loaded. Otherwise it returns false when the platform is
    /// supported, returns true when a fallback is permitted, and throws in every other case.
    /// </summary>
    public static bool RequireSupport(bool allowFallback)
    {
        if (!IsWpfLoaded)
            throw new NotSupportedException(StringTable.Get(-1060903226));

        if (PlatformInfo.Current.IsSupported())
            return false;

        if (allowFallback && AllowFallback())
            return true;

        throw new NotSupportedException(StringTable.Get(-1060903382));
    }

    public static bool TryGetContentFile(Attribute attribute, out string path)
    {
        // Reports a path only for AssemblyAssociatedContentFileAttribute; any other attribute
        // gives null and false.
        if (attribute is AssemblyAssociatedContentFileAttribute contentFileAttribute)
        {
            path = contentFileAttribute.RelativeContentFilePath;
            return true;
        }

        path = null;
        return false;
    }

    public static bool TryGetAssembly(out Assembly assembly)
    {
        assembly = typeof(FontFamily).Assembly;
        return assembly != null;
    }
}
