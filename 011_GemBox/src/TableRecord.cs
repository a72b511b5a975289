internal sealed partial class TableRecord : PrefixedRecord<TableRecord>
{
    public TableRecord() : base(tableKey)
    {
    }

    static TableRecord()
    {
        // Keys are built three ways: two through clw with ushort numbers, one through clr with
        // 1015u, and one through cma from a string alone.
        tableKey = new clp<ushort>.clw(Resources.apvr(-77370453), 12);
        columnKey = new clp<ushort>.clw(Resources.apvr(-77117052), 60);
        rowKey = new clp<uint>.clr(Resources.apvr(-77117001), 1015u);
        cellKey = new clp<uint>.cma(Resources.apvr(-77117015));
    }
}
