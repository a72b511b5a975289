using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using GemBox.Document;

/// <summary>
/// A list with no duplicates in which IndexOf is a dictionary lookup. Each item maps to its own
/// position, so every change that moves items must renumber the ones after it.
/// </summary>
[DebuggerTypeProxy(typeof(GemBox.Collections.CollectionDebugView<>))]
internal sealed class OrderedSet<T0> : IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T0> items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Dictionary<T0, int> indices;

    public int Count => items.Count;

    public T0 this[int index]
    {
        get
        {
            return items[index];
        }
        // Setting a value already stored at another index throws from Dictionary.Add after the old
        // key is removed, which leaves the old item without an index entry.
        set
        {
            indices.Remove(items[index]);
            indices.Add(value, index);
            items[index] = value;
        }
    }

    bool ICollection<T0>.IsReadOnly => false;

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

    public OrderedSet(OrderedSet<T0> other)
    {
        items = new List<T0>(other.items);
        indices = new Dictionary<T0, int>(other.indices, other.indices.Comparer);
    }

    /// <summary>
    /// Duplicates in the source collection are still appended to the list but keep the index of
    /// their first occurrence, so this list may hold repeats.
    /// </summary>
    public OrderedSet(ICollection<T0> collection)
        : this(collection.Count)
    {
        foreach (T0 item in collection)
        {
            AddFromCollection(item);
        }
    }

    /// <summary>
    /// Returns the existing position, or appends the item and returns the new last index; for
    /// example, with 3 items a new item gets index 3.
    /// </summary>
    public int GetOrAddIndex(T0 item)
    {
        int index = IndexOf(item);
        if (index < 0)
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

    private void AddFromCollection(T0 item)
    {
        if (!indices.ContainsKey(item))
        {
            Add(item);
        }
        else
        {
            items.Add(item);
        }
    }

    /// <summary>
    /// Adding a duplicate throws before the list is touched, so a failed insert changes nothing.
    /// Inserting shifts later items up by one, and their stored indices are rewritten in O(n).
    /// </summary>
    public void Insert(int index, T0 item)
    {
        indices.Add(item, index);
        items.Insert(index, item);
        for (int i = index + 1; i < items.Count; i++)
        {
            indices[items[i]] = i;
        }
    }

    /// <summary>
    /// Later items move down one place, so their stored indices are rewritten from the removed
    /// position onward.
    /// </summary>
    public void RemoveAt(int index)
    {
        indices.Remove(items[index]);
        items.RemoveAt(index);
        for (int i = index; i < items.Count; i++)
        {
            indices[items[i]] = i;
        }
    }

    public bool Remove(T0 item)
    {
        int index = IndexOf(item);
        if (index < 0)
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
        if (!indices.TryGetValue(item, out var value))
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
}
