/*
 * Combines a resource string with the entry assembly's path into a Uri, once, when the type is
 * initialised.
 */
using System;

internal static class ProjectLinks
{
    public static readonly Uri HomepageUri =
        new Uri(new Uri(AssemblyResolver.GetEntryAssemblyPath()), StringResources.GetString(1104275681));
}
