/*
 * Reads, writes, describes and draws a metafile polygon record made of a 16-bit point count
 * followed by that many pairs of 16-bit integer coordinates. ReadFrom rebuilds the point list from
 * a stream. WriteTo checks that the stored count matches the list before it writes the header and
 * the coordinates. Render hands the list and the count to the renderer.
 */
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text;
using External.Wmf.Structs;
using GemBox.Document.Internal;

namespace External.Wmf;

[WmfRecord(Type = MetafileRecordType.META_POLYGON, SizeIsVariable = true)]
internal sealed class PolylineElement : WmfRecord2
{
	/// <summary>
	/// Kept apart from points.Count; ReadFrom sets both together, and WriteTo throws if they
	/// differ.
	/// </summary>
	private short pointCount;

	private List<Vector2> points;

	public PolylineElement()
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

	public override void ReadFrom(BinaryReader reader)
	{
		// A fresh list keeps a second read from appending to points left over from an earlier one.
		SetPoints(new List<Vector2>());
		SetPointCount(reader.ReadInt16());
		for (int i = 0; i < GetPointCount(); i++)
		{
			short x = reader.ReadInt16();
			short y = reader.ReadInt16();
			GetPoints().Add(new Vector2(x, y));
		}
	}

	public override void WriteTo(BinaryWriter writer)
	{
		int num = GetPoints().Count;
		short num2 = GetPointCount();
		if (num != num2)
		{
			throw new FontFormatException(GetRecordType() + ResourceStrings.GetString(-1865301961));
		}
		// Each point adds two 16-bit coordinates, so three points give 8 + 3 * 4 = 20 bytes.
		SetByteLength((uint)(8 + 4 * num2));
		base.WriteTo(writer);
		writer.Write(num2);
		foreach (Vector2 item in GetPoints())
		{
			// Casting to short drops any fractional part of the coordinate.
			writer.Write((short)item.X);
			writer.Write((short)item.Y);
		}
	}

	protected override void AppendDetails(StringBuilder builder)
	{
		base.AppendDetails(builder);
		builder.AppendLine(ResourceStrings.GetString(-1865301900) + GetPointCount());
		builder.AppendLine(ResourceStrings.GetString(-1865301907));
		for (int i = 0; i < GetPoints().Count; i++)
		{
			Vector2 vector = GetPoints()[i];
			builder.AppendFormat(ResourceStrings.GetString(-1865301562), vector.X, vector.Y).AppendLine();
		}
	}

	public override void Render(DrawContext renderContext)
	{
		renderContext.GetRenderer().DrawPolygon(GetPoints(), GetPointCount(), true, true);
	}
}
