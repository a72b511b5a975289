/*
 * WMF polygon record holding a 16-bit point count and a list of points. Reading replaces the list
 * with that many pairs of 16-bit coordinates. Writing checks that the list and the count agree,
 * sets the record size, and writes the base fields, the count and the points. Describe lists the
 * points as text, and WriteTo passes them to the target's drawing call.
 */
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using External.Wmf;

[WmfRecord(SizeIsVariable = true, Type = WmfRecordType.META_POLYGON)]
internal sealed class WmfPolygonRecord : WmfRecord2
{
	private short pointCount;

	private List<Vector2> points;

	public WmfPolygonRecord()
	{
		SetPoints(new List<Vector2>());
	}

	public short GetPointCount()
	{
		return pointCount;
	}

	public void SetPointCount(short value)
	{
		pointCount = value;
	}

	public List<Vector2> GetPoints()
	{
		return points;
	}

	public void SetPoints(List<Vector2> value)
	{
		points = value;
	}

	public override void __n0901b397232aadef4b66a7a3(BinaryReader reader)
	{
		// A new list is created on every read, so records read earlier do not leave points behind.
		SetPoints(new List<Vector2>());
		SetPointCount(reader.ReadInt16());
		// A negative count reads no points.
		for (int i = 0; i < GetPointCount(); i++)
		{
			short x = reader.ReadInt16();
			short y = reader.ReadInt16();
			GetPoints().Add(new Vector2(x, y));
		}
	}

	public override void Write(BinaryWriter writer)
	{
		// The stored count is written as it is, so a list edited without updating the count is
		// rejected.
		if (GetPoints().Count != GetPointCount())
		{
			throw new InvalidFormatException2(GetRecordType().ToString() + StringTable.GetLabel(-535787932));
		}
		// Each point takes 4 bytes, so 3 points give 8 + 12 = 20.
		SetByteSize((uint)(8 + 4 * GetPointCount()));
		base.Write(writer);
		writer.Write(GetPointCount());
		foreach (Vector2 point in GetPoints())
		{
			// Coordinates are cast to short, which drops any fractional part.
			writer.Write((short)point.X);
			writer.Write((short)point.Y);
		}
	}

	protected override void Describe(StringBuilder builder)
	{
		base.Describe(builder);
		builder.AppendLine(StringTable.GetLabel(-535787097) + GetPointCount().ToString());
		builder.AppendLine(StringTable.GetLabel(-535787058));
		for (int i = 0; i < GetPoints().Count; i++)
		{
			Vector2 vector = GetPoints()[i];
			builder.AppendFormat(StringTable.GetLabel(-535787915), vector.X, vector.Y).AppendLine();
		}
	}

	public override void WriteTo(dje_zBFEPU29ZTCEPRGSQ4HSRE7B3DUJQ_ejd target)
	{
		target.cxji().dcgg(GetPoints(), GetPointCount(), true, true);
	}
}
