/*
 * Ordered list of writable items that clones deeply and writes each item in list order, followed
 * by a fixed end marker.
 */
#nullable disable
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemCollection : CloneableBase<ItemCollection>
{
    private static readonly FieldDescriptor<ushort>.Descriptor EndMarker;
    private List<IWritableItem> items = new();

    public ItemCollection() { }

    static ItemCollection()
    {
        // Built once for the type and written after the items on every WriteTo, even when the list
        // is empty.
        EndMarker = new FieldDescriptor<ushort>.Descriptor("0x0", 0);
    }

    public List<IWritableItem> GetItems()
    {
        return this.items;
    }

    public void SetItems(List<IWritableItem> value)
    {
        // Stores the given list itself, so the caller's later changes to it show here.
        this.items = value;
    }

    public static ItemCollection Create()
    {
        return new ItemCollection();
    }

    public override ItemCollection Clone()
    {
        ItemCollection copy = new ItemCollection();
        copy.SetItems(this.GetItems().Select(i => i.Clone()).ToList());
        return copy;
    }

    public override void WriteTo(RecordWriter writer)
    {
        foreach (IWritableItem item in this.GetItems())
            item.WriteTo(writer);

        writer.Write(EndMarker.bmtt());
    }
}
