/*
 * List of integers backed by a PdfArray2 that holds CachedNumber values. Reads and writes go
 * through ConvertToInt and ConvertFromInt. The static constructor registers a factory that wraps
 * an existing array without copying it.
 */
using System.Collections.Generic;
using System.Diagnostics;

#pragma warning disable 1591

internal sealed class IntegerList : CollectionBase<int>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray2 storage;

    static IntegerList()
    {
        ObjectCollectionBase.RegisterHelper(ControlFactories.Create<IntegerList>(items => new IntegerList(items, null)));
    }

    public IntegerList(PdfArray2 storage, ClassDescriptor descriptor = null) : base(descriptor ?? ListKinds.Integer)
    {
        this.storage = storage;
        // Sets this list as the array's parent, so the array is attached to exactly one list
        // wrapper.
        this.storage.Parent = this;
    }

    public IntegerList() : this(PdfArray2.Create(), null)
    {
    }

    /// <summary>
    /// Null gives null, and an IntegerList is returned as the same instance. Any other list is
    /// copied element by element into a new array, so later changes to the source are not seen.
    /// </summary>
    public static IntegerList FromList(IList<int> list)
    {
        if (list == null)
            return null;

        IntegerList result = list as IntegerList;
        if (result != null)
            return result;

        PdfArray2 items = PdfArray2.Create(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            items.Add(CachedNumber.ValueOf(list[i]));
        }

        return new IntegerList(items, null);
    }

    internal sealed override ObjectCollectionBase Source
    {
        get { return this.storage; }
    }

    internal sealed override PdfArray2 GetStorage()
    {
        return this.storage;
    }

    private protected sealed override int ConvertToInt(Value2 value)
    {
        // The stored value is cast to CachedNumber. Any other stored value type throws
        // InvalidCastException.
        return ((CachedNumber) value).GetInt();
    }

    private protected sealed override Value2 ConvertFromInt(int value)
    {
        return CachedNumber.ValueOf(value);
    }
}
