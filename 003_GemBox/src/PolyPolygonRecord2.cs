/*
 * Represents a poly-polygon record as a polygon count, one point count per polygon, and a single
 * flat list holding every polygon's points in order. Read fills these fields from a binary stream.
 * Write emits the base record header first and then the fields, and Describe lists the fields as
 * text. WriteTo replays the polygons onto a render context by slicing the flat list with the
 * per-polygon sizes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

[External.Wmf.WmfRecord(
	Type = WmfRecordType.META_POLYPOLYGON,
	SizeIsVariable = true)
]
internal sealed class PolyPolygonRecord2 : WmfRecord2
{
	private short polygonCount;
	private List<int> polygonSizes;
	private List<Vector2> points;

	public PolyPolygonRecord2()
	{
		SetPolygonCount( 0 );
		SetPolygonSizes( new List<int>() );
		SetPoints( new List<Vector2>() );
	}

	public short GetPolygonCount()
	{
		return polygonCount;
	}

	public void SetPolygonCount( short value )
	{
		polygonCount = value;
	}

	/// <summary>Gets the number of points in each polygon.</summary>
	public List<int> GetPolygonSizes()
	{
		return polygonSizes;
	}

	public void SetPolygonSizes( List<int> value )
	{
		polygonSizes = value;
	}

	/// <summary>Gets x-coordinate and y-coordinate of the points in a logical coordinate space.</summary>
	public List<Vector2> GetPoints()
	{
		return points;
	}

	public void SetPoints( List<Vector2> value )
	{
		points = value;
	}

	/// <summary>Gets the sum of all elements in the polygon sizes list.</summary>
	public int GetTotalPointCount()
	{
		return GetPolygonSizes().Sum( a => a );
	}

	public override void Read( BinaryReader source )
	{
		SetPoints( new List<Vector2>() );
		SetPolygonSizes( new List<int>() );

		// Sizes are read as unsigned 16-bit values and summed to find how many x, y pairs of
		// signed 16-bit values follow. A count read as zero or negative reads no polygons.
		SetPolygonCount( source.ReadInt16() );
		int numPoints = 0;
		for (int i = 0; i < GetPolygonCount(); i++)
		{
			ushort value = source.ReadUInt16();
			GetPolygonSizes().Add(value);
			numPoints += value;
		}
		for (int i = 0; i < numPoints; i++)
		{
			short x = source.ReadInt16();
			short y = source.ReadInt16();
			GetPoints().Add(new Vector2(x, y));
		}
	}

	public override void Write( BinaryWriter destination )
	{
		// The count field and the size list must agree before anything is written.
		if (GetPolygonSizes().Count != GetPolygonCount())
			throw new InvalidFormatException2(GetRecordType().ToString() + StringTable.GetLabel( -535787835 ));

		// Example: two polygons of 3 and 4 points give 8 + 2 * 2 + 4 * 7 = 40.
		SetByteSize( (uint)(8 + 2 * GetPolygonCount() + 4 * GetTotalPointCount()) );

		base.Write( destination );

		destination.Write( GetPolygonCount() );

		foreach (int pointCount in GetPolygonSizes())
		{
			destination.Write( (ushort)pointCount );
		}
		foreach (Vector2 p in GetPoints())
		{
			// Casting to short drops any fractional part of the coordinates.
			destination.Write( (short)p.X );
			destination.Write( (short)p.Y );
		}
	}

	protected override void Describe(StringBuilder properties)
	{
		base.Describe(properties);

		properties.AppendLine( StringTable.GetLabel( -535787972 ) + GetPolygonCount().ToString() );
		properties.AppendLine( StringTable.GetLabel( -535787995 ) );
		for (int i = 0; i < GetPolygonSizes().Count; i++ )
		{
			int pointCount = GetPolygonSizes()[i];
			properties.AppendFormat( StringTable.GetLabel( -535787955 ), pointCount ).AppendLine();
		}

		properties.AppendLine( StringTable.GetLabel( -535787961 ) );
		for (int i = 0; i < GetPoints().Count; i++)
		{
			Vector2 point = GetPoints()[i];
			properties.AppendFormat( StringTable.GetLabel( -535787915 ), point.X, point.Y ).AppendLine();
		}
	}

	/// <summary>Fills the array of polygons on the specified context.</summary>
	/// <param name="context2d">The destination graphics object on which to play back the record.</param>
	public override void WriteTo(WmfRenderContext context2d)
	{
		int offset = 0;
		// offset tracks where the current polygon starts in the flat list. A zero size is skipped
		// without moving offset, so sizes 3, 0, 4 draw points 0 to 2 and then points 3 to 6.
		for (int i = 0; i < GetPolygonCount(); i++)
		{
			int pointsInPolygon = GetPolygonSizes()[i];
			if (pointsInPolygon != 0)
			{
				context2d.GetCanvas().DrawPolygon(
					GetPoints().Skip(offset).Take(pointsInPolygon), pointsInPolygon, true, true );
				offset += pointsInPolygon;
			}
		}
	}
}
