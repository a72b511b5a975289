/*
 * WMF record that carries a region. Read builds a fresh region from the reader. Write sets the
 * record length to 6 plus the region's size, writes the base header and then writes the region.
 * Apply registers the region as a resource on the drawing context.
 */
using System.IO;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_CREATEREGION, SizeIsVariable = true)]
internal sealed class CreateRegionRecord : WmfRecord2
{
    private WmfRegion body;

    public CreateRegionRecord()
    {
    }

    public WmfRegion GetBody()
    {
        return body;
    }

    public void SetBody(WmfRegion value)
    {
        body = value;
    }

    public override void Read(BinaryReader reader)
    {
        SetBody(new WmfRegion());
        GetBody().Read(reader);
    }

    public override void Write(BinaryWriter writer)
    {
        // The length has to be set before base.Write so that the header written there carries it.
        // Write, AppendDescription and Apply all need a body set by Read or SetBody.
        SetByteLength((uint)(6 + GetBody().GetSize()));
        base.Write(writer);
        BinaryWriterExtensions.WriteItem(writer, GetBody());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(ResourceStrings.ResolveString(1898315980));
        GetBody().AppendDescription(builder);
    }

    public override void Apply(DrawingContext2 context)
    {
        context.AddResource(GetBody());
    }
}
