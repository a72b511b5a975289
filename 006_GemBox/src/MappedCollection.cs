/*
 * Exposes a read-only view of an OwnedElementList that is projected lazily. As the list is
 * enumerated, each stored LocalizedNamedItem becomes a T1 by calling selector with the owner.
 * Count comes straight from the list, while Contains and CopyTo walk the projection through
 * MappedEnumerator. The mutating ICollection members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

[DebuggerTypeProxy(typeof(GemBox.Drawing.Text.TypefaceCollectionDebugView<,>))]
internal readonly struct MappedCollection<T0, T1> : ICollection<T1>, IEnumerable<T1>, IEnumerable where T0 : DocumentObject where T1 : IItem, IEquatable<T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly OwnedElementList items;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 owner;

    /// <summary>
    /// Maps the owner and one list item to the element that is exposed; the owner is passed along
    /// on every call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Func<T0, LocalizedNamedItem, T1> selector;

    /// <summary>
    /// Keeps the three references as given, with no null checks.
    /// </summary>
    internal MappedCollection(OwnedElementList items, T0 owner, Func<T0, LocalizedNamedItem, T1> selector)
    {
        this.items = items;
        this.owner = owner;
        this.selector = selector;
    }

    public bool IsReadOnly
    {
        get
        {
            return true;
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    public IEnumerator<T1> GetEnumerator()
    {
        return new MappedEnumerator(items.GetEnumerator(), owner, selector);
    }

    public bool Contains(T1 item)
    {
        // Linear search that compares each projected element with T1.Equals, so one call runs
        // selector once for each element it checks.
        foreach (T1 t in this)
        {
            if (t.Equals(item))
                return true;
        }
        return false;
    }

    public void CopyTo(T1[] array, int index)
    {
        ArgumentValidator.NotNull(array, ResourceStrings.GetString(-1865303870));
        if (array.Rank != 1)
        {
            throw new ArgumentException(ResourceStrings.GetString(-1865152270));
        }
        // Example: with Count 3 and an array of length 5, index 2 fills slots 2 to 4, while index
        // 3 throws because 3 + 3 exceeds 5.
        if (index < 0 || index >= array.Length || index + Count > array.Length)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865025775));
        }

        foreach (T1 t in this)
        {
            array[index++] = t;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    void ICollection<T1>.Add(T1 item)
    {
        throw new NotSupportedException();
    }

    bool ICollection<T1>.Remove(T1 item)
    {
        throw new NotSupportedException();
    }

    void ICollection<T1>.Clear()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Thin wrapper over the list's enumerator: MoveNext, Reset and Dispose go straight to it, and
    /// only Current adds the projection.
    /// </summary>
    private readonly struct MappedEnumerator : IEnumerator<T1>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IEnumerator<LocalizedNamedItem> source;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 owner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<T0, LocalizedNamedItem, T1> selector;

        public MappedEnumerator(IEnumerator<LocalizedNamedItem> source, T0 owner, Func<T0, LocalizedNamedItem, T1> selector)
        {
            this.source = source;
            this.owner = owner;
            this.selector = selector;
        }

        public T1 Current
        {
            get
            {
                // Runs selector on every read and caches nothing, so reading Current twice calls
                // selector twice.
                return selector(owner, source.Current);
            }
        }

        public bool MoveNext()
        {
            return source.MoveNext();
        }

        public void Reset()
        {
            source.Reset();
        }

        public void Dispose()
        {
            source.Dispose();
        }

        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }
    }
}
