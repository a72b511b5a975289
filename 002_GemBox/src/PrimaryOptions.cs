/*
 * Holds two fixed groups of option strings, with two and four entries, resolved from the resource
 * strings once when the class is first used.
 */
using System.Collections.Generic;

internal static class PrimaryOptions
{
    public static readonly IEnumerable<string>
        FirstOptions = new[] { ResourceStrings.ResolveString(1898402755), ResourceStrings.ResolveString(1898402797) };
    public static readonly IEnumerable<string>
        SecondOptions = new[] { ResourceStrings.ResolveString(1898401817), ResourceStrings.ResolveString(1898401811),
                       ResourceStrings.ResolveString(1898401797), ResourceStrings.ResolveString(1898401855) };
}
