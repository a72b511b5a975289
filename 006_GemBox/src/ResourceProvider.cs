/*
 * Holds one process-wide resolver that GetSource uses to turn names into stream sources;
 * SetResolver must be called first.
 */
using System;

internal static class ResourceProvider
{
    private static ResourceResolver resolver;

    public static void SetResolver(ResourceResolver resolver) => ResourceProvider.resolver = resolver;

    internal static StreamSource2 GetSource(string name)
    {
        if (ResourceProvider.resolver == null)
            throw new InvalidOperationException(ResourceStrings.GetString(-1865179926));
        // A null name throws ArgumentNullException, checked after the resolver.
        return name != null ? ResourceProvider.resolver.Resolve(name) : throw new ArgumentNullException(ResourceStrings.GetString(-1865182416));
    }
}
