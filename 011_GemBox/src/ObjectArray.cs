/*
 * Presents a PDF array as a list of names: ArrayMeta declares every entry as a required Name, and
 * the two cast overrides convert between the base value type and BinarySequence. The static
 * constructor registers a factory so that ObjectSource can wrap arrays in this view, and the
 * constructor makes the view the array's Owner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ObjectArray : EnumerableView<BinarySequence>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly TypedEntry ArrayMeta;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfArray items;

    static ObjectArray()
    {
        ArrayMeta = new TypedEntry(PdfObjectType.Name, 0, ReferenceFlags.Required, (ReferenceFlags?)null);
        ObjectSource.Register(PdfObjectFactory.ForArray<ObjectArray>(new Func<PdfArray, ObjectArray>(array => new ObjectArray(array))));
    }

    private ObjectArray(PdfArray array, TypedEntry meta = null)
        : base(meta ?? ArrayMeta)
    {
        items = array;
        items.Owner = this;
    }

    public ObjectArray()
        : this(PdfArray.Create(), null)
    {
    }

    /// <summary>
    /// A null list gives null, and an existing ObjectArray is returned as the same instance rather
    /// than copied; any other list is copied item by item into a new array sized to its count.
    /// </summary>
    public static ObjectArray FromList(IList<BinarySequence> list)
    {
        if (list == null)
        {
            return null;
        }
        ObjectArray objectArray = list as ObjectArray;
        if (objectArray != null)
        {
            return objectArray;
        }
        PdfArray array = PdfArray.Create(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            array.Add(list[i]);
        }
        return new ObjectArray(array);
    }

    internal override ObjectSource Source => items;

    internal override PdfArray GetItems()
    {
        return items;
    }

    private protected override BinarySequence CastFromBase(PdfValue value)
    {
        // An entry that is not a BinarySequence makes this cast throw InvalidCastException.
        return (BinarySequence)value;
    }

    private protected override PdfValue CastToBase(BinarySequence value)
    {
        return value;
    }
}
