/*
 * A WMF select-palette record carrying one 16-bit palette index. It reads the index, writes it
 * after the base part, adds it to the description, and on playback asks the draw context to select
 * that palette.
 */
using System;
using External.Wmf;

[WmfRecord(Type = MetafileRecordType.META_SELECTPALETTE, Size = 4u)]
internal sealed class SelectPaletteRecord : WmfRecord2
{
    private ushort paletteIndex;



    public SelectPaletteRecord()
    {
    }



    public ushort GetPaletteIndex()
    {

        return this.paletteIndex;
    }

    public void SetPaletteIndex(ushort a)
    {
        this.paletteIndex = a;
    }



    public override void ReadFrom(System.IO.BinaryReader a)
    {
        this.SetPaletteIndex(a.ReadUInt16());
    }

    public override void WriteTo(System.IO.BinaryWriter a)
    {
        base.WriteTo(a);

        a.Write(this.GetPaletteIndex());
    }



    protected override void AppendDetails(System.Text.StringBuilder a)
    {
        base.AppendDetails(a);

        a.AppendLine(ResourceStrings.GetString(-1865301922) + this.GetPaletteIndex().ToString());
    }



    public override void Apply(DrawContext a)
    {
        a.SelectPalette(this.GetPaletteIndex());
    }
}
