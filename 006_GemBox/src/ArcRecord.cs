/*
 * Holds the eight 16-bit parameters of a metafile arc record: a bounding rectangle plus a start
 * and an end point. SetCoordinates fills them from vector geometry. ReadFrom and WriteTo move them
 * to and from a binary stream in one fixed order: start Y, start X, end Y, end X, left, top,
 * right, bottom. AppendDetails lists them as labelled text lines in that same order.
 */
using GemBox.Document;
using GemBox.External.Wmf;
using System;
using System.IO;
using System.Numerics;
using System.Text;

/// <summary>
/// The eight Int16 fields below make up 16 bytes of record parameters.
/// </summary>
[WmfRecord(Type = MetafileRecordType.META_ARC, Size = 11u)]
internal sealed class ArcRecord : WmfRecord2
{
	private Int16 left = 0;
	private Int16 top = 0;
	private Int16 right = 0;
	private Int16 bottom = 0;
	private Int16 startY = 0;
	private Int16 startX = 0;
	private Int16 endY = 0;
	private Int16 endX = 0;

	public ArcRecord() { }

	public Int16 GetLeft() { return left; }
	public void SetLeft(Int16 value) { left = value; }

	public Int16 GetTop() { return top; }
	public void SetTop(Int16 value) { top = value; }

	public Int16 GetRight() { return right; }
	public void SetRight(Int16 value) { right = value; }

	public Int16 GetBottom() { return bottom; }
	public void SetBottom(Int16 value) { bottom = value; }

	public Int16 GetStartY() { return startY; }
	public void SetStartY(Int16 value) { startY = value; }

	public Int16 GetStartX() { return startX; }
	public void SetStartX(Int16 value) { startX = value; }

	public Int16 GetEndY() { return endY; }
	public void SetEndY(Int16 value) { endY = value; }

	public Int16 GetEndX() { return endX; }
	public void SetEndX(Int16 value) { endX = value; }

	/// <summary>
	/// Each float is narrowed by an explicit cast, which drops the fraction toward zero, so a start
	/// of (10.7, -3.9) is stored as startX 10 and startY -3. The bounds supply left, top, right and
	/// bottom through bail, baik, baij and baii, in that order.
	/// </summary>
	public void SetCoordinates(Bounds bounds, Vector2 end, Vector2 start)
	{
		this.SetStartY((Int16)start.Y);
		this.SetStartX((Int16)start.X);

		this.SetEndY((Int16)end.Y);
		this.SetEndX((Int16)end.X);

		this.SetLeft((Int16)bounds.bail());
		this.SetTop((Int16)bounds.baik());
		this.SetRight((Int16)bounds.baij());
		this.SetBottom((Int16)bounds.baii());
	}

	/// <summary>
	/// Reads in the same order WriteTo writes, so a record written and read back keeps every value;
	/// swapping any two reads would exchange those two values.
	/// </summary>
	public override void ReadFrom(BinaryReader reader)
	{
		this.SetStartY(reader.ReadInt16());
		this.SetStartX(reader.ReadInt16());
		this.SetEndY(reader.ReadInt16());
		this.SetEndX(reader.ReadInt16());

		this.SetLeft(reader.ReadInt16());
		this.SetTop(reader.ReadInt16());
		this.SetRight(reader.ReadInt16());
		this.SetBottom(reader.ReadInt16());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		// Base output comes first, so the eight parameters follow it in the stream.
		base.WriteTo(writer);

		writer.Write(this.GetStartY());
		writer.Write(this.GetStartX());
		writer.Write(this.GetEndY());
		writer.Write(this.GetEndX());

		writer.Write(this.GetLeft());
		writer.Write(this.GetTop());
		writer.Write(this.GetRight());
		writer.Write(this.GetBottom());
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);

		// Each line is a ResourceStrings label followed by the value in decimal.
		builder.AppendLine(ResourceStrings.GetString(-1865299787) + this.GetStartY().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299803) + this.GetStartX().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299819) + this.GetEndY().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299837) + this.GetEndX().ToString());

		builder.AppendLine(ResourceStrings.GetString(-1865299727) + this.GetLeft().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299730) + this.GetTop().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299748) + this.GetRight().ToString());
		builder.AppendLine(ResourceStrings.GetString(-1865299764) + this.GetBottom().ToString());
	}
}
