/*
 * Models a WMF META_INVERTREGION record whose only payload is a 16-bit handle: it is read on load,
 * written after the base output, and added to the text description.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_INVERTREGION, Size = 4u)]
internal sealed class InvertRegionRecord : WmfRecordBase
{
    private ushort handle;

    public InvertRegionRecord()
    {
    }

    public ushort GetHandle()
    {
        return handle;
    }

    public void SetHandle(
        ushort value)
    {
        handle = value;
    }

    public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
    {
        SetHandle(reader.ReadUInt16());
    }

    public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
    {
        base.__n4566adbcecd4dc6d93a4fb75(writer);
        // The base output goes first, so the handle follows it in the stream.
        writer.Write(GetHandle());
    }

    protected override void AppendDescription(
        StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(StringTable.bvwc(-1060895053) + GetHandle().ToString());
    }
}
