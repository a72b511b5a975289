/*
 * Holds a WMF paint-region record whose only payload is a 16-bit rectangle count. The count is
 * read alone, written after the base record data, and added as one labeled line to the details
 * text.
 */
#nullable enable

using System.IO;
using System.Text;
using External.Wmf;

/// <summary>WMF record that paints a region.</summary>
[WmfRecord(Type = MetafileRecordType.META_PAINTREGION, Size = 4u)]
internal sealed class PaintRegionRecord : WmfRecord2
{

    private ushort rectCount;

    public ushort RectCount() => this.rectCount;

    public void SetRectCount(ushort value) => this.rectCount = value;

	/// <inheritdoc />
    public override void ReadFrom(BinaryReader reader) => this.SetRectCount(reader.ReadUInt16());

	/// <inheritdoc />
    public override void WriteTo(BinaryWriter writer)
    {

        // The base data must go first so that the count lands after it in the record.
        base.WriteTo(writer);

        writer.Write(this.RectCount());

    }

	/// <inheritdoc />
    protected override void AppendDetails(StringBuilder b)
    {

        base.AppendDetails(b);

        b.AppendLine(ResourceStrings.GetString(-1865298793) + this.RectCount().ToString());

    }

}
