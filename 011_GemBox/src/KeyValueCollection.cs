/*
 * Keyed list of key-value pairs in which a default value means absence: setting a key to default
 * removes it, and reading a missing key returns default.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class KeyValueCollection<TKey, TValue> : KeyedCollection<TKey, KeyValuePair<TKey, TValue>>
{
	internal KeyValueCollection(IEqualityComparer<TKey> comparer)
		: base(comparer)
	{
	}
	public TValue GetValueByKey(TKey key)
	{
		if (!Contains(key))
		{
			return default(TValue);
		}
		return this[key].Value;
	}
	public void SetValueByKey(TKey key, TValue value)
	{
		// Remove followed by Add moves a replaced key to the end: with keys A, B, C, setting A
		// gives the order B, C, A.
		Remove(key);
		if (!EqualityComparer<TValue>.Default.Equals(value, default(TValue)))
		{
			Add(new KeyValuePair<TKey, TValue>(key, value));
		}
	}
	public TKey KeyAt(int index)
	{
		return base[index].Key;
	}
	protected override TKey GetKeyForItem(KeyValuePair<TKey, TValue> item)
	{
		return item.Key;
	}
}
