/*
 * Resolves values for a LookupKey through a chain of lookups. TryGetEntry searches its own
 * dictionary first. On a miss it asks CreateFallback for the next lookup and repeats the search
 * there. The chain ends when a fallback is null, which yields false with a default value.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal abstract class ChainedLookup<TValue> : LookupBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly IDictionary<LookupKey, TValue> entries;

    protected abstract ChainedLookup<TValue> CreateFallback();

    protected ChainedLookup(
        LookupEntry[] items,
        IDictionary<LookupKey, TValue> entries)
        : base(items)
    {
        this.entries = entries;
    }

    public ChainedLookup<TValue> GetFallback()
    {
        return CreateFallback();
    }

    [SpecialName]
    protected sealed override LookupBase GetFallbackAsBase()
    {
        return CreateFallback();
    }

    /// <summary>
    /// Counts only this lookup's own entries; entries reachable through fallbacks are not included.
    /// </summary>
    internal int GetEntryCount()
    {
        return entries.Count;
    }

    public bool TryGetEntry(in LookupKey key, out TValue value)
    {
        if (entries.TryGetValue(key, out value))
        {
            return true;
        }

        // CreateFallback runs again on every miss, and its result is not kept between calls.
        var fallback = CreateFallback();
        if (fallback is not null)
        {
            return fallback.TryGetEntry(in key, out value);
        }

        value = default;
        return false;
    }
}
