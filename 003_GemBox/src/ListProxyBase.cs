/*
 * Presents an item list stored in a parent IValueReference's PdfArray2, which is fetched from the
 * parent on each access. A missing array counts as empty: count and modification count read 0,
 * IndexOf gives -1, and removing or clearing does nothing. Writes go through the array from
 * PdfObjectExtensions.EnsureArray, with items converted by xyw. Virtual hooks let derived classes
 * react before items are replaced, added, removed or cleared.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal abstract class ListProxyBase<T0> : CollectionBase<T0>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IValueReference parent;

    private protected ListProxyBase(IValueReference par, ClassDescriptor oldCollection) : base(oldCollection)
    {
        this.parent = par;
    }

    [SpecialName]
    internal sealed override IValueReference GetBackingList()
    {
        return this.parent;
    }

    internal sealed override ObjectCollectionBase Source => throw new NotSupportedException();

    [SpecialName]
    internal override PdfArray2 GetInnerList()
    {
        return this.parent.GetItems();
    }

    [SpecialName]
    private protected override int CountItems()
    {
        return this.parent.GetItems()?.Count ?? 0;
    }

    [SpecialName]
    private protected sealed override int GetModCount()
    {
        return this.parent.GetItems()?.czew() ?? 0;
    }

    private protected override T0 GetItemAt(int index)
    {
        // Valid indices run from 0 to Count-1, so with 3 items the message shows the range 0 to 2.
        if (index < 0 || index >= this.CountItems())
            throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelper.FormatRange(0, this.CountItems() - 1));

        return __n2147f7bc2de3abe686c50668(this.parent.GetItems()?.bxjv(index, xyv));
    }

    private protected override void SetItemAt(int index, T0 value)
    {
        if (index < 0 || index >= this.CountItems())
            throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelper.FormatRange(0, this.CountItems() - 1));

        // The hooks run in a fixed order before the write: OnItemChanging with replace true, then
        // OnItemRemoved for the current item, then OnItemAdding for the new one.
        OnItemChanging(index, value, true);

        this.OnItemRemoved(this[index]);

        OnItemAdding(value);

        // The value converted by xyw is stored through the array that EnsureArray returns.
        PdfObjectExtensions.EnsureArray(this)[index, xyv] = this.xyw(value);
    }

    private protected override void InsertItem(int index, T0 value)
    {
        // Unlike get and set, index may equal Count, which appends; with 3 items the range is 0 to
        // 3.
        if (index < 0 || index > this.CountItems())
            throw new ArgumentOutOfRangeException(nameof(index), index, FormatHelper.FormatRange(0, this.CountItems()));

        // OnItemChanging gets replace false here, which tells an insert apart from a set.
        this.OnItemChanging(index, value, false);

        OnItemAdding(value);

        PdfObjectExtensions.EnsureArray(this).bxjz(index, xyv, this.xyw(value));
    }

    private protected override void RemoveItemAt(int index)
    {
        PdfArray2 list = this.parent.GetItems();
        if (list != null)
        {
            // The removed item is read and passed to OnItemRemoved before the array changes.
            this.OnItemRemoved(this[index]);
            list.RemoveAt(index);

            // When the last item goes, OnCleared runs, and by default it sets the parent's items
            // to null.
            if (list.Count == 0)
                this.OnCleared();
        }
    }

    private protected override void __ne827d694cafa644b92a8572c()
    {
        PdfArray2 list = this.parent.GetItems();
        if (list != null)
        {
            // Each item is reported to OnItemRemoved before the array is emptied, so the hooks
            // still see the items.
            using (axd enumerator = xyy())
            {
                while (enumerator.MoveNext())
                {
                    T0 value = enumerator.Current;
                    this.OnItemRemoved(value);
                }
            }

            list.Clear();

            this.OnCleared();
        }
    }

    private protected override int IndexOfItem(T0 value)
    {
        // The item is converted with xyw first so it matches its stored form.
        return this.parent.GetItems()?.IndexOf(this.xyw(value)) ?? -1;
    }

    private protected virtual void OnItemChanging(int index, T0 value, bool replace)
    {
    }

    private protected virtual void OnItemAdding(T0 item)
    {
    }

    private protected virtual void OnItemRemoved(T0 item)
    {
    }

    private protected virtual void OnCleared()
    {
        // Overrides that don't call this base method leave the empty array on the parent.
        this.parent.SetItems(null);
    }
}
