internal sealed partial class ShadowRecord : cto<ShadowRecord>
{
    public ShadowRecord() : base(shadowKey, offsetKey)
    {
    }

    static ShadowRecord()
    {
        shadowKey = new clp<ushort>.clw(Resources.apvr(-77370453), 44);
        // The offset key pairs the second shared string with 2, as the color and palette records
        // do.
        offsetKey = new clp<uint>.clw(Resources.apvr(-77576445), 2u);
    }
}
