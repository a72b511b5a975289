/// <summary>
/// Models the WMF META_FRAMEREGION record, which holds four 16-bit fields: region size, brush
/// index, width and height. Counted in 16-bit words as WMF does, a three-word header plus these
/// four fields gives the declared size of 7. ReadFrom fills the fields in declaration order, and
/// WriteTo emits the base part first and then the same four fields in the same order.
/// </summary>
[External.Wmf.WmfRecord(Type = MetafileRecordType.META_FRAMEREGION, Size = 7u)]
internal sealed class FrameRegionRecord : WmfRecord2
{
	private ushort regionSize;

	private ushort brushIndex;

	private short width;

	private short height;

	public ushort GetRegionSize()
	{
		return regionSize;
	}

	public void SetRegionSize(ushort value)
	{
		regionSize = value;
	}

	public ushort GetBrushIndex()
	{
		return brushIndex;
	}

	public void SetBrushIndex(ushort value)
	{
		brushIndex = value;
	}

	public short GetWidth()
	{
		return width;
	}

	public void SetWidth(short value)
	{
		width = value;
	}

	public short GetHeight()
	{
		return height;
	}

	public void SetHeight(short value)
	{
		height = value;
	}

	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		SetRegionSize(reader.ReadUInt16());
		SetBrushIndex(reader.ReadUInt16());
		SetWidth(reader.ReadInt16());
		SetHeight(reader.ReadInt16());
	}

	public override void WriteTo(System.IO.BinaryWriter writer)
	{
		base.WriteTo(writer);
		writer.Write(GetRegionSize());
		writer.Write(GetBrushIndex());
		writer.Write(GetWidth());
		writer.Write(GetHeight());
	}

	protected override void AppendDetails(System.Text.StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865298793) + GetRegionSize());
		builder.AppendLine(ResourceStrings.GetString(-1865301088) + GetBrushIndex());
		builder.AppendLine(ResourceStrings.GetString(-1865297924) + GetWidth());
		builder.AppendLine(ResourceStrings.GetString(-1865297939) + GetHeight());
	}
}
