/*
 * A list of T0 that compares and hashes by contents and keeps its elements in one backing field:
 * the shared read-only empty collection, a private List<T0>, or a read-only array snapshot. Reads
 * go straight to that field, while every write goes through GetWritableItems, which first copies a
 * read-only store into a new List so a write never touches a shared or frozen store.
 * FreezeMutableFields and CloneMutableFields, overriding the base class, swap the store for a
 * read-only snapshot or a private copy. Subclasses decide equality and hashing through
 * SequenceEquals and CombineHashCode.
 */
using System;
using System.Collections.Generic;

/// <summary>Uses structural comparison to compare values.</summary>
abstract class FreezableList<T0> : FreezableBase, IList<T0> where T0 : IEquatable<T0>
{
    protected FreezableList() : base()
    {
        // No List is allocated until the first write; the shared empty collection stands in until
        // then.
        this.items = FreezableList<T0>.Empty;
    }

    protected FreezableList(IEnumerable<T0> source) : base()
    {
        // The source is copied, so later changes to it are not seen by this list.
        this.items = new List<T0>(source);
    }

    public int Count => this.items.Count;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public bool IsReadOnly => this.__n9b9bb1ff4c5189b37eac4044();

    public T0 this[int index]
    {
        get => this.items[index];
        // Writes go through SetCore, which copies an empty or frozen store first; an index at or
        // past Count throws from the List indexer.
        set => this.SetCore(index, value);
    }

    #region Methods

    /// <summary>Implements structural equality.</summary>
    public sealed override bool Equals(object? obj)
    {
        // Any FreezableList<T0>, whatever its subclass, can equal this one when SequenceEquals
        // accepts both stores.
        return obj is FreezableList<T0> other && this.EqualsCore(other);
    }

    protected bool EqualsCore(FreezableList<T0>? other)
    {
        // && binds tighter than ||: the same instance is equal, otherwise other must be non-null
        // and the sequences must match.
        return this == other || other != null && this.SequenceEquals(this.items, other.items);
    }

    public sealed override int GetHashCode()
    {
        HashCode hashCode = default;
        // The hash comes from the contents, so CombineHashCode must agree with SequenceEquals for
        // equal lists to hash alike.
        this.CombineHashCode(ref hashCode, this.items);
        return hashCode.ToHashCode();
    }

    protected override void FreezeMutableFields(object? context)
    {
        // A read-only store, such as the shared empty one, is kept; a List is replaced by a
        // ReadOnlyCollection over an array copy, so that List no longer backs this list.
        if (!this.items.IsReadOnly)
            this.items = new System.Collections.ObjectModel.ReadOnlyCollection<T0>(System.Linq.Enumerable.ToArray(this.items));
    }

    public void EnsureIndexSet(int index, T0 value)
    {
        // Pads with default values until index is in range, then sets it; with Count 2 and index 4
        // it adds three defaults (indexes 2 to 4) and then writes index 4.
        for (; this.Count <= index; this.Add(default!)) ;
        this[index] = value;
    }

    protected override void CloneMutableFields()
    {
        // The clone gets its own List, so its writes do not reach the store it was copied from.
        this.items = new List<T0>(this.items);
    }

    void InsertCore(int index, T0 value)
    {
        this.GetWritableItems().Insert(index, value);
    }

    void RemoveAtCore(int index)
    {
        this.GetWritableItems().RemoveAt(index);
    }

    void SetCore(int index, T0 value)
    {
        this.GetWritableItems()[index] = value;
    }

    void ClearCore()
    {
        // Clear swaps in the shared empty collection instead of emptying the store; the next write
        // allocates a fresh List.
        this.items = FreezableList<T0>.Empty;
    }

    #endregion

    #region IList members

    public int IndexOf(T0 value)
    {
        return this.items.IndexOf(value);
    }

    public void Insert(int index, T0 value)
    {
        this.InsertCore(index, value);
    }

    public void RemoveAt(int index)
    {
        this.RemoveAtCore(index);
    }

    #endregion

    #region ICollection members

    public void Add(T0 value)
    {
        this.InsertCore(this.Count, value);
    }

    public void Clear()
    {
        this.ClearCore();
    }

    public bool Contains(T0 value)
    {
        return this.items.Contains(value);
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }

    public bool Remove(T0 value)
    {
        // Only the first element equal to value is removed.
        int index = this.IndexOf(value);
        if (index >= 0)
        {
            this.RemoveAtCore(index);
            return true;
        }
        return false;
    }

    #endregion

    #region IEnumerable members

    public IEnumerator<T0> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    protected abstract bool SequenceEquals(IList<T0> first, IList<T0> second);

    protected abstract void CombineHashCode(ref HashCode hashCode, IList<T0> values);

    #endregion

    /// <summary>
    /// One read-only empty instance is shared by all lists with the same T0; GetWritableItems
    /// copies it before any write.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    static readonly System.Collections.ObjectModel.ReadOnlyCollection<T0> Empty = new System.Collections.ObjectModel.ReadOnlyCollection<T0>(Array.Empty<T0>());

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    IList<T0> items = FreezableList<T0>.Empty;

    T0[] ToArray()
    {
        var result = new T0[this.Count];
        this.CopyTo(result, 0);
        return result;
    }

    /// <summary>
    /// Copy-on-write: a read-only store, whether empty, frozen or otherwise, is replaced by a List
    /// copy of its items, and that List is returned for the caller to change.
    /// </summary>
    IList<T0> GetWritableItems()
    {
        if (this.items.IsReadOnly)
            this.items = new List<T0>(this.items);
        return this.items;
    }
}
