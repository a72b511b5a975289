internal sealed partial class TagRecord : PrefixedRecord<TagRecord>, cva
{
    public TagRecord() : base(tagKey)
    {
    }

    static TagRecord()
    {
        // The only key: the shared prefix string with 51.
        tagKey = new clp<ushort>.clw(Resources.apvr(-77370453), 51);
    }
}
