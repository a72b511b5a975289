internal sealed partial class ColorRecord : cto<ColorRecord>
{
    /// <summary>
    /// The static constructor has set both keys before this first instance is built.
    /// </summary>
    public ColorRecord() : base(colorKey, alphaKey)
    {
    }

    static ColorRecord()
    {
        colorKey = new clp<ushort>.clw(Resources.apvr(-77370453), 19);
        alphaKey = new clp<uint>.clw(Resources.apvr(-77576445), 2u);
    }
}
