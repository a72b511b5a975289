/*
 * Holds a list of faj items with a 16-bit code, read and written in a binary layout of the code,
 * then a 32-bit item count, then each item in order. Clone copies the code and clones each item.
 */
using System;
using System.Collections.Generic;

/// <exclude/>
internal sealed class EntryList : CloneBase<EntryList>
{
    public EntryList()
    {
        this._items = new List<faj>();
    }

    private ushort _code;

    public ushort GetCode()
    {
        return this._code;
    }

    public void SetCode(ushort code)
    {
        this._code = code;
    }

    private IList<faj> _items;

    public IList<faj> GetItems()
    {
        return this._items;
    }

    /// <summary>
    /// Stores the given list reference as is.
    /// </summary>
    public void SetItems(IList<faj> items)
    {
        this._items = items;
    }

    public static EntryList Create()
    {
        return new EntryList();
    }

    public override EntryList Clone()
    {
        var clone = new EntryList();

        clone.SetCode(this.GetCode());
        // The clone gets its own List filled with item.Clone() results rather than sharing this
        // list.
        clone.SetItems(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(this.GetItems(), item => item.Clone())));

        return clone;
    }

    public override void Deserialize(BinaryDataReader reader)
    {
        SetCode(reader.ReadUInt16());
        // Items are appended to the existing list, so deserializing into a list that already holds
        // items keeps them ahead of the read ones.
        uint count = reader.ReadUInt32();
        for (int i = 0; i < (long)count; i++)
            GetItems().Add(CloneBase<faj>.rnw(reader));
    }

    public override void Serialize(PaddedStringWriter writer)
    {
        writer.Write(GetCode());
        writer.Write((uint)GetItems().Count);
        foreach (var item in GetItems())
            item.Serialize(writer);
    }
}
