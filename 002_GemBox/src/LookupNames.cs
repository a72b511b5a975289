/*
 * Holds two fixed name lists stored as arrays typed as IEnumerable<String>: a primary list of two
 * names and a fallback list of three.
 */
using System;
using System.Collections.Generic;

internal static class LookupNames
{
    public static readonly IEnumerable<String> PrimaryNames = new[] { ResourceStrings.ResolveString(1898405834), ResourceStrings.ResolveString(1898405864) };
    public static readonly IEnumerable<String> FallbackNames = new[] { ResourceStrings.ResolveString(1898404878), ResourceStrings.ResolveString(1898404864), ResourceStrings.ResolveString(1898404922) };
}
