/*
 * Holds a contour record read from a stream: a header rectangle, a contour count, a point count,
 * the length of each contour and one flat list of points. Read parses these fields in that order
 * and checks each count against the bytes left before pre-sizing its list. The drawing override
 * splits the flat point list into consecutive runs, one per contour, and passes each run to the
 * path inside a path scope. Equality, hashing and copying cover the same five fields plus the base
 * Box state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;

internal sealed class ContourSet : Box
{
    private readonly IntRect header;
    private readonly uint contourCount;
    private readonly uint pointCount;
    private readonly IReadOnlyList<uint> contourLengths;
    private readonly IReadOnlyList<BoundedItem> points;

    private ContourSet(ResourceContext2 context, uint flags, IntRect header, uint contourCount, uint pointCount, IReadOnlyList<uint> contourLengths, IReadOnlyList<BoundedItem> points) : base(context, flags)
    {
        this.header = header;
        this.contourCount = contourCount;
        this.pointCount = pointCount;
        this.contourLengths = contourLengths;
        this.points = points;
    }

    private ContourSet(ContourSet original) : base(original)
    {
        header = original.header;
        contourCount = original.contourCount;
        pointCount = original.pointCount;
        contourLengths = original.contourLengths;
        points = original.points;
    }

    protected override Type GetRuntimeType()
    {
        return typeof(ContourSet);
    }

    public IntRect GetHeader()
    {
        return header;
    }

    public uint GetContourCount()
    {
        return contourCount;
    }

    public uint GetPointCount()
    {
        return pointCount;
    }

    public IReadOnlyList<uint> GetContourLengths()
    {
        return contourLengths;
    }

    public IReadOnlyList<BoundedItem> GetPoints()
    {
        return points;
    }

    public static ContourSet Read(Stream stream, ResourceContext2 context, uint flags)
    {
        IntRect header = IntRect.Read(stream);
        uint contourCount = StreamExtensions5.ReadUInt32(stream);
        uint pointCount = StreamExtensions5.ReadUInt32(stream);

        // Each contour length takes four bytes, and that size is used to check contourCount
        // against the remaining data.
        var lengths = new List<uint>(GetInitialCapacity(stream, contourCount, sizeof(uint)));
        for (uint i = 0; i < contourCount; i++)
        {
            lengths.Add(StreamExtensions5.ReadUInt32(stream));
        }

        // Points are checked at a minimum of one byte each, so only counts larger than the
        // remaining byte count are rejected.
        var contourPoints = new List<BoundedItem>(GetInitialCapacity(stream, pointCount, 1));
        for (uint i = 0; i < pointCount; i++)
        {
            contourPoints.Add(BoundedItem.anht(stream));
        }

        return new ContourSet(context, flags, header, contourCount, pointCount, lengths, contourPoints);
    }

    /// <summary>
    /// Returns 0 for unseekable streams, so the list grows as items are read. For seekable streams
    /// the product is computed as a long, so a count near uint.MaxValue cannot overflow. With count
    /// 1000, size 4 and 3000 bytes left, 4000 &gt; 3000 throws before any item is read. The result
    /// is capped at int.MaxValue.
    /// </summary>
    private static int GetInitialCapacity(Stream stream, uint count, int minItemSize)
    {
        if (!stream.CanSeek)
        {
            return 0;
        }

        long remaining = stream.Length - stream.Position;
        if ((long)count * minItemSize > remaining)
        {
            throw new InvalidDataException("Record count exceeds the available data.");
        }

        return (int)Math.Min(count, (uint)int.MaxValue);
    }

    public override void __nea8dcac322bcebc51ac1b747(GraphicsStateTracker tracker)
    {
        using (GraphicsStateTracker.PathScope scope = tracker.BeginPathScope())
        {
            int offset = 0;
            // offset walks the flat point list, so contour i covers points offset through offset +
            // length − 1. A zero-length contour adds nothing and leaves offset unchanged.
            for (int i = 0; i < GetContourCount(); i++)
            {
                int length = (int)GetContourLengths()[i];
                if (length != 0)
                {
                    scope.GetPath().afvh(GetPoints().Skip(offset).Take(length).Select(point => (Vector2)point), length, true, true);
                    offset += length;
                }
            }
        }
    }

    public override string ToString()
    {
        var builder = new StringBuilder(ResourceStrings.ResolveString(1898435855));
        builder.Append(ResourceStrings.ResolveString(1898437097));
        // A true result means fields were written, so a space is added before the closing brace.
        if (AppendFields(builder))
        {
            builder.Append(' ');
        }

        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendFields(StringBuilder builder)
    {
        // A separator is placed between the base fields and these only when the base wrote
        // something. This override always reports that it wrote fields.
        if (base.AppendFields(builder))
        {
            builder.Append(ResourceStrings.ResolveString(1898437567));
        }

        builder.Append(ResourceStrings.ResolveString(1898438463));
        builder.Append(GetHeader().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435892));
        builder.Append(GetContourCount().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435664));
        builder.Append(GetPointCount().ToString());
        builder.Append(ResourceStrings.ResolveString(1898435928));
        // The lists are appended as objects, so their own ToString output is what appears.
        builder.Append((object)GetContourLengths());
        builder.Append(ResourceStrings.ResolveString(1898435649));
        builder.Append((object)GetPoints());
        return true;
    }

    public static bool operator !=(ContourSet left, ContourSet right)
    {
        return !(left == right);
    }

    public static bool operator ==(ContourSet left, ContourSet right)
    {
        return ReferenceEquals(left, right) || left is not null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        // Combines the base hash with each field using the multiplier -1521134295. The lists
        // contribute through EqualityComparer.Default, which for List<T> hashes the instance
        // identity.
        return ((((base.GetHashCode() * -1521134295
            + EqualityComparer<IntRect>.Default.GetHashCode(header)) * -1521134295
            + EqualityComparer<uint>.Default.GetHashCode(contourCount)) * -1521134295
            + EqualityComparer<uint>.Default.GetHashCode(pointCount)) * -1521134295
            + EqualityComparer<IReadOnlyList<uint>>.Default.GetHashCode(contourLengths)) * -1521134295
            + EqualityComparer<IReadOnlyList<BoundedItem>>.Default.GetHashCode(points);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ContourSet);
    }

    public sealed override bool Equals(Box other)
    {
        return Equals((object)other);
    }

    public bool Equals(ContourSet other)
    {
        // The lists are compared with EqualityComparer.Default, so two sets read separately with
        // equal values differ. A Copy shares the original's list instances and therefore compares
        // equal.
        return ReferenceEquals(this, other)
            || base.Equals((Box)other)
            && EqualityComparer<IntRect>.Default.Equals(header, other.header)
            && EqualityComparer<uint>.Default.Equals(contourCount, other.contourCount)
            && EqualityComparer<uint>.Default.Equals(pointCount, other.pointCount)
            && EqualityComparer<IReadOnlyList<uint>>.Default.Equals(contourLengths, other.contourLengths)
            && EqualityComparer<IReadOnlyList<BoundedItem>>.Default.Equals(points, other.points);
    }

    /// <summary>
    /// The copy constructor shares the header value and both list references rather than
    /// duplicating the lists.
    /// </summary>
    public override ContourSet Copy()
    {
        return new ContourSet(this);
    }
}
