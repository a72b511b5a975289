/*
 * Holds one arc record as eight signed 16-bit values, two points and a bounding rectangle, and
 * moves them between binary streams, text and drawing geometry. Reading, writing and Describe all
 * use one order: point 1 Y and X, point 2 Y and X, then left, top, right and bottom. Write emits
 * the base record part before the eight fields, while the read method consumes only the eight
 * fields.
 */
using System.IO;
using System.Numerics;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_ARC, Size = 11u)]
internal sealed class ArcRecord : WmfRecord2
{
	/// <summary>
	/// Field declaration order does not matter; the serialized order is set by the read and write
	/// methods, points first and rectangle last.
	/// </summary>
	short left, top, right, bottom, pointY1, pointX1, pointY2, pointX2;

	public ArcRecord()
	{
	}

	public short Left()
	{
		return left;
	}

	public void SetLeft(short value)
	{
		left = value;
	}

	public short Top()
	{
		return top;
	}

	public void SetTop(short value)
	{
		top = value;
	}

	public short Right()
	{
		return right;
	}

	public void SetRight(short value)
	{
		right = value;
	}

	public short Bottom()
	{
		return bottom;
	}

	public void SetBottom(short value)
	{
		bottom = value;
	}

	public short PointY1()
	{
		return pointY1;
	}

	public void SetPointY1(short value)
	{
		pointY1 = value;
	}

	public short PointX1()
	{
		return pointX1;
	}

	public void SetPointX1(short value)
	{
		pointX1 = value;
	}

	public short PointY2()
	{
		return pointY2;
	}

	public void SetPointY2(short value)
	{
		pointY2 = value;
	}

	public short PointX2()
	{
		return pointX2;
	}

	public void SetPointX2(short value)
	{
		pointX2 = value;
	}

	/// <summary>
	/// The end point goes into point 1 and the start point into point 2, so swapping the arguments
	/// swaps the stored points. Casting a float to short drops the fractional part toward zero, so
	/// 3.7 becomes 3 and -3.7 becomes -3. The rectangle comes from the region's four accessors,
	/// taken as left, top, right and bottom in that order.
	/// </summary>
	public void SetPoints(ClipRegion region, Vector2 start, Vector2 end)
	{
		SetPointY1((short)end.Y);
		SetPointX1((short)end.X);
		SetPointY2((short)start.Y);
		SetPointX2((short)start.X);
		SetLeft((short)region.zpe());
		SetTop((short)region.zpd());
		SetRight((short)region.zpc());
		SetBottom((short)region.zpb());
	}

	/// <summary>
	/// BinaryReader reads each Int16 as two little-endian bytes, so this consumes 16 bytes, in the
	/// same order that Write emits them.
	/// </summary>
	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		SetPointY1(reader.ReadInt16());
		SetPointX1(reader.ReadInt16());
		SetPointY2(reader.ReadInt16());
		SetPointX2(reader.ReadInt16());
		SetLeft(reader.ReadInt16());
		SetTop(reader.ReadInt16());
		SetRight(reader.ReadInt16());
		SetBottom(reader.ReadInt16());
	}

	/// <summary>
	/// The base part is written first, then the eight fields in exactly the order the read method
	/// expects; reordering either method alone would swap coordinates on a round trip.
	/// </summary>
	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(PointY1());
		writer.Write(PointX1());
		writer.Write(PointY2());
		writer.Write(PointX2());
		writer.Write(Left());
		writer.Write(Top());
		writer.Write(Right());
		writer.Write(Bottom());
	}

	/// <summary>
	/// Appends the base description, then one labelled line per field in the serialized order.
	/// </summary>
	protected override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535789076) + PointY1().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789284) + PointX1().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789300) + PointY2().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789250) + PointX2().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789280) + Left().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789229) + Top().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789243) + Right().ToString());
		builder.AppendLine(StringTable.GetLabel(-535789195) + Bottom().ToString());
	}
}
