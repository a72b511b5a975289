internal sealed partial class GridRecord : PrefixedRecord<GridRecord>
{
    public GridRecord() : base(gridKey)
    {
    }

    static GridRecord()
    {
        // Only the number 37 sets this prefix key apart from the other prefixed records.
        gridKey = new clp<ushort>.clw(Resources.apvr(-77370453), 37);
        flagsKey = new clp<uint>.clw(Resources.apvr(-77117052), 0u);
    }
}
