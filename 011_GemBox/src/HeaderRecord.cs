internal sealed partial class HeaderRecord : cto<HeaderRecord>
{
    public HeaderRecord() : base(headerKey, lengthKey)
    {
    }

    static HeaderRecord()
    {
        headerKey = new clp<ushort>.clw(Resources.apvr(-77370453), 8);
        lengthKey = new clp<uint>.clw(Resources.apvr(-77576445), 4u);
        // Unlike the header and length keys, the flags key is not handed to the base constructor.
        flagsKey = new clp<uint>.clw(Resources.apvr(-77117137), 0u);
    }
}
