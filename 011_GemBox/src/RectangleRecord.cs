/*
 * A WMF rectangle record of four 16-bit edges. It is read and written in the order bottom, right,
 * top, left. Writing emits the base record part first. GetRectangle converts the edges to left,
 * top, width and height for drawing.
 */
using System;
using External.Wmf;
using System.IO;
using System.Text;

[WmfRecord(Type = WmfRecordType.META_RECTANGLE, Size = 7u)]
internal sealed class RectangleRecord : WmfRecordBase
{
	private short bottom;

	private short right;

	private short top;

	private short left;

	public short GetBottom()
	{
		return bottom;
	}

	public void SetBottom(short value)
	{
		bottom = value;
	}

	public short GetRight()
	{
		return right;
	}

	public void SetRight(short value)
	{
		right = value;
	}

	public short GetTop()
	{
		return top;
	}

	public void SetTop(short value)
	{
		top = value;
	}

	public short GetLeft()
	{
		return left;
	}

	public void SetLeft(short value)
	{
		left = value;
	}

	public void SetFromRectangle(Bounds3 bounds)
	{
		// The short casts keep only values that fit the 16-bit range used by the record.
		SetTop((short)bounds.cald());
		SetLeft((short)bounds.calc());
		SetBottom((short)bounds.calf());
		SetRight((short)bounds.cale());
	}

	public Bounds3 GetRectangle()
	{
		// Edges left 10, top 20, right 110, bottom 70 give a rectangle at (10, 20), 100 wide and
		// 50 high.
		return new Bounds3(GetLeft(), GetTop(), GetRight() - GetLeft(), GetBottom() - GetTop());
	}

	public override void __n3feeae33f01038b13b820d0b(BinaryReader reader)
	{
		// The field order must match the writer below, or the edges come back swapped.
		SetBottom(reader.ReadInt16());
		SetRight(reader.ReadInt16());
		SetTop(reader.ReadInt16());
		SetLeft(reader.ReadInt16());
	}

	public override void __n4566adbcecd4dc6d93a4fb75(BinaryWriter writer)
	{
		// Only the writer calls the base. The reader starts directly at the four edges.
		base.__n4566adbcecd4dc6d93a4fb75(writer);
		writer.Write(GetBottom());
		writer.Write(GetRight());
		writer.Write(GetTop());
		writer.Write(GetLeft());
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(StringTable.bvwc(-1060896023) + GetBottom());
		builder.AppendLine(StringTable.bvwc(-1060896012) + GetRight());
		builder.AppendLine(StringTable.bvwc(-1060896058) + GetTop());
		builder.AppendLine(StringTable.bvwc(-1060896042) + GetLeft());
	}

	public override void Draw(RecordVisitor visitor)
	{
		// The rectangle goes to the visitor's drawing target, with both flags set.
		visitor.bnde().__n59c4974de388efdd35e0890f(GetRectangle(), true, true);
	}
}
