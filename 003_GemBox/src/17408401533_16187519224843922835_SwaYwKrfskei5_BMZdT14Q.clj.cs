using System;
using System.IO;
using System.Text;
using External.Wmf;

/// <summary>
/// Represents a WMF FrameRegion record.
/// </summary>
[WmfRecord(Type = WmfRecordType.META_FRAMEREGION, Size = 7u)]
internal sealed class FrameRegionRecord : WmfRecord2
{
	/// <summary>
	/// Four 16-bit fields, read and written in declaration order.
	/// </summary>
	private ushort brushIndex;

	private ushort height;

	private short xExtent;

	private short yExtent;

	/// <summary>
	/// Initializes a new instance of the <c>FrameRegionRecord</c> class.
	/// </summary>
	public FrameRegionRecord()
	{
	}

	/// <summary>
	/// Gets the <c>brushObjectIndex</c> field value.
	/// </summary>
	public ushort GetBrushIndex()
	{
		return brushIndex;
	}

	public void SetBrushIndex(ushort value)
	{
		brushIndex = value;
	}

	/// <summary>
	/// Gets the <c>frameHeight</c> field value.
	/// </summary>
	public ushort GetHeight()
	{
		return height;
	}

	public void SetHeight(ushort value)
	{
		height = value;
	}

	/// <summary>
	/// Gets the <c>horizontalBorderHeight</c> field value.
	/// </summary>
	public short GetXExtent()
	{
		return xExtent;
	}

	public void SetXExtent(short value)
	{
		xExtent = value;
	}

	/// <summary>
	/// Gets the <c>verticalBorderWidth</c> field value.
	/// </summary>
	public short GetYExtent()
	{
		return yExtent;
	}

	public void SetYExtent(short value)
	{
		yExtent = value;
	}

	/// <summary>
	/// Retrieves a value from the specified binary stream.
	/// </summary>
	/// <param name="reader">Source <see cref="T:System.IO.BinaryReader" /> instance to retrieve a value from.</param>
	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		// The field order must match Write. The last two fields are signed.
		SetBrushIndex(reader.ReadUInt16());
		SetHeight(reader.ReadUInt16());
		SetXExtent(reader.ReadInt16());
		SetYExtent(reader.ReadInt16());
	}

	/// <summary>
	/// Persists a value in the specified binary stream.
	/// </summary>
	/// <param name="writer">Destination <see cref="T:System.IO.BinaryWriter" /> instance to persist a value to.</param>
	public override void Write(BinaryWriter writer)
	{
		// The base part is written before the fields, and the read method reads only the fields.
		base.Write(writer);
		writer.Write(GetBrushIndex());
		writer.Write(GetHeight());
		writer.Write(GetXExtent());
		writer.Write(GetYExtent());
	}

	protected override void Describe(StringBuilder builder)
	{
		// The base description comes first, followed by one labelled line per field.
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535788278) + GetBrushIndex());
		builder.AppendLine(StringTable.GetLabel(-535788527) + GetHeight());
		builder.AppendLine(StringTable.GetLabel(-535789531) + GetXExtent());
		builder.AppendLine(StringTable.GetLabel(-535789484) + GetYExtent());
	}
}
