internal sealed partial class FontStyleRecord : PrefixedRecord<FontStyleRecord>
{
    public FontStyleRecord() : base(fontKey)
    {
    }

    static FontStyleRecord()
    {
        // The prefix uses the shared prefix string with 28; the size key reuses a string found in
        // other records.
        fontKey = new clp<ushort>.clw(Resources.apvr(-77370453), 28);
        sizeKey = new clp<ushort>.clw(Resources.apvr(-77117052), 72);
    }
}
