using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal abstract class SequenceComparerBase<T> : TrackedObject, IList<T>
    where T : IEquatable<T>
{
    protected abstract Boolean EqualsCore(IList<T> first, IList<T> second);

    protected abstract void HashInto(ref HashCodeBuilder hashCodeBuilder, IList<T> list);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IList<T> m_list = empty;

    protected SequenceComparerBase()
    {
        m_list = empty;
    }

    protected SequenceComparerBase(IEnumerable<T> collection)
    {
        m_list = new List<T>(collection);
    }

    /// <summary>
    /// There is one read-only empty instance per T, shared by every list that has no items.
    /// GetEditableList copies it before any write.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ReadOnlyCollection<T> empty = new ReadOnlyCollection<T>(Array.Empty<T>());

    /// <summary>
    /// This is copy on write. A read-only list (the shared empty instance or a frozen snapshot) is
    /// copied before any edit, so neither is ever changed in place.
    /// </summary>
    private IList<T> GetEditableList()
    {
        if (m_list.IsReadOnly)
            m_list = new List<T>(m_list);

        return m_list;
    }

    public Int32 Count => m_list.Count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public Boolean IsReadOnly => IsModified();

    public T this[Int32 index]
    {
        get => m_list[index];
        set => UpdateItemAt(index, value);
    }

    /// <summary>
    /// Only another SequenceComparerBase&lt;T&gt; can be equal. Both Equals and GetHashCode are
    /// sealed, so derived types must keep HashInto consistent with EqualsCore, so that equal
    /// contents hash equally.
    /// </summary>
    public override sealed Boolean Equals(Object comparer)
    {
        var listData = comparer as SequenceComparerBase<T>;
        return listData != null && EqualsList(listData);
    }

    protected Boolean EqualsList(SequenceComparerBase<T> comparer)
    {
        // Here && binds tighter than ||, so comparing an instance with itself never calls
        // EqualsCore.
        return ReferenceEquals(this, comparer)
               || comparer != null && EqualsCore(m_list, comparer.m_list);
    }

    public override sealed Int32 GetHashCode()
    {
        HashCodeBuilder hashCodeBuilder = default;

        HashInto(ref hashCodeBuilder, m_list);

        return hashCodeBuilder.ToHashCode();
    }

    /// <summary>
    /// Freezing copies the items into a new array behind a read-only wrapper, so later edits
    /// through any earlier reference to the old list cannot reach the snapshot. A list that is
    /// already read-only is kept as it is.
    /// </summary>
    protected override void OnSetValue(Object data)
    {
        if (!m_list.IsReadOnly)
            m_list = new ReadOnlyCollection<T>(m_list.ToArray());
    }

    /// <summary>
    /// This pads with default(T) until index is in range, then overwrites. With Count 2, SetAt(5,
    /// x) adds defaults at indices 2 to 5 and then sets index 5 to x.
    /// </summary>
    public void SetAt(Int32 index, T value)
    {
        while (index >= Count)
            Add(default);

        this[index] = value;
    }

    /// <summary>
    /// A clone always gets its own List, even when the source was read-only, so edits to the clone
    /// never touch the original.
    /// </summary>
    protected override void OnCloned()
    {
        m_list = new List<T>(m_list);
    }

    private void InsertCore(Int32 index, T item)
    {
        GetEditableList().Insert(index, item);
    }

    private void RemoveAtCore(Int32 index)
    {
        GetEditableList().RemoveAt(index);
    }

    private void UpdateItemAt(Int32 index, T item)
    {
        GetEditableList()[index] = item;
    }

    /// <summary>
    /// Clear swaps in the shared empty instance rather than clearing in place, so a snapshot that
    /// still holds the old list keeps its items.
    /// </summary>
    private void ClearCore()
    {
        m_list = empty;
    }

    public Int32 IndexOf(T item) => m_list.IndexOf(item);

    public void Insert(Int32 index, T item)
    {
        InsertCore(index, item);
    }

    public void RemoveAt(Int32 index)
    {
        RemoveAtCore(index);
    }

    public void Add(T item) => InsertCore(Count, item);

    public void Clear()
    {
        ClearCore();
    }

    public Boolean Contains(T item) => m_list.Contains(item);

    public void CopyTo(T[] array, Int32 arrayIndex) => m_list.CopyTo(array, arrayIndex);

    /// <summary>
    /// Only the first matching item is removed.
    /// </summary>
    public Boolean Remove(T item)
    {
        Int32 index = IndexOf(item);
        if (index >= 0)
        {
            RemoveAtCore(index);
            return true;
        }

        return false;
    }

    public IEnumerator<T> GetEnumerator() => m_list.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
