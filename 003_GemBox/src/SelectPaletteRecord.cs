/// <summary>
/// Holds the palette handle of a WMF META_SELECTPALETTE record: the reading override fills it from
/// one unsigned 16-bit value, Write emits the base record data and then that value, and Describe
/// and WriteTo pass the same handle on to text output and to a target.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SELECTPALETTE, Size = 4)]
internal sealed class SelectPaletteRecord : WmfRecord2
{
    private ushort paletteHandle;

    public SelectPaletteRecord() { }

    public ushort GetPaletteHandle()
    {
        return this.paletteHandle;
    }

    public void SetPaletteHandle(ushort value)
    {
        this.paletteHandle = value;
    }

    public override void __n0901b397232aadef4b66a7a3(System.IO.BinaryReader reader)
    {
        // Consumes exactly two bytes, taken little-endian as BinaryReader always does.
        this.SetPaletteHandle(reader.ReadUInt16());
    }

    public override void Write(System.IO.BinaryWriter writer)
    {
        base.Write(writer);
        writer.Write(this.GetPaletteHandle());
    }

    protected override void Describe(System.Text.StringBuilder builder)
    {
        base.Describe(builder);
        builder.AppendLine(StringTable.GetLabel(-535787011) + this.GetPaletteHandle().ToString());
    }

    public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target)
    {
        target.cxjz(this.GetPaletteHandle());
    }
}
