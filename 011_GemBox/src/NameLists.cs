/*
 * Holds two fixed name sequences, two primary and three secondary, exposed only as enumerables.
 */
using System.Collections.Generic;

internal static class NameLists
{
    public static readonly IEnumerable<string> PrimaryNames = new string[] { "PrimaryName1", "PrimaryName2" };

    public static readonly IEnumerable<string> SecondaryNames = new string[] { "SecondaryName1", "SecondaryName2", "SecondaryName3" };
}
