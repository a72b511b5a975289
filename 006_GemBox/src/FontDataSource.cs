/*
 * Wraps a byte array and, on request, parses it and builds Certificate wrappers from the parsed
 * result, caching both for reuse. GetSubtables and GetText both go through GetParsedData, so they
 * share one parsed object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Represents raw data with its lazily parsed content and certificates.
/// Threading: This class is not thread-safe.
/// </summary>
internal sealed class FontDataSource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte[] data;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private anj? parsedData;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<Certificate>? certificates;

    /// <summary>
    /// A null array throws ArgumentNullException. A non-null array is stored as given, so later
    /// changes by the caller show through GetData.
    /// </summary>
    public FontDataSource(byte[] bytes) => this.data = bytes ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864746548));

    internal byte[] GetData() => data;

    /// <summary>
    /// The null-coalescing assignment caches the parsed result. If parsing returns null, the next
    /// call parses again.
    /// </summary>
    internal anj GetParsedData() => parsedData ?? (parsedData = DigestChain.Instance.__nb1bcd8651752a0398ced31e5(data));

    internal IList<Certificate> GetSubtables()
    {
        if (certificates == null)
        {
            var entries = GetParsedData().__n66cf11e0164e4c9aeff9a4b7();
            // A null list and an empty list both cache an empty array, so the check is not
            // repeated on later calls.
            if (entries == null || entries.Count == 0)
            {
                certificates = Array.Empty<Certificate>();
            }
            else
            {
                // Builds one Certificate per parsed entry, in the same order as the entries.
                var items = new Certificate[entries.Count];
                for (int i = 0; i < items.Length; ++i)
                {
                    items[i] = new Certificate(entries[i]);
                }

                certificates = items;
            }
        }

        return certificates;
    }

    internal string GetText()
    {
        return HashCatalog.ComputeHashHex(GetParsedData().__ned493f1a3295335f50cf595d());
    }

    /// <summary>
    /// Unlike GetData, this returns a shallow copy, so callers can change the bytes without
    /// changing this instance.
    /// </summary>
    public byte[] CloneData() => (byte[]) data.Clone();
}
