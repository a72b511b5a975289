using System.IO;
using System.Text;
using External.Wmf;

/// <summary>
/// Selects the specified region in the current clipping region.
/// </summary>
[WmfRecord(Type = MetafileRecordType.META_SELECTCLIPREGION, Size = 4)]
internal sealed class SelectClipRegionRecord : WmfRecord2
{
	/// <summary>
	/// The index of the region to use as the new clipping region.
	/// </summary>
	private ushort regionIndex;

	public SelectClipRegionRecord()
	{
	}

	/// <summary>
	/// Gets the index of the region to use as the new clipping region.
	/// </summary>
	public ushort GetRegionIndex()
	{
		return regionIndex;
	}

	/// <summary>
	/// Sets the index of the region to use as the new clipping region.
	/// </summary>
	public void SetRegionIndex(ushort value)
	{
		regionIndex = value;
	}

	/// <summary>
	/// Reads only the region index, as the record header is not read here.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		SetRegionIndex(reader.ReadUInt16());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		// The base class writes the header before the index is written.
		base.WriteTo(writer);

		writer.Write(GetRegionIndex());
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865298793) + GetRegionIndex());
	}

	/// <summary>
	/// Makes the region at this index the current clip region of the drawing context.
	/// </summary>
	public override void __nff746b11ce04fafd0e72961b(DrawContext doc)
	{
		doc.cwwr(GetRegionIndex());
	}
}
