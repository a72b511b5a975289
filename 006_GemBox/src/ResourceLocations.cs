/*
 * Resolves a relative resource path against the assembly text URI once, at type initialization.
 */
using System;

internal static class ResourceLocations
{
	public static readonly Uri BaseUri = new Uri(new Uri(AssemblyResolver.GetAssemblyText()), ResourceStrings.GetString(-1865142450));
}
