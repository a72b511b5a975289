/*
 * Finds out once whether the WPF FontFamily type can be loaded, and uses that result with the
 * current DispatcherContext to decide whether the feature is supported. RequireSupport throws when
 * WPF is absent. When the dispatcher is unusable, it returns true only if fallback is allowed and
 * otherwise throws. Helpers read a content file path from an attribute and get the assembly that
 * defines FontFamily.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Resources;

internal static class ImageSignatureProbe
{
    /// <summary>
    /// Set once during type initialization, so every later call reads the cached result.
    /// </summary>
    public static readonly bool IsWpfPresent = Check();
    private static bool Check()
    {
        try
        {
            return CheckInternal();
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

    /// <summary>
    /// Referring to the type makes the presentation assembly load; if that fails, Check catches the
    /// exception and returns false.
    /// </summary>
    private static bool CheckInternal() =>
        typeof(FontFamily) != null;

    public static bool IsSupported()
    {
        return IsWpfPresent && DispatcherContext.Current.IsUsable();
    }

    public static bool IsAlwaysAllowed()
    {
        return true;
    }

    /// <summary>
    /// A true result tells the caller to take the fallback path, and false means the dispatcher is
    /// usable. IsAlwaysAllowed returns true, so allowFallback alone decides.
    /// </summary>
    public static bool RequireSupport(bool allowFallback)
    {
        if (!IsWpfPresent)
            throw new NotSupportedException(StringResources.GetString(1104258424));

        var usable = DispatcherContext.Current.IsUsable();
        if (!usable)
        {
            if (allowFallback && IsAlwaysAllowed())
                return true;

            throw new NotSupportedException(StringResources.GetString(1104257692));
        }

        return false;
    }

    public static bool TryGetContentFilePath(Attribute a, out string path)
    {
        if (a is AssemblyAssociatedContentFileAttribute attribute)
        {
            path = attribute.RelativeContentFilePath;
            return true;
        }

        // On failure path is null, and the null-forgiving operator only silences the nullable
        // warning.
        path = null!;
        return false;
    }

    public static bool TryGetPresentationAssembly(out Assembly assembly)
    {
        assembly = typeof(FontFamily).Assembly!;
        return assembly != null;
    }
}
