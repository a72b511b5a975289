using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Collections;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.X509;
/// <summary>
/// Insert, RemoveAt and the indexer keep indices[items[i]] == i. IndexOf and Contains are a hash
/// lookup, while Insert and RemoveAt renumber every later item. The dictionary rejects null items.
/// </summary>
[DebuggerTypeProxy(typeof(CollectionDebugView<>))]
internal sealed class OrderedSet<T0> : IList<T0> , ICollection<T0> , IEnumerable<T0> , IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T0> items;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<T0, int> indices;
    public OrderedSet()
    {
        items = new List<T0>();
        indices = new Dictionary<T0, int>();
    }

    public OrderedSet(int capacity)
    {
        items = new List<T0>(capacity);
        indices = new Dictionary<T0, int>(capacity);
    }

    public OrderedSet(IEqualityComparer<T0> comparer)
    {
        items = new List<T0>();
        indices = new Dictionary<T0, int>(comparer);
    }

    public OrderedSet(int capacity, IEqualityComparer<T0> comparer)
    {
        items = new List<T0>(capacity);
        indices = new Dictionary<T0, int>(capacity, comparer);
    }

    /// <summary>
    /// The comparer is copied too, so the copy matches items the same way.
    /// </summary>
    public OrderedSet(OrderedSet<T0> other)
    {
        items = new List<T0>(other.items);
        indices = new Dictionary<T0, int>(other.indices, other.indices.Comparer);
    }

    public OrderedSet(ICollection<T0> collection)
        : this(collection.Count)
    {
        foreach (T0 item in collection)
            AddInitial(item);
    }

    public int Count => items.Count;

    public T0 this[int index]
    {
        get => items[index];
        set {
            indices.Remove(items[index]);
            indices.Add(value, index);
            items[index] = value;
        }
    }

    /// <summary>
    /// Returns the existing index, or appends the item and returns the new last index.
    /// </summary>
    public int GetOrAddIndex(T0 item)
    {
        int index = IndexOf(item);
        if(index < 0)
        {
            index = Count;
            Add(item);
        }

        return index;
    }

    public void Add(T0 item)
    {
        Insert(Count, item);
    }

    private void AddInitial(T0 item)
    {
        if(indices.ContainsKey(item))
        {
            items.Add(item);
        }
        else
        {
            Add(item);
        }
    }

    public void Insert(int index, T0 item)
    {
        // Dictionary.Add runs first, so a duplicate throws before the list is touched.
        indices.Add(item, index);
        items.Insert(index, item);
        for(int position = index + 1; position < items.Count; position++)
        {
            indices[items[position]] = position;
        }
    }

    public void RemoveAt(int index)
    {
        indices.Remove(items[index]);
        items.RemoveAt(index);
        for(int position = index; position < items.Count; position++)
        {
            indices[items[position]] = position;
        }
    }

    public bool Remove(T0 item)
    {
        int index = IndexOf(item);
        if(index < 0)
        {
            return false;
        }

        RemoveAt(index);
        return true;
    }

    public void Clear()
    {
        items.Clear();
        indices.Clear();
    }

    public int IndexOf(T0 item)
    {
        int value;
        if(!indices.TryGetValue(item, out value))
        {
            return -1;
        }

        return value;
    }

    public bool Contains(T0 item)
    {
        return IndexOf(item) >= 0;
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<T0> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    bool ICollection<T0>.IsReadOnly => false;
}
