internal sealed partial class FooterRecord : cto<FooterRecord>
{
    /// <summary>
    /// The static constructor sets the footer and length keys before this passes them to the base.
    /// </summary>
    public FooterRecord() : base(footerKey, lengthKey)
    {
    }

    static FooterRecord()
    {
        footerKey = new clp<ushort>.clw(Resources.apvr(-77370453), 49);
        lengthKey = new clp<uint>.clw(Resources.apvr(-77576445), 4u);
    }
}
