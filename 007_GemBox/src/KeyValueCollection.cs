/*
 * Stores at most one key/value pair per key, compared by the given comparer. Reading a missing key
 * yields default(TValue), and writing a default value removes the entry instead of storing it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class KeyValueCollection<TKey, TValue> : KeyedCollection<TKey, KeyValuePair<TKey, TValue>>
{
    internal KeyValueCollection(IEqualityComparer<TKey> comparer) : base(comparer)
    {
    }

    public TValue GetValue(TKey key)
    {
        if (!Contains(key))
            return default(TValue);

        return this[key].Value;
    }

    public void SetValue(TKey key, TValue value)
    {
        Remove(key);

        // Storing default(TValue), such as null or 0, leaves the key absent. Because of the Remove
        // above, a key that is set again moves to the end of the collection's order.
        if (!EqualityComparer<TValue>.Default.Equals(value, default(TValue)))
            Add(new KeyValuePair<TKey, TValue>(key, value));
    }

    public TKey GetKeyAt(int index) => this[index].Key;

    protected override TKey GetKeyForItem(KeyValuePair<TKey, TValue> item) => item.Key;
}
