/*
 * Holds two string arrays and normalizes missing input so that neither getter returns null.
 */
using System;

internal sealed class StringArrayPair
{
    private readonly string[] primaryNames;
    private readonly string[] secondaryNames;

    private StringArrayPair(string[] primaryNames, string[] secondaryNames)
    {
        this.primaryNames = primaryNames;
        this.secondaryNames = secondaryNames;
    }

    public static readonly StringArrayPair Empty = new StringArrayPair(Array.Empty<string>(), Array.Empty<string>());

    public static StringArrayPair Create(string[] primaryNames, string[] secondaryNames)
    {
        // When both lists are null or empty, the shared Empty instance is returned; otherwise a
        // null or empty list becomes Array.Empty.
        if ((primaryNames == null || primaryNames.Length == 0) &&
            (secondaryNames == null || secondaryNames.Length == 0))
        {
            return Empty;
        }

        if (primaryNames == null || primaryNames.Length == 0)
        {
            primaryNames = Array.Empty<string>();
        }

        if (secondaryNames == null || secondaryNames.Length == 0)
        {
            secondaryNames = Array.Empty<string>();
        }

        // Non-empty arrays are stored by reference, so later changes the caller makes to them show
        // through the getters.
        return new StringArrayPair(primaryNames, secondaryNames);
    }

    public string[] GetPrimaryNames() => primaryNames;

    public string[] GetSecondaryNames() => secondaryNames;
}
