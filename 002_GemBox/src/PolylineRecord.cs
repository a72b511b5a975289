/*
 * Reads and writes a WMF polyline record as a 16-bit point count followed by that many 16-bit x, y
 * pairs. It draws by passing the points and the count to the path builder.
 */
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;

[External.Wmf.WmfRecord(Type = WmfRecordType.META_POLYLINE, SizeIsVariable = true)]
internal sealed class PolylineRecord : WmfRecord2
{
	private short pointCount;
	private List<Vector2> points;

	public PolylineRecord()
	{
		this.SetPoints(new List<Vector2>());
	}

	public short GetPointCount()
		=> this.pointCount;

	public void SetPointCount(
		short value)
		=> this.pointCount = value;

	public List<Vector2> GetPoints()
		=> this.points;

	public void SetPoints(
		List<Vector2> value)
		=> this.points = value;

	public override void Read(
		BinaryReader reader)
	{
		// A fresh list means a second read replaces the points instead of adding to them; a count
		// of zero or less reads no pairs.
		this.SetPoints(new List<Vector2>());
		this.SetPointCount(reader.ReadInt16());

		for (int i = 0; i < this.GetPointCount(); i++)
		{
			short x = reader.ReadInt16();
			short y = reader.ReadInt16();
			this.GetPoints().Add(new Vector2(x, y));
		}
	}

	public override void Write(
		BinaryWriter writer)
	{
		// The stored count is what gets written, so it must match the list length before any bytes
		// are written.
		if (this.GetPoints().Count != this.GetPointCount())
			throw new InvalidFormatException(this.GetRecordType().ToString() + ResourceStrings.ResolveString(1898316838));

		// Three points give 8 + 4 * 3 = 20.
		this.SetByteLength((uint)(8 + 4 * this.GetPointCount()));
		base.Write(writer);
		writer.Write(this.GetPointCount());

		foreach (var point in this.GetPoints())
		{
			// The casts truncate the float coordinates to 16-bit integers.
			writer.Write((short)point.X);
			writer.Write((short)point.Y);
		}
	}

	protected override void AppendDescription(
		StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(ResourceStrings.ResolveString(1898316897) + this.GetPointCount().ToString());
		builder.AppendLine(ResourceStrings.ResolveString(1898316936));

		for (int i = 0; i < this.GetPoints().Count; i++)
		{
			var point = this.GetPoints()[i];
			builder.AppendFormat(ResourceStrings.ResolveString(1898316855), point.X, point.Y).AppendLine();
		}
	}

	public override void __nea8dcac322bcebc51ac1b747(
		DrawingContext2 context)
		=> context.GetPathBuilderRaw().afvg(this.GetPoints(), this.GetPointCount());
}
