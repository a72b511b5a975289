/*
 * Models the WMF META_FILLREGION record, which carries two 16-bit values: a fill mode and a color
 * index. Read takes both values from the reader in that order. Write emits the base part first and
 * then the same two values. AppendDescription adds one labeled line for each value after the base
 * description.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_FILLREGION, Size = 5u)]
internal sealed class FillRegionRecord : WmfRecord2
{
    private ushort fillMode;
    private ushort colorIndex;

    public ushort GetFillMode()
    {
        return fillMode;
    }

    public void SetFillMode(ushort value)
    {
        fillMode = value;
    }

    public ushort GetColorIndex()
    {
        return colorIndex;
    }

    public void SetColorIndex(ushort value)
    {
        colorIndex = value;
    }

    public override void Read(BinaryReader reader)
    {
        // Only the two fields are read here, in the order Write emits them after the base.
        SetFillMode(reader.ReadUInt16());
        SetColorIndex(reader.ReadUInt16());
    }

    public override void Write(BinaryWriter writer)
    {
        // The base writes its part first, so the two values always follow it.
        base.Write(writer);
        writer.Write(GetFillMode());
        writer.Write(GetColorIndex());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898315980) + GetFillMode().ToString());
        builder.AppendLine(ResourceStrings.ResolveString(1898316251) + GetColorIndex().ToString());
    }
}
