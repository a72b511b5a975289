/*
 * Holds one chart-properties binary record of type 47: five 16-bit indexes, a marker size byte, a
 * marker type byte and a 32-bit block of packed fields. The reading constructor and ProcessRecord
 * walk the fields in the same order and widths, so a record read and written back keeps its
 * layout. The exception is the ten trailing bits, which are read and dropped and always written as
 * zero. AppendDebugText lists the same fields, one per line, under labels taken from StringTable.
 */
using System.Text;

internal sealed class ChartPropertiesRecord : RecordBase4
{
	/// <summary>
	/// The five index fields are unsigned 16-bit, so each holds 0 to 65535 and takes one ushort on
	/// read and write.
	/// </summary>
	private ushort categoryIndex;
	private ushort valueIndex;
	private ushort axisIndex;
	private ushort groupIndex;
	private ushort seriesIndex;
	/// <summary>
	/// Marker size and marker type are whole bytes, 0 to 255.
	/// </summary>
	private byte markerSize;
	private byte markerType;
	/// <summary>
	/// Three-bit field, so a value read from a record lies in 0 to 7.
	/// </summary>
	private int shapeOffset;
	/// <summary>
	/// Also three bits wide, so a value read from a record lies in 0 to 7.
	/// </summary>
	private int angle;
	private bool showValue;
	private bool showCategory;
	private bool showSeriesName;
	private bool showPercent;
	/// <summary>
	/// Two-bit field, so a value read from a record lies in 0 to 3.
	/// </summary>
	private int labelPosition;
	private bool showLegendKey;
	private bool smooth;
	private bool inverted;
	private bool visible;
	private bool shadow;
	private bool bubble;
	private bool pie3D;
	private bool explosion;
	private bool reversed;
	private bool filled;

	/// <summary>
	/// Consumes the record in serialized order: 10 bytes of indexes, then 2 bytes of marker data,
	/// then the bit fields. The widths 3+3+1+1+1+1+2 plus ten single-bit flags add up to 22 bits,
	/// and the ten skipped bits bring the block to 32.
	/// </summary>
	public ChartPropertiesRecord(BinaryRecordReader reader)
	{
		SetCategoryIndex(reader.ReadUInt16());
		SetValueIndex(reader.ReadUInt16());
		SetAxisIndex(reader.ReadUInt16());
		SetGroupIndex(reader.ReadUInt16());
		SetSeriesIndex(reader.ReadUInt16());
		SetMarkerSize(reader.ReadByte());
		SetMarkerType(reader.ReadByte());
		SetShapeOffset(reader.ReadBits(3));
		SetAngle(reader.ReadBits(3));
		SetShowValue(reader.ReadBit());
		SetShowCategory(reader.ReadBit());
		SetShowSeriesName(reader.ReadBit());
		SetShowPercent(reader.ReadBit());
		SetLabelPosition(reader.ReadBits(2));
		SetShowLegendKey(reader.ReadBit());
		SetSmooth(reader.ReadBit());
		SetInverted(reader.ReadBit());
		SetVisible(reader.ReadBit());
		SetShadow(reader.ReadBit());
		SetBubble(reader.ReadBit());
		SetPie3D(reader.ReadBit());
		SetExplosion(reader.ReadBit());
		SetReversed(reader.ReadBit());
		SetFilled(reader.ReadBit());
		// These padding bits are not kept anywhere; ProcessRecord writes zeros in their place.
		reader.ReadBits(10);
	}

	/// <summary>
	/// Leaves every numeric field at zero and every flag false.
	/// </summary>
	public ChartPropertiesRecord()
	{
	}

	/// <summary>
	/// Fixed type ID returned for every instance of this record.
	/// </summary>
	public override int GetRecordId()
	{
		return 47;
	}

	public ushort GetCategoryIndex()
	{
		return categoryIndex;
	}

	public void SetCategoryIndex(ushort value)
	{
		categoryIndex = value;
	}

	public ushort GetValueIndex()
	{
		return valueIndex;
	}

	public void SetValueIndex(ushort value)
	{
		valueIndex = value;
	}

	public ushort GetAxisIndex()
	{
		return axisIndex;
	}

	public void SetAxisIndex(ushort value)
	{
		axisIndex = value;
	}

	public ushort GetGroupIndex()
	{
		return groupIndex;
	}

	public void SetGroupIndex(ushort value)
	{
		groupIndex = value;
	}

	public ushort GetSeriesIndex()
	{
		return seriesIndex;
	}

	public void SetSeriesIndex(ushort value)
	{
		seriesIndex = value;
	}

	public byte GetMarkerSize()
	{
		return markerSize;
	}

	public void SetMarkerSize(byte value)
	{
		markerSize = value;
	}

	public byte GetMarkerType()
	{
		return markerType;
	}

	public void SetMarkerType(byte value)
	{
		markerType = value;
	}

	public int GetShapeOffset()
	{
		return shapeOffset;
	}

	/// <summary>
	/// Stores any int; only values from 0 to 7 can come from reading a record, because the field is
	/// 3 bits wide.
	/// </summary>
	public void SetShapeOffset(int value)
	{
		shapeOffset = value;
	}

	public int GetAngle()
	{
		return angle;
	}

	/// <summary>
	/// Like the shape offset, the angle takes 3 bits in the record, though any int is stored here.
	/// </summary>
	public void SetAngle(int value)
	{
		angle = value;
	}

	public bool GetShowValue()
	{
		return showValue;
	}

	public void SetShowValue(bool value)
	{
		showValue = value;
	}

	public bool GetShowCategory()
	{
		return showCategory;
	}

	public void SetShowCategory(bool value)
	{
		showCategory = value;
	}

	public bool GetShowSeriesName()
	{
		return showSeriesName;
	}

	public void SetShowSeriesName(bool value)
	{
		showSeriesName = value;
	}

	public bool GetShowPercent()
	{
		return showPercent;
	}

	public void SetShowPercent(bool value)
	{
		showPercent = value;
	}

	public int GetLabelPosition()
	{
		return labelPosition;
	}

	/// <summary>
	/// Stores any int; a value read from a record lies in 0 to 3, because the field is 2 bits wide.
	/// </summary>
	public void SetLabelPosition(int value)
	{
		labelPosition = value;
	}

	public bool GetShowLegendKey()
	{
		return showLegendKey;
	}

	public void SetShowLegendKey(bool value)
	{
		showLegendKey = value;
	}

	public bool GetSmooth()
	{
		return smooth;
	}

	public void SetSmooth(bool value)
	{
		smooth = value;
	}

	public bool GetInverted()
	{
		return inverted;
	}

	public void SetInverted(bool value)
	{
		inverted = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public bool GetShadow()
	{
		return shadow;
	}

	public void SetShadow(bool value)
	{
		shadow = value;
	}

	public bool GetBubble()
	{
		return bubble;
	}

	public void SetBubble(bool value)
	{
		bubble = value;
	}

	public bool GetPie3D()
	{
		return pie3D;
	}

	public void SetPie3D(bool value)
	{
		pie3D = value;
	}

	public bool GetExplosion()
	{
		return explosion;
	}

	public void SetExplosion(bool value)
	{
		explosion = value;
	}

	public bool GetReversed()
	{
		return reversed;
	}

	public void SetReversed(bool value)
	{
		reversed = value;
	}

	public bool GetFilled()
	{
		return filled;
	}

	public void SetFilled(bool value)
	{
		filled = value;
	}

	/// <summary>
	/// Must mirror the reading constructor field for field. Reordering either side, or changing one
	/// width, shifts every later field in the record.
	/// </summary>
	protected override void ProcessRecord(BinaryBitWriter writer)
	{
		writer.Write(GetCategoryIndex());
		writer.Write(GetValueIndex());
		writer.Write(GetAxisIndex());
		writer.Write(GetGroupIndex());
		writer.Write(GetSeriesIndex());
		writer.Write(GetMarkerSize());
		writer.Write(GetMarkerType());
		// The two 3-bit fields open the packed block, and the label position takes 2 bits after
		// the four label flags.
		writer.WriteBits(GetShapeOffset(), 3);
		writer.WriteBits(GetAngle(), 3);
		writer.WriteBit(GetShowValue());
		writer.WriteBit(GetShowCategory());
		writer.WriteBit(GetShowSeriesName());
		writer.WriteBit(GetShowPercent());
		writer.WriteBits(GetLabelPosition(), 2);
		writer.WriteBit(GetShowLegendKey());
		writer.WriteBit(GetSmooth());
		writer.WriteBit(GetInverted());
		writer.WriteBit(GetVisible());
		writer.WriteBit(GetShadow());
		writer.WriteBit(GetBubble());
		writer.WriteBit(GetPie3D());
		writer.WriteBit(GetExplosion());
		writer.WriteBit(GetReversed());
		writer.WriteBit(GetFilled());
		// Zero padding fills the block out to 32 bits, matching the ten bits the reader skips.
		writer.WriteBits(0, 10);
	}

	/// <summary>
	/// Writes one line per field in serialized order, each a StringTable label followed by the
	/// value; flags print as True or False.
	/// </summary>
	protected override void AppendDebugText(StringBuilder builder)
	{
		builder.AppendLine(StringTable.GetLabel(-535152865) + GetCategoryIndex().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152896) + GetValueIndex().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152841) + GetAxisIndex().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152858) + GetGroupIndex().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152811) + GetSeriesIndex().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152826) + GetMarkerSize().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152791) + GetMarkerType().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152998) + GetShapeOffset().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152968) + GetAngle().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152988) + GetShowValue().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152941) + GetShowCategory().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152903) + GetShowSeriesName().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152913) + GetShowPercent().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153133) + GetLabelPosition().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153094) + GetShowLegendKey().ToString());
		builder.AppendLine(StringTable.GetLabel(-535154185) + GetSmooth().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153109) + GetInverted().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153068) + GetVisible().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153030) + GetShadow().ToString());
		builder.AppendLine(StringTable.GetLabel(-535153056) + GetBubble().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152236) + GetPie3D().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152195) + GetExplosion().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152221) + GetReversed().ToString());
		builder.AppendLine(StringTable.GetLabel(-535152169) + GetFilled().ToString());
	}
}
