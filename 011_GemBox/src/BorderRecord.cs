internal sealed partial class BorderRecord : PrefixedRecord<BorderRecord>
{
    public BorderRecord() : base(borderKey)
    {
    }

    static BorderRecord()
    {
        // The prefix key uses the same resource string as other prefixed records; only the number
        // 6 differs.
        borderKey = new clp<ushort>.clw(Resources.apvr(-77370453), 6);
        styleKey = new clp<ushort>.clw(Resources.apvr(-77117052), 61);
        widthKey = new clp<uint>.clr(Resources.apvr(-77116953), 260u);
    }
}
