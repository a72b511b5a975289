/*
 * Dictionary whose values are wrapped in CacheEntry with optional DecodeHints. The two-argument
 * Add stores null hints, and a duplicate key throws as in Dictionary.
 */
using System.Collections.Generic;

internal sealed class ValueDictionary<TKey, TValue> : Dictionary<TKey, CacheEntry<TValue>>
{
    public ValueDictionary()
    {
    }

    public void Add(TKey key, TValue value)
    {
        base.Add(key, new CacheEntry<TValue>(value, null));
    }

    public void Add(TKey key, TValue value, DecodeHints hints)
    {
        base.Add(key, new CacheEntry<TValue>(value, hints));
    }
}
