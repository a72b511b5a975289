/*
 * Models a WMF rectangle record whose four edges are stored as signed 16-bit values. Read and
 * Write use the same bottom, right, top, left order, and Write puts the base record's data first.
 * The record converts to and from PreciseRect so that it can be drawn as a path.
 */
using System.IO;
using System.Text;
using External.Wmf;

[WmfRecord(Type = WmfRecordType.META_RECTANGLE, Size = 7)]
internal sealed class RectangleRecord2 : WmfRecord2
{
	private short _bottom;
	private short _left;
	private short _right;
	private short _top;

	public RectangleRecord2()
	{
	}

	public short GetBottom()
	{
		return _bottom;
	}

	public void SetBottom(short value)
	{
		_bottom = value;
	}

	public short GetRight()
	{
		return _right;
	}

	public void SetRight(short value)
	{
		_right = value;
	}

	public short GetTop()
	{
		return _top;
	}

	public void SetTop(short value)
	{
		_top = value;
	}

	public short GetLeft()
	{
		return _left;
	}

	public void SetLeft(short value)
	{
		_left = value;
	}

	/// <summary>
	/// Each edge is narrowed to short by a plain cast, with no range check before it.
	/// </summary>
	public void SetFromRectangle(PreciseRect rectangle)
	{
		SetTop((short) rectangle.GetTop());
		SetLeft((short) rectangle.GetLeft());
		SetBottom((short) rectangle.GetBottom());
		SetRight((short) rectangle.GetRight());
	}

	/// <summary>
	/// Width and height are edge differences worked out in int, so left 10 and right 30 give a
	/// width of 20. If right is less than left, the width is negative.
	/// </summary>
	public PreciseRect ToRectangle()
	{
		return new PreciseRect(GetLeft(), GetTop(), GetRight() - GetLeft(), GetBottom() - GetTop());
	}

	/// <summary>
	/// This order must match Write, or a round trip would swap fields.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		SetBottom(reader.ReadInt16());
		SetRight(reader.ReadInt16());
		SetTop(reader.ReadInt16());
		SetLeft(reader.ReadInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(GetBottom());
		writer.Write(GetRight());
		writer.Write(GetTop());
		writer.Write(GetLeft());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898319082) + GetBottom().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898319125) + GetRight().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898319111) + GetTop().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898319159) + GetLeft().ToString());
	}

	/// <summary>
	/// Draws by adding the rectangle to the canvas's raw path builder, not by painting it here.
	/// </summary>
	public override void Produce(DrawingContext2 canvas)
	{
		canvas.GetPathBuilderRaw().AddRectangle(ToRectangle(), true, true);
	}
}
