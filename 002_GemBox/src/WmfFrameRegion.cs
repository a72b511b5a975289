/*
 * Models a WMF META_FRAMEREGION record: a region index, a brush index, a height and a width, each
 * a 16-bit field in that order. Read fills the fields from a reader, and Write emits them after
 * base.Write. AppendDescription adds one labeled line per field after the base description.
 */
using External.Wmf;
using System.IO;
using System.Text;

/// <summary>
/// https://learn.microsoft.com/en-us/openspecs/windows_protocols/ms-wmf/67601ba3-87a7-47b9-a9de-17a67d2ea2ed
/// </summary>
[WmfRecord(Type = WmfRecordType.META_FRAMEREGION, Size = 7u)]
sealed class WmfFrameRegion : WmfRecord2
{
	private ushort regionIndex;
	private ushort brushIndex;
	private short height;
	private short width;

	public WmfFrameRegion() { }

	public ushort GetRegionIndex() => regionIndex;
	public void SetRegionIndex(ushort value) => regionIndex = value;
	public ushort GetBrushIndex() => brushIndex;
	public void SetBrushIndex(ushort value) => brushIndex = value;
	public short GetHeight() => height;
	public void SetHeight(short value) => height = value;
	public short GetWidth() => width;
	public void SetWidth(short value) => width = value;

	/// <summary>
	/// Only the four fields are read here, in the same order Write emits them.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetRegionIndex(reader.ReadUInt16());
		SetBrushIndex(reader.ReadUInt16());
		// Height and width are signed and read with ReadInt16, unlike the two unsigned indexes.
		SetHeight(reader.ReadInt16());
		SetWidth(reader.ReadInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(GetRegionIndex());
		writer.Write(GetBrushIndex());
		writer.Write(GetHeight());
		writer.Write(GetWidth());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898315980) + GetRegionIndex().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898316251) + GetBrushIndex().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898319335) + GetHeight().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898316310) + GetWidth().ToString());
	}
}
