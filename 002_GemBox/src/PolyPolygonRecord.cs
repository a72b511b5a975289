/*
 * Holds a WMF META_POLYPOLYGON record as a polygon count, one point count per polygon, and one
 * flat list of all points in polygon order. Read and Write share a layout: the count as a 16-bit
 * value, then each point count as a 16-bit unsigned value, then every point as two 16-bit
 * coordinates. Play walks the flat list and cuts it into polygons by the point counts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

/// <summary>
/// This record paints a series of closed polygons using the current pen. Hatching or filling the polygons is based on 
/// the current polygon fill mode.
/// </summary>

[External.Wmf.WmfRecord(Type = WmfRecordType.META_POLYPOLYGON, SizeIsVariable = true)]
internal sealed class PolyPolygonRecord : WmfRecord2
{

    #region Variables

    private short polygonCount;

    private List<int> pointCounts;

    private List<Vector2> points;

    #endregion

    public PolyPolygonRecord()
    {
        SetPolygonCount(0);
        // Empty lists let Write and Play run on a new record; zero polygons give a byte length of
        // 8.
        SetPointCounts(new());
        SetPoints(new());
    }

    #region Properties .NET

    public short GetPolygonCount()
    {
        return polygonCount;
    }

    public void SetPolygonCount(short value)
    {
        polygonCount = value;
    }

    public List<int> GetPointCounts()
    {
        return pointCounts;
    }

    public void SetPointCounts(List<int> value)
    {
        pointCounts = value;
    }

    public List<Vector2> GetPoints()
    {
        return points;
    }

    public void SetPoints(List<Vector2> value)
    {
        points = value;
    }

    public int TotalPointCount()
    {
        // Sum over an empty list is 0.
        return GetPointCounts().Sum(static n => n);
    }
 
    #endregion

    #region Methods .NET

    /// <inheritdoc />
    public override void Read(BinaryReader reader)
    {
        // Fresh lists are set first, so reading into a used record replaces its data instead of
        // appending to it.
        SetPoints(new());
        SetPointCounts(new());

        SetPolygonCount(reader.ReadInt16());

        // A negative count read from the stream makes this loop run zero times, so no point counts
        // or points are read.
        for (var i = 0; i < GetPolygonCount(); i++)
        {
            var nPoints = reader.ReadUInt16();
            GetPointCounts().Add(nPoints);
        }

        foreach (var a in GetPointCounts())
        {
            for (var i = 0; i < a; i++)
            {
                var aPointX = reader.ReadInt16();
                var aPointY = reader.ReadInt16();

                GetPoints().Add(new(aPointX, aPointY));
            }
        }
    }

    /// <inheritdoc />
    public override void Write(BinaryWriter writer)
    {
        // The point-count list must match the polygon count, or the written count and the lengths
        // that follow would disagree.
        if (GetPointCounts().Count != GetPolygonCount())
            throw new InvalidFormatException(GetRecordType() + ResourceStrings.ResolveString(1898317703));

        // For 2 polygons of 3 and 4 points: 8 + 2 * 2 + 4 * 7 = 40.
        SetByteLength((uint)(8 + 2 * GetPolygonCount() + 4 * TotalPointCount()));

        base.Write(writer);

        writer.Write(GetPolygonCount());
        foreach (var nPoints in GetPointCounts())
        {
            writer.Write((ushort)nPoints);
        }

        foreach (var p in GetPoints())
        {
            // The cast to short drops any fractional part of the coordinate.
            writer.Write((short)p.X);
            writer.Write((short)p.Y);
        }
    }

    /// <inheritdoc />
    protected override void AppendDescription(StringBuilder stringBuilder)
    {
        base.AppendDescription(stringBuilder);

        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898317822) + GetPolygonCount().ToString());
        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898317799));

        for (var i = 0; i < GetPointCounts().Count; i++)
        {
            var nPoints = GetPointCounts()[i];
            stringBuilder.AppendFormat(ResourceStrings.ResolveString(1898316815), nPoints).AppendLine();
        }

        stringBuilder.AppendLine(ResourceStrings.ResolveString(1898316801));

        for (var i = 0; i < GetPoints().Count; i++)
        {
            var p = GetPoints()[i];
            stringBuilder.AppendFormat(ResourceStrings.ResolveString(1898316855), p.X, p.Y).AppendLine();
        }
    }
    
    /// <inheritdoc />
    public override void Play(DrawingContext2 dc)
    {
        // index marks where the next polygon starts in the flat point list.
        var index = 0;

        for (var i = 0; i < GetPolygonCount(); i++)
        {
            var points = GetPointCounts()[i];
            // Empty polygons are skipped; index need not move because they own no points.
            if (points != 0)
            {
                dc.GetPathBuilderRaw().AddPolygon(GetPoints().Skip(index).Take(points), points, true, true);
                index += points;
            }
        }
    }

    #endregion

}
