using System;

internal static class ResourceProvider
{
    private static ResourceResolver resolver;

    public static void SetResolver(ResourceResolver a) => ResourceProvider.resolver = a;

    /// <summary>
    /// SetResolver must be called first; the name must not be null.
    /// </summary>
    internal static StreamSource2 GetSource(string a)
    {
        if (ResourceProvider.resolver == null)
            throw new InvalidOperationException(ResourceStrings.GetString(-1865179926));
        return a != null ? ResourceProvider.resolver.Resolve(a) : throw new ArgumentNullException(ResourceStrings.GetString(-1865182416));
    }
}
