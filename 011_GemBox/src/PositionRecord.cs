internal sealed partial class PositionRecord : PrefixedRecord<PositionRecord>
{
    public PositionRecord() : base(positionKey)
    {
    }

    static PositionRecord()
    {
        positionKey = new clp<ushort>.clw(Resources.apvr(-77370453), 22);
        // The offset key shares its resource string with second keys in several other records.
        offsetKey = new clp<ushort>.clw(Resources.apvr(-77117052), 62);
    }
}
