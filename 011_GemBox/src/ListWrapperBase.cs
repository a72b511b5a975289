/*
 * Implements the non-generic IList by routing each interface member to a private protected hook.
 * Subclasses must supply item access, add, insert, remove, search, copy and enumeration. Count,
 * RemoveAt, Clear and the synchronization, fixed-size and read-only flags default to the PdfArray
 * from GetSource(), and subclasses may override them. Index and copy checks are shared helpers for
 * the overriding hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unsafe = System.Runtime.CompilerServices.Unsafe;

internal abstract class ListWrapperBase : ObjectBase, IList
{
    private protected abstract object GetItem(int p0);

    private protected abstract void SetItem(int p0, object p1);

    private protected abstract int AddItem(object p0);

    private protected abstract void InsertItem(int p0, object p1);

    private protected abstract void RemoveItem(object p0);

    private protected abstract bool ContainsItem(object p0);

    private protected abstract int IndexOfItem(object p0);

    private protected abstract void CopyItemsTo(Array p0, int p1);

    private protected abstract IEnumerator GetItemEnumerator();

    private protected ListWrapperBase() { }

    internal virtual PdfArray GetSource() => this.Source as PdfArray;

    internal virtual IGeometryHolder GetFallbackSource() => null;

    private protected virtual int GetSourceCount() => this.GetSource().blfv();

    private protected virtual object GetSyncRoot() => (this.GetSource() as ICollection)?.SyncRoot;

    private protected virtual bool GetIsSynchronized() => (this.GetSource() as ICollection)?.IsSynchronized ?? false;

    private protected virtual bool GetIsFixedSize() => (this.GetSource() as IList)?.IsFixedSize ?? false;

    /// <summary>
    /// Without a PdfArray source the list reports itself as writable.
    /// </summary>
    internal virtual bool GetIsReadOnly() => this.GetSource()?.IsReadOnly ?? false;

    private protected virtual int GetCount() => this.GetSource().Count;

    public int Count => this.GetCount();

    private protected virtual void RemoveAtCore(int a) => this.GetSource().RemoveAt(a);

    public void RemoveAt(int a) => this.RemoveAtCore(a);

    private protected virtual void ClearCore()
    {
        // Removing from the last index down keeps the lower indices valid while the count shrinks.
        // Each removal goes through RemoveAtCore, so overrides see every item.
        for (int a = this.Count - 1; a >= 0; a--)
            this.RemoveAtCore(a);
    }

    public void Clear() => this.ClearCore();

    private protected void CheckIndex(int a)
    {
        // The unsigned cast turns a negative index into a huge value, so one comparison rejects
        // both -1 and anything at or past Count.
        if ((uint)a >= (uint)this.Count)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061132351), a, StringTable.bvwc(-1061132332));
    }

    private protected void CheckInsertIndex(int a)
    {
        // Unlike in CheckIndex, Count itself passes here, which allows an insert at the end.
        if ((uint)a > (uint)this.Count)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061132428), a, StringTable.bvwc(-1061132332));
    }

    internal static void ValidateCopyArguments(Array a, int b, int c)
    {
        Guard2.NotNull(a, StringTable.bvwc(-1060892501));
        if (b < 0)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061132465), b, StringTable.bvwc(-1060900555));
        if (b > a.Length)
            throw new ArgumentOutOfRangeException(StringTable.bvwc(-1061132478), b, StringTable.bvwc(-1061132459));
        // c is the number of elements to copy. With Length 10, b = 8 and c = 3, only 2 slots
        // remain, so this throws.
        if ((a.Length - b) < c)
            throw new ArgumentException(StringTable.bvwc(-1061101813), StringTable.bvwc(-1061128042));
    }

    internal static void ValidateCopyArray(Array a, int b, int c)
    {
        ValidateCopyArguments(a, b, c);
        // Typed copies also need a one-dimensional, zero-based array.
        if (a.Rank != 1)
            throw new ArgumentException(StringTable.bvwc(-1061130957), StringTable.bvwc(-1061127959));
        if (a.GetLowerBound(0) != 0)
            throw new ArgumentException(StringTable.bvwc(-1061130913), StringTable.bvwc(-1061127940));
    }

    // ICollection, IList

    object ICollection.SyncRoot => this.GetSyncRoot();

    bool ICollection.IsSynchronized => this.GetIsSynchronized();

    bool IList.IsFixedSize => this.GetIsFixedSize();

    bool IList.IsReadOnly => this.GetIsReadOnly();

    object IList.this[int a]
    {
        get => this.GetItem(a);
        set => this.SetItem(a, value);
    }

    int IList.Add(object a) => this.AddItem(a);

    void IList.Insert(int a, object b) => this.InsertItem(a, b);

    void IList.Remove(object a) => this.RemoveItem(a);

    bool IList.Contains(object a) => this.ContainsItem(a);

    int IList.IndexOf(object a) => this.IndexOfItem(a);

    void ICollection.CopyTo(Array a, int b) => this.CopyItemsTo(a, b);

    IEnumerator IEnumerable.GetEnumerator() => this.GetItemEnumerator();

}
