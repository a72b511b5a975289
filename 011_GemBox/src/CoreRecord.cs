internal sealed partial class CoreRecord : cto<CoreRecord>
{
    public CoreRecord() : base(headerKey, valueKey)
    {
    }

    static CoreRecord()
    {
        headerKey = new clp<ushort>.clw(Resources.apvr(-77370453), 74);
        // The value key pairs the second shared resource string with 4, as several other two-key
        // records do.
        valueKey = new clp<uint>.clw(Resources.apvr(-77576445), 4u);
    }
}
