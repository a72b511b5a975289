internal sealed partial class ItemRecord : PrefixedRecord<ItemRecord>, cva
{
    public ItemRecord() : base(itemKey)
    {
    }

    static ItemRecord()
    {
        // Six keys: the prefix uses the shared prefix string with 47, and each of the other five
        // has its own string.
        itemKey = new clp<ushort>.clw(Resources.apvr(-77370453), 47);
        itemFlags = new clp<uint>.clw(Resources.apvr(-77116540), 0u);
        itemIndex = new clp<ushort>.clw(Resources.apvr(-77116492), 0);
        // Of the five non-prefix keys, only itemCode starts at a non-zero number.
        itemCode = new clp<ushort>.clw(Resources.apvr(-77116508), 48);
        itemSize = new clp<uint>.clw(Resources.apvr(-77116460), 0u);
        itemOffset = new clp<ushort>.clw(Resources.apvr(-77116476), 0);
    }
}
