internal sealed partial class FormatRecord : cto<FormatRecord>
{
    public FormatRecord() : base(formatKey, widthKey)
    {
    }

    static FormatRecord()
    {
        formatKey = new clp<ushort>.clw(Resources.apvr(-77370453), 2);
        widthKey = new clp<uint>.clw(Resources.apvr(-77576445), 4u);
        // The third key is not passed to the base constructor; it has its own string and the
        // number 1033.
        codePageKey = new clp<uint>.clw(Resources.apvr(-77117152), 1033u);
    }
}
