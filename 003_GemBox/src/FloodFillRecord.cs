/*
 * Represents a WMF extended flood-fill record, tied by its attribute to META_EXTFLOODFILL with
 * size 8, and holds a fill mode, a color and a 16-bit point. Write emits the base record, then the
 * mode as an unsigned 16-bit value, the color, and X then Y. Describe lists the same fields as
 * text.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = (WmfRecordType.META_EXTFLOODFILL), Size = 8)]
internal sealed class FloodFillRecord : WmfRecord2
{
	private FloodFillMode fillType;

	private PayloadTrailer color;

	private short pointX;

	private short pointY;

	/// <summary>
	/// Assigns a new PayloadTrailer so that Color() returns a non-null value, which Write can
	/// serialize, before any setter runs.
	/// </summary>
	public FloodFillRecord()
	{
		SetColor(new PayloadTrailer());
	}

	public FloodFillMode FillType()
	{
		return fillType;
	}

	public void SetFillType(FloodFillMode value)
	{
		fillType = value;
	}

	public PayloadTrailer Color()
	{
		return color;
	}

	public void SetColor(PayloadTrailer value)
	{
		color = value;
	}

	public short PointX()
	{
		return pointX;
	}

	public void SetPointX(short value)
	{
		pointX = value;
	}

	public short PointY()
	{
		return pointY;
	}

	public void SetPointY(short value)
	{
		pointY = value;
	}

	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write((ushort)(int)FillType());
		BinaryWriterExtensions.Serialize(writer, Color());
		writer.Write(PointX());
		writer.Write(PointY());
	}

	protected override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535788410) + FillType().ToString());
		builder.AppendLine(StringTable.GetLabel(-535788573) + Color().GetKey());
		builder.AppendLine(StringTable.GetLabel(-535788365) + PointX().ToString());
		builder.AppendLine(StringTable.GetLabel(-535788371) + PointY().ToString());
	}
}
