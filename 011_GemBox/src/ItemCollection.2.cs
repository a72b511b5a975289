/*
 * Record holding a list of dtf items, with a static key built from an empty string and 15.
 */
using System.Collections.Generic;

internal sealed partial class ItemCollection : ReadableBase<ItemCollection>
{
    public ItemCollection()
    {
        items = new List<dtf>();
    }

    static ItemCollection()
    {
        itemKey = new clp<ushort>.clw(string.Empty, 15);
    }
}
