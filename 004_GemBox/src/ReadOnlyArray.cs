/*
 * Wraps an array as a read-only, fixed-size list for both the generic and non-generic collection
 * interfaces. Every member is explicit, so callers reach it only through an interface. Reads,
 * searches and copies forward to the array. Each member that would change the list throws
 * NotSupportedException. The array is kept by reference, so writes made through the original array
 * show through the wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class ReadOnlyArray<T> : IEnumerable, ICollection, IList, IEnumerable<T>, IReadOnlyCollection<T>, IReadOnlyList<T>, ICollection<T>, IList<T>
{
    #region Fields

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T[] list;

    #endregion
    #region Constructors

    /// <summary>
    /// The argument is not checked, so a null array makes the first member call throw
    /// NullReferenceException.
    /// </summary>
    public ReadOnlyArray(T[] list)
    {
        this.list = list;
    }

    #endregion
    #region ICollection

    IEnumerator IEnumerable.GetEnumerator()
        => ((IEnumerable)this.list).GetEnumerator();

    int ICollection.Count
        => this.list.Length;

    bool ICollection.IsSynchronized
        => false;

    /// <summary>
    /// Locking uses the wrapper itself, not the wrapped array.
    /// </summary>
    object ICollection.SyncRoot
        => this;

    void ICollection.CopyTo(Array array, int index)
        => ((ICollection)this.list).CopyTo(array, index);

    #endregion
    #region IEnumerable<T>

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
        => ((IEnumerable<T>)this.list).GetEnumerator();

    int IReadOnlyCollection<T>.Count
        => this.list.Length;

    #endregion
    #region IList

    object IList.this[int index]
    {
        get => this.list[index];
        // Setting through the indexer throws even though array elements are writable, so
        // IsReadOnly stays true.
        set => throw new NotSupportedException();
    }

    bool IList.IsFixedSize
        => true;

    bool IList.IsReadOnly
        => true;

    int IList.Add(object value)
        => throw new NotSupportedException();

    void IList.Clear()
        => throw new NotSupportedException();

    /// <summary>
    /// Contains and IndexOf use the array's own IList implementation, which compares elements with
    /// Equals and returns -1 from IndexOf when nothing matches.
    /// </summary>
    bool IList.Contains(object value)
        => ((IList)this.list).Contains(value);

    int IList.IndexOf(object value)
        => ((IList)this.list).IndexOf(value);

    void IList.Insert(int index, object value)
        => throw new NotSupportedException();

    void IList.Remove(object value)
        => throw new NotSupportedException();

    void IList.RemoveAt(int index)
        => throw new NotSupportedException();

    #endregion
    #region IReadOnlyList<T>

    /// <summary>
    /// An index outside 0 to Length-1 throws IndexOutOfRangeException from the array access.
    /// </summary>
    T IReadOnlyList<T>.this[int index]
        => this.list[index];

    #endregion
    #region ICollection<T>

    int ICollection<T>.Count
        => this.list.Length;

    bool ICollection<T>.IsReadOnly
        => true;

    void ICollection<T>.Add(T item)
        => throw new NotSupportedException();

    void ICollection<T>.Clear()
        => throw new NotSupportedException();

    bool ICollection<T>.Contains(T item)
        => ((ICollection<T>)this.list).Contains(item);

    /// <summary>
    /// Bounds and null checks on the destination come from the array's own CopyTo.
    /// </summary>
    void ICollection<T>.CopyTo(T[] array, int arrayIndex)
        => ((ICollection<T>)this.list).CopyTo(array, arrayIndex);

    bool ICollection<T>.Remove(T item)
        => throw new NotSupportedException();

    #endregion
    #region IList<T>

    T IList<T>.this[int index]
    {
        get => this.list[index];
        set => throw new NotSupportedException();
    }

    int IList<T>.IndexOf(T item)
        => ((IList<T>)this.list).IndexOf(item);

    void IList<T>.Insert(int index, T item)
        => throw new NotSupportedException();

    void IList<T>.RemoveAt(int index)
        => throw new NotSupportedException();

    #endregion
}
