/// <summary>
/// Holds the single 16-bit region value of a WMF META_SELECTCLIPREGION record: it is read from a
/// binary reader, written after the base output, appended to a text description and passed to a
/// record visitor.
/// </summary>
[External.Wmf.WmfRecord(Type = WmfRecordType.META_SELECTCLIPREGION, Size = 4u)]
internal sealed class SelectClipRegionRecord : WmfRecordBase
{
	private ushort regionMode;

	public ushort GetRegionMode()
	{
		return regionMode;
	}

	public void SetRegionMode(ushort value)
	{
		regionMode = value;
	}

	public override void __n3feeae33f01038b13b820d0b(System.IO.BinaryReader reader)
	{
		SetRegionMode(reader.ReadUInt16());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(System.IO.BinaryWriter writer)
	{
		// The base output goes first, so the region value follows whatever the base class writes.
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write(GetRegionMode());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringTable.bvwc(-1060895053) + GetRegionMode());
	}

	public override void WriteToSink(RecordVisitor visitor)
	{
		visitor.bndv(GetRegionMode());
	}
}
