/*
 * Holds an EMF poly-polygon record: a bounding rectangle, a list of point counts (one per polygon)
 * and a flat list of all points. Read checks the declared counts against the record size and the
 * stream length before allocating anything. Render slices the flat point list into one figure per
 * polygon. ToString, equality and hashing cover every field. Clone shares the two lists with the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed partial class PolyPolygonRecord : EmfRecord
{
    /// <summary>
    /// The counts d and e are stored as given and are not checked against the list lengths. Only
    /// Read creates records, and there they match.
    /// </summary>
    private PolyPolygonRecord(EmfRecordType a, uint b, RectL c, uint d, uint e, System.Collections.Generic.IReadOnlyList<uint> f, System.Collections.Generic.IReadOnlyList<awa> g)
        : base(a, b)
    {
        bounds = c;
        polygonCount = d;
        pointCount = e;
        pointsPerPolygon = f;
        points = g;
    }

    /// <summary>
    /// The two lists are copied by reference, so a clone and its source share the same instances.
    /// </summary>
    protected PolyPolygonRecord(PolyPolygonRecord a) : base(a)
    {
        bounds = a.bounds;
        polygonCount = a.polygonCount;
        pointCount = a.pointCount;
        pointsPerPolygon = a.pointsPerPolygon;
        points = a.points;
    }

    [SpecialName]
    protected override Type RecordType()
    {
        return typeof(PolyPolygonRecord);
    }

    public RectL GetBounds()
    {
        return bounds;
    }

    public uint GetPolygonCount()
    {
        return polygonCount;
    }

    public uint GetPointCount()
    {
        return pointCount;
    }

    public System.Collections.Generic.IReadOnlyList<uint> GetPointsPerPolygon()
    {
        return pointsPerPolygon;
    }

    public System.Collections.Generic.IReadOnlyList<awa> GetPoints()
    {
        return points;
    }

    public static PolyPolygonRecord Read(Stream a, EmfRecordType b, uint c)
    {
        int i = 0;
        int ix = 0;

        var d = RectL.cdhm(a);

        var e = StreamExtensions.ReadUInt32LE(a);
        var f = StreamExtensions.ReadUInt32LE(a);

        // n is the byte size the code requires after the fixed part: 4 per polygon count and 4 per
        // point. It is computed in ulong so that large counts cannot wrap.
        var n = (ulong)e * 4u + (ulong)f * 4u;
        // c < 32 is tested first so that c - 32u cannot underflow. The 32 bytes are the header,
        // the rectangle and the two counts. For example, e = 2 and f = 6 give n = 32, so c must be
        // at least 64. On a seekable stream the remaining length must also cover n.
        if (c < 32u || n > c - 32u || (a.CanSeek && (long)n > a.Length - a.Position))
        {
            throw new djm(StringTable.GetLabel(-535618091));
        }

        var g = new uint[(int)e];
        while (i < e)
        {
            var h = StreamExtensions.ReadUInt32LE(a);
            // A polygon with fewer than 2 points makes the whole record invalid.
            if (h < 2)
            {
                throw new djm(StringTable.GetLabel(-535618091));
            }

            g[i] = h;
            i++;
        }

        var v = new awa[(int)f];
        while (ix < f)
        {
            v[ix] = awa.xtj(a);
            ix++;
        }

        return new PolyPolygonRecord(b, c, d, e, f, g, v);
    }

    public override void Render(EmfRenderContext a)
    {
        // Disposing b ends the drawing scope only after every polygon has been added.
        using (var b = a.dcla())
        {
            int j = 0;

            // j is a running offset into the flat point list. With counts [3, 4], the first figure
            // takes points 0 to 2 and the second takes points 3 to 6. A zero count adds no figure
            // and does not move j.
            for (int i = 0; i < GetPolygonCount(); i++)
            {
                int c = (int)GetPointsPerPolygon()[i];
                if (c != 0)
                {
                    // Skip and Take enumerate from the start of the list for each polygon, and
                    // every point is converted to Vector2 before it is handed on with its count c.
                    b.dcmo().dcgf(GetPoints().Skip(j).Take(c).Select(d => (Vector2)d), c);
                    j += c;
                }
            }
        }
    }

    public override string ToString()
    {
        var a = new StringBuilder(StringTable.GetLabel(-535618285));
        a.Append(StringTable.GetLabel(-535621294));

        if (AppendFields(a))
        {
            a.Append(' ');
        }

        a.Append('}');
        return a.ToString();
    }

    protected override bool AppendFields(StringBuilder a)
    {
        // As in the other records, the separator is written only when the base class wrote fields.
        if (base.AppendFields(a))
        {
            a.Append(StringTable.GetLabel(-535621664));
        }

        a.Append(StringTable.GetLabel(-535621536));
        a.Append(GetBounds().ToString());
        a.Append(StringTable.GetLabel(-535618247));
        a.Append(GetPolygonCount().ToString());
        a.Append(StringTable.GetLabel(-535618887));
        a.Append(GetPointCount().ToString());
        a.Append(StringTable.GetLabel(-535618266));
        a.Append(GetPointsPerPolygon());
        a.Append(StringTable.GetLabel(-535618902));
        a.Append(GetPoints());
        return true;
    }

    public static bool operator !=(PolyPolygonRecord a, PolyPolygonRecord b)
    {
        return !(a == b);
    }

    public static bool operator ==(PolyPolygonRecord a, PolyPolygonRecord b)
    {
        return ReferenceEquals(a, b) || ((object)a != null && a.Equals(b));
    }

    public override int GetHashCode()
    {
        var a = base.GetHashCode();
        a = a * -1521134295 + EqualityComparer<RectL>.Default.GetHashCode(bounds);
        a = a * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(polygonCount);
        a = a * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(pointCount);
        // The lists are hashed and compared through their own Equals. A clone shares the same
        // instances and so compares equal, with an equal hash.
        a = a * -1521134295 + EqualityComparer<IReadOnlyList<uint>>.Default.GetHashCode(pointsPerPolygon);
        return a * -1521134295 + EqualityComparer<IReadOnlyList<awa>>.Default.GetHashCode(points);
    }

    public override bool Equals(object a)
    {
        return Equals(a as PolyPolygonRecord);
    }

    public sealed override bool Equals(EmfRecord a)
    {
        // Routing through the object overload makes records of any other type compare unequal.
        return Equals((object)a);
    }

    public bool Equals(PolyPolygonRecord a)
    {
        return ReferenceEquals(this, a) || base.Equals((EmfRecord)a)
            && EqualityComparer<RectL>.Default.Equals(bounds, a.bounds)
            && EqualityComparer<uint>.Default.Equals(polygonCount, a.polygonCount)
            && EqualityComparer<uint>.Default.Equals(pointCount, a.pointCount)
            && EqualityComparer<IReadOnlyList<uint>>.Default.Equals(pointsPerPolygon, a.pointsPerPolygon)
            && EqualityComparer<IReadOnlyList<awa>>.Default.Equals(points, a.points);
    }

    public override EmfRecord Clone()
    {
        return new PolyPolygonRecord(this);
    }
}
