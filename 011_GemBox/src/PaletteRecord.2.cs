internal sealed partial class PaletteRecord : cto<PaletteRecord>
{
    public PaletteRecord() : base(paletteKey, countKey)
    {
    }

    static PaletteRecord()
    {
        paletteKey = new clp<ushort>.clw(Resources.apvr(-77370453), 15);
        // The count key pairs the second shared string with 2, as the color and shadow records do.
        countKey = new clp<uint>.clw(Resources.apvr(-77576445), 2u);
    }
}
