/*
 * Builds a root URI once, at type initialization, by resolving a relative path held in the
 * resource strings against the current assembly path.
 */
#pragma warning disable CS1587
#pragma warning disable CS1591
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal static class ResourceUris
{
    public static readonly Uri RootUri = new Uri(new Uri(AssemblyResolver.GetCurrentPath()), ResourceStrings.ResolveString(1898192449));
}
