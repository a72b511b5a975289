/*
 * A dictionary of cache entries. AddEntry wraps each value with an optional PixelConverter2, which
 * is null when omitted, and throws on a duplicate key just as Dictionary.Add does.
 */
using System.Collections.Generic;

internal sealed class ResourceMap<TKey, TValue> : Dictionary<TKey, CacheEntry2<TValue>>
{
	public ResourceMap()
	{
	}

	public void AddEntry(TKey key, TValue value)
	{
		Add(key, new CacheEntry2<TValue>(value, null));
	}

	public void AddEntry(TKey key, TValue value, PixelConverter2 converter)
	{
		Add(key, new CacheEntry2<TValue>(value, converter));
	}
}
