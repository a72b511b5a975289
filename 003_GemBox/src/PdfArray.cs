/*
 * Represents an array argument that holds a read-only list of child arguments; the list is null
 * when the array is constructed from null. The array writes itself in braces with the default
 * culture's list separator between items. It converts recursively into nested object arrays,
 * resolves to itself, and compares by its item collection.
 */
using System;

#nullable enable
internal sealed class PdfArray : Argument
{
    private System.Collections.ObjectModel.ReadOnlyCollection<Argument> items;

    public PdfArray(System.Collections.Generic.IList<Argument> values)
    {
        if (values != null)
        {
            // ReadOnlyCollection wraps the passed list rather than copying it, so later changes to
            // that list show through this array.
            SetItems(new System.Collections.ObjectModel.ReadOnlyCollection<Argument>(values));
        }
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<Argument> GetItems()
    {
        return items;
    }

    private void SetItems(System.Collections.ObjectModel.ReadOnlyCollection<Argument> values)
    {
        items = values;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override CellValueKind2 __nb6eddb032eba36fc28735157()
    {
        return CellValueKind2.Array;
    }

    internal override void __n2424047c07da8e709cddbe82(System.Text.StringBuilder builder, bool notFirst, bool withSpaces, DataConverterBase converter)
    {
        // A leading space is written only when this array is not the first element and spaces are
        // requested.
        if (notFirst && withSpaces)
        {
            builder.Append(' ');
        }
        builder.Append('{');
        if (GetItems() != null)
        {
            for (int i = 0; i < GetItems().Count; i++)
            {
                // Passes i > 0 as notFirst, so each child from the second position on is told it
                // is not first.
                GetItems()[i].__n2424047c07da8e709cddbe82(builder, i > 0, withSpaces, converter);
                // The separator goes between items only. For example, three items with ',' as the
                // separator produce {a,b,c}.
                if (i < GetItems().Count - 1)
                {
                    builder.Append(FunctionTable.DefaultCulture.TextInfo.ListSeparator);
                }
            }
        }
        builder.Append('}');
    }

    public override object ToObjectArray(DataConverterBase converter)
    {
        // With no items the result is null, and ToArrayValue then passes null on to ArrayResult.
        if (GetItems() == null)
        {
            return null;
        }
        object[] array = new object[GetItems().Count];
        for (int i = 0; i < GetItems().Count; i++)
        {
            array[i] = GetItems()[i].ToObjectArray(converter);
        }
        return array;
    }

    public override CellValueSource ToArrayValue(DataConverterBase converter)
    {
        return new ArrayResult((object[])ToObjectArray(converter));
    }

    public override Argument Resolve(DataConverterBase converter)
    {
        return this;
    }

    public override System.Collections.Generic.IEnumerable<Argument> GetChildren()
    {
        // Returns null when the array was built from null.
        return GetItems();
    }

    private bool EqualsCore(PdfArray other)
    {
        // object.Equals on the two collections is true only for the same collection or for both
        // null. ReadOnlyCollection keeps reference equality, so separate collections with equal
        // items do not compare equal.
        return object.Equals(GetItems(), other.GetItems());
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if ((object)this == obj)
        {
            return true;
        }
        PdfArray other = obj as PdfArray;
        return other != null && EqualsCore(other);
    }

    public override int GetHashCode()
    {
        // A null item list hashes to 0. Otherwise the items' hashes are fed to HashBuilder in
        // order, so the same items in a different order give a different hash.
        if (GetItems() == null)
        {
            return 0;
        }
        HashBuilder hash = default;
        foreach (Argument item in GetItems())
        {
            hash.bjpe(item.GetHashCode());
        }
        return hash.bjpf();
    }
}
