internal sealed partial class SizeRecord : PrefixedRecord<SizeRecord>
{
    public SizeRecord() : base(sizeKey)
    {
    }

    static SizeRecord()
    {
        // Prefix number 40; the count key starts at 0 with a string shared by other records.
        sizeKey = new clp<ushort>.clw(Resources.apvr(-77370453), 40);
        countKey = new clp<uint>.clw(Resources.apvr(-77117052), 0u);
    }
}
