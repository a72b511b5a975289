/*
 * Record holding a list of key/value entries that starts empty, plus a static list key with 0.
 */
using System.Collections.Generic;

internal sealed partial class ItemListRecord : ReadableBase<ItemListRecord>
{
    public ItemListRecord()
    {
        entries = new List<KeyValueEntry>();
    }

    static ItemListRecord()
    {
        listKey = new clp<ushort>.clw(Resources.apvr(-77117119), 0);
    }
}
