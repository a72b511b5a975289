internal sealed partial class StyleRecord : PrefixedRecord<StyleRecord>
{
    public StyleRecord() : base(styleKey)
    {
    }

    static StyleRecord()
    {
        styleKey = new clp<ushort>.clw(Resources.apvr(-77370453), 9);
        // The size key reuses the string other records use for their second key, here with 4.
        sizeKey = new clp<uint>.clw(Resources.apvr(-77117052), 4u);
    }
}
