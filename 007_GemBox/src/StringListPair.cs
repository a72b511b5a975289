/*
 * Pair of string arrays, keys and values, built only through Create. Create turns null or empty
 * arrays into Array.Empty and returns the shared Empty instance when both are absent.
 */
using System;
using System.Diagnostics;

internal sealed class StringListPair
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly StringListPair Empty = new StringListPair(Array.Empty<string>(), Array.Empty<string>());

    private readonly string[] keys;
    private readonly string[] values;

    private StringListPair(string[] publisherDistinguishedNames, string[] chainCertificateDistinguishedNames)
    {
        keys = publisherDistinguishedNames;
        values = chainCertificateDistinguishedNames;
    }

    public static StringListPair Create(string[] publisherDistinguishedNames, string[] chainCertificateDistinguishedNames)
    {
        // Both absent, whether null or zero-length: the shared Empty instance is returned instead
        // of a new object.
        if (publisherDistinguishedNames == null || publisherDistinguishedNames.Length == 0)
        {
            if (chainCertificateDistinguishedNames == null || chainCertificateDistinguishedNames.Length == 0)
            {
                return Empty;
            }
        }
        if (publisherDistinguishedNames == null || publisherDistinguishedNames.Length == 0)
        {
            // Zero-length arrays are replaced as well as null ones, so neither getter ever returns
            // null.
            publisherDistinguishedNames = Array.Empty<string>();
        }
        if (chainCertificateDistinguishedNames == null || chainCertificateDistinguishedNames.Length == 0)
        {
            chainCertificateDistinguishedNames = Array.Empty<string>();
        }
        // Non-empty arrays are stored as given, not copied, so later changes to the caller's array
        // show through GetKeys and GetValues.
        return new StringListPair(publisherDistinguishedNames, chainCertificateDistinguishedNames);
    }

    /// <summary>
    /// Returns the stored array itself; changing it changes this pair.
    /// </summary>
    public string[] GetKeys()
    {
        return keys;
    }

    public string[] GetValues()
    {
        return values;
    }
}
