/*
 * Read-only view over a List<T0>. Every reading member (counts, indexers, enumeration, Contains,
 * IndexOf, CopyTo) forwards to the wrapped list. Every mutating member of IList, ICollection<T0>
 * and IList<T0> throws NotSupportedException. All members are explicit interface implementations,
 * so the view is used only through those interfaces. The list reference is stored, not copied, so
 * changes made to the list elsewhere show through the view.
 */
using System.Collections;
using System.Diagnostics;

internal sealed class ReadOnlyListView<T0>(List<T0> list) : IEnumerable, ICollection, IList, IEnumerable<T0>, IReadOnlyCollection<T0>, IReadOnlyList<T0>, ICollection<T0>, IList<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly List<T0> items = list;

    IEnumerator IEnumerable.GetEnumerator()
        => ((IEnumerable)items).GetEnumerator();

    int ICollection.Count => items.Count;
    bool ICollection.IsSynchronized => false;
    /// <summary>
    /// The lock object is the view itself, not the wrapped list's SyncRoot.
    /// </summary>
    object ICollection.SyncRoot => this;
    void ICollection.CopyTo(Array array, int index)
        => ((ICollection)items).CopyTo(array, index);

    object IList.this[int index]
    {
        get => items[index];
        set => throw new NotSupportedException();
    }

    /// <summary>
    /// Reports a fixed size and read-only state, consistent with the throwing Add, Insert and
    /// Remove members below.
    /// </summary>
    bool IList.IsFixedSize => true;
    bool IList.IsReadOnly => true;
    int IList.Add(
        object value) => throw new NotSupportedException();
    void IList.Clear() => throw new NotSupportedException();
    bool IList.Contains(
        object value) => ((IList)items).Contains(value);
    int IList.IndexOf(
        object value) => ((IList)items).IndexOf(value);
    void IList.Insert(int index, object value) => throw new NotSupportedException();
    void IList.Remove(object value) => throw new NotSupportedException();
    void IList.RemoveAt(int index) => throw new NotSupportedException();

    IEnumerator<T0> IEnumerable<T0>.GetEnumerator()
        => ((IEnumerable<T0>)items).GetEnumerator();

    int IReadOnlyCollection<T0>.Count => items.Count;
    T0 IReadOnlyList<T0>.this[int index] => items[index];
    int ICollection<T0>.Count => items.Count;
    bool ICollection<T0>.IsReadOnly => true;
    void ICollection<T0>.Add(T0 item) => throw new NotSupportedException();
    void ICollection<T0>.Clear() => throw new NotSupportedException();
    bool ICollection<T0>.Contains(T0 item) => items.Contains(item);
    /// <summary>
    /// Bounds and size checks are those of List.CopyTo, which throws when the target array is too
    /// small.
    /// </summary>
    void ICollection<T0>.CopyTo(T0[] array, int arrayIndex)
        => items.CopyTo(array, arrayIndex);

    bool ICollection<T0>.Remove(
        T0 item) => throw new NotSupportedException();

    T0 IList<T0>.this[int index]
    {
        get => items[index];
        set => throw new NotSupportedException();
    }

    int IList<T0>.IndexOf(
        T0 item) => items.IndexOf(item);
    void IList<T0>.Insert(int index, T0 item) => throw new NotSupportedException();
    void IList<T0>.RemoveAt(int index) => throw new NotSupportedException();
}
