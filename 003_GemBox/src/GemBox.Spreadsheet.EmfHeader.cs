/*
 * Holds one WMF fill-region record made of two unsigned 16-bit indexes, one for a region object
 * and one for a brush object. Write emits the base header and then region before brush, the reader
 * takes the two values in that same order, and Describe adds one labeled line per value.
 */
using System;
using System.Text;
using System.IO;
using External.Wmf;

/// <summary>
/// Size 5 counts 16-bit words: a three-word record header plus the two indexes.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_FILLREGION, Size = 5)]
internal sealed class FillRegionRecord : WmfRecord2
{
    private ushort regionIndex;
    private ushort brushIndex;

    public ushort GetRegionIndex()
    {
        return regionIndex;
    }

    public void SetRegionIndex(ushort a)
    {
        regionIndex = a;
    }

    public ushort GetBrushIndex()
    {
        return brushIndex;
    }

    public void SetBrushIndex(ushort a)
    {
        brushIndex = a;
    }

    public override void __n0901b397232aadef4b66a7a3(BinaryReader a)
    {
        SetRegionIndex(a.ReadUInt16());
        SetBrushIndex(a.ReadUInt16());
    }

    public override void Write(BinaryWriter a)
    {
        base.Write(a);
        a.Write(GetRegionIndex());
        a.Write(GetBrushIndex());
    }

    protected override void Describe(StringBuilder a)
    {
        base.Describe(a);
        a.AppendLine(StringTable.GetLabel(-535788278) + GetRegionIndex().ToString());
        a.AppendLine(StringTable.GetLabel(-535788527) + GetBrushIndex().ToString());
    }
}
