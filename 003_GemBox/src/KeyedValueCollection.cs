/*
 * Stores at most one pair per key under the given comparer. Storing the default value only removes
 * the key, so GetValue returns default for both absent and cleared keys.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class KeyedValueCollection<T0, T1> : KeyedCollection<T0, KeyValuePair<T0, T1>>
{
	internal KeyedValueCollection(IEqualityComparer<T0> comparer)
		: base (comparer)
	{
	}

	public T1 GetValue(T0 key)
	{
		if (!Contains(key))
			return default!;

		return this[key].Value;
	}

	public void SetValue(T0 key, T1 value)
	{
		// Removing and then re-adding moves an updated key to the end of the collection, which
		// changes what GetKeyAt returns for later positions.
		Remove(key);
		if (!System.Collections.Generic.EqualityComparer<T1>.Default.Equals(value, default(T1)))
			Add(new KeyValuePair<T0, T1>(key, value));
	}

	public T0 GetKeyAt(int index)
	{
		return this[index].Key;
	}

	protected override T0 GetKeyForItem(KeyValuePair<T0, T1> item)
	{
		return item.Key;
	}
}
