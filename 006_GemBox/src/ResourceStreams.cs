/*
 * Static gateway that opens resource streams through one shared IResourceOpener; SetProvider must
 * run first, and the last opener set, null included, applies to every caller.
 */
using System;
using System.IO;
using GemBox.Document;

internal sealed class ResourceStreams
{
    private static IResourceOpener provider;

    public static void SetProvider(IResourceOpener opener)
    {
        provider = opener;
    }

    internal static Stream OpenResource(string category, string name)
    {
        if (provider == null) throw new InvalidOperationException(ResourceStrings.GetString(-1865182427));
        if (category == null) throw new ArgumentNullException(ResourceStrings.GetString(-1865182455));
        if (name == null) throw new ArgumentNullException(ResourceStrings.GetString(-1865182338));
        return provider.OpenResource(category, name);
    }
}
