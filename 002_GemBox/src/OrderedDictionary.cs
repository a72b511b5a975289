/*
 * Keeps a dictionary for lookups and a parallel key list that records insertion order;
 * enumeration, Keys and Values walk the list and fetch each value from the dictionary. Every write
 * updates both, so the list holds each key once as long as changes go through these members.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

#nullable disable

internal sealed class OrderedDictionary<TKey, TValue> : IDictionary<TKey, TValue>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<TKey> keys = new List<TKey>();

    public OrderedDictionary()
    {
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        // Order comes from the key list, so adding b and then a yields b first.
        return this.keys.Select(this.CreatePair).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void Add(KeyValuePair<TKey, TValue> item)
    {
        this.Add(item.Key, item.Value);
    }

    public void Clear()
    {
        this.dictionary.Clear();
        this.keys.Clear();
    }

    public bool Contains(KeyValuePair<TKey, TValue> item)
    {
        // Both key and value must match.
        return Enumerable.Contains(this.dictionary, item);
    }

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).CopyTo(array, arrayIndex);
    }

    public bool Remove(KeyValuePair<TKey, TValue> item)
    {
        // The removal happens only when key and value both match, and the key list is updated only
        // then.
        bool removed = ((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).Remove(item);
        if (removed)
        {
            this.keys.Remove(item.Key);
        }

        return removed;
    }

    public int Count
    {
        get { return this.dictionary.Count; }
    }

    public bool IsReadOnly
    {
        get { return ((ICollection<KeyValuePair<TKey, TValue>>)this.dictionary).IsReadOnly; }
    }

    public void Add(TKey key, TValue value)
    {
        // The dictionary throws on a duplicate key before the list is touched, so no duplicate
        // reaches the list.
        this.dictionary.Add(key, value);
        this.keys.Add(key);
    }

    public bool ContainsKey(TKey key)
    {
        return this.dictionary.ContainsKey(key);
    }

    public bool Remove(TKey key)
    {
        // List.Remove scans linearly, so removal takes time proportional to the count.
        bool removed = this.dictionary.Remove(key);
        if (removed)
        {
            this.keys.Remove(key);
        }

        return removed;
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        return this.dictionary.TryGetValue(key, out value);
    }

    public TValue this[TKey key]
    {
        get
        {
            return this.dictionary[key];
        }

        set
        {
            // A new key is appended; overwriting an existing key keeps its original position.
            if (!this.dictionary.ContainsKey(key))
            {
                this.keys.Add(key);
            }

            this.dictionary[key] = value;
        }
    }

    public ICollection<TKey> Keys
    {
        // Returns a copy, so changes to the returned collection do not affect this dictionary.
        get { return new List<TKey>(this.keys); }
    }

    public ICollection<TValue> Values
    {
        get { return this.keys.Select(this.GetValueForKey).ToList(); }
    }

    private KeyValuePair<TKey, TValue> CreatePair(TKey key)
    {
        return new KeyValuePair<TKey, TValue>(key, this.dictionary[key]);
    }

    private TValue GetValueForKey(TKey key)
    {
        return this.dictionary[key];
    }
}
