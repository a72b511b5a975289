/*
 * Keeps a Dictionary for lookups and a List recording each key's first insertion, so enumeration,
 * Keys and Values follow insertion order. Add, Remove, Clear and the indexer update both stores
 * together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/// <summary>Represents an ordered collection of key/value pairs.</summary>
internal sealed class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly List<TKey> order = new List<TKey>();

	public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
	{
		return (from key in order
			select new KeyValuePair<TKey, TValue>(key, dictionary[key])).GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public void Add(KeyValuePair<TKey, TValue> item)
	{
		Add(item.Key, item.Value);
	}

	public void Clear()
	{
		dictionary.Clear();
		order.Clear();
	}

	public bool Contains(KeyValuePair<TKey, TValue> item)
	{
		return dictionary.Contains(item);
	}

	/// <summary>
	/// Copies in the dictionary's own order, not insertion order.
	/// </summary>
	public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
	{
		((ICollection<KeyValuePair<TKey, TValue>>)dictionary).CopyTo(array, arrayIndex);
	}

	public bool Remove(KeyValuePair<TKey, TValue> item)
	{
		bool flag = ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).Remove(item);
		if (flag)
		{
			order.Remove(item.Key);
		}
		return flag;
	}

	public int Count => dictionary.Count;

	public bool IsReadOnly => ((ICollection<KeyValuePair<TKey, TValue>>)dictionary).IsReadOnly;

	public void Add(TKey key, TValue value)
	{
		// Adding to the dictionary first makes a duplicate key throw before the order list
		// changes.
		dictionary.Add(key, value);
		order.Add(key);
	}

	public bool ContainsKey(TKey key)
	{
		return dictionary.ContainsKey(key);
	}

	public bool Remove(TKey key)
	{
		bool flag = dictionary.Remove(key);
		if (flag)
		{
			order.Remove(key);
		}
		return flag;
	}

	public bool TryGetValue(TKey key, out TValue value)
	{
		return dictionary.TryGetValue(key, out value);
	}

	public TValue this[TKey key]
	{
		get
		{
			return dictionary[key];
		}
		set
		{
			// Overwriting an existing key keeps its original position, while a new key goes last.
			if (!dictionary.ContainsKey(key))
			{
				order.Add(key);
			}
			dictionary[key] = value;
		}
	}

	/// <summary>
	/// Returns a copy, so later changes to the dictionary do not affect it.
	/// </summary>
	public ICollection<TKey> Keys => new List<TKey>(order);

	public ICollection<TValue> Values => order.Select((TKey key) => dictionary[key]).ToList();
}
