/*
 * Holds two fixed lists of names, resolved from resource strings once when the class is first
 * initialized and exposed as IEnumerable<string>.
 */
using System.Collections.Generic;

internal static class KnownNameLists
{
    public static readonly IEnumerable<string> PrimaryNames = new string[] { ResourceStrings.ResolveString(1898423601), ResourceStrings.ResolveString(1898423586) };

    public static readonly IEnumerable<string> SecondaryNames = new string[]
        { ResourceStrings.ResolveString(1898423628), ResourceStrings.ResolveString(1898423622), ResourceStrings.ResolveString(1898423673) };
}
