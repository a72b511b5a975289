/*
 * Reads and writes a variable-size WMF create-region record that holds one Region. Read always
 * replaces the region with a freshly read one. Write sets the record's byte size before the base
 * header is written, then serializes the region.
 */
using System;
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_CREATEREGION, SizeIsVariable = true)]
internal sealed class CreateRegionRecord : WmfRecord2
{
    public CreateRegionRecord()
    {
    }

    public Region GetRegion()
    {
        return this.Region;
    }

    public void SetRegion(Region value)
    {
        this.Region = value;
    }

    public override void Read(BinaryReader reader)
    {
        this.SetRegion(new Region());
        this.GetRegion().Read(reader);
    }

    public override void Write(BinaryWriter writer)
    {
        // The byte size is the region's own size plus 6, and it must be set before base.Write
        // emits it.
        this.SetByteSize((uint)(6 + this.GetRegion().GetSize()));
        base.Write(writer);
        BinaryWriterExtensions.Serialize<Region>(writer, this.GetRegion());
    }

    protected override void Describe(StringBuilder sb)
    {
        base.Describe(sb);
        sb.AppendLine(StringTable.GetLabel(-535788278));
        this.GetRegion().Describe(sb);
    }

    public override void WriteTo(WmfRecordWriter a)
    {
        a.WriteRecord<Region>(this.GetRegion());
    }

    private Region Region;
}
