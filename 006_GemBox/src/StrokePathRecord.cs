/*
 * EMF stroke-path record that carries path data; it is created from a path or read from a stream,
 * and written back by writing that data. When drawn, it strokes the visitor's current path with
 * the current pen. Equality, hashing and ToString combine the base record's members with the path
 * data.
 */
using System;
using System.IO;
using System.Text;

internal sealed class StrokePathRecord : EmfRecord
{
    private readonly BoundingBox3 pathData;

    private StrokePathRecord(EmfRecordType recordType, uint size, BoundingBox3 pathData)
        : base(recordType, size)
    {
        this.pathData = pathData;
    }

    protected StrokePathRecord(StrokePathRecord source)
        : base(source)
    {
        pathData = source.pathData;
    }

    protected override Type GetRecordType() => typeof(StrokePathRecord);

    public BoundingBox3 GetPathData()
    {
        return pathData;
    }

    public static StrokePathRecord CreateFromPath(BoundingBox3 pathData)
    {
        // The size is fixed at 24 for any pathData passed in.
        return new StrokePathRecord(EmfRecordType.EMR_STROKEPATH, 24u, pathData);
    }

    public static StrokePathRecord CreateFromStream(Stream data, EmfRecordType recordType, uint size)
    {
        // Path data is read from the stream's current position, while type and size come from the
        // caller.
        var pathData = BoundingBox3.Read(data);
        return new StrokePathRecord(recordType, size, pathData);
    }

    protected override void WriteData(Stream dataStream)
    {
        GetPathData().Write(dataStream);
    }

    public override void DrawUnit(EmfRecordVisitor visitor)
    {
        // Nothing is drawn without a pen, with an invisible pen, or for an empty current path.
        if ((visitor.CurrentPen?.IsInvisible() ?? true) || visitor.GetCurrentPath().IsEmpty())
            return;

        visitor.GetDevice().DrawPath(default(ColorValue2), visitor.GetCurrentPath(), visitor.CurrentPen);
        // Clearing the pen means a following stroke record draws nothing until a new pen is set.
        visitor.CurrentPen = null;
    }

    public override string ToString()
    {
        var sb = new StringBuilder(ResourceStrings.GetString(-1865248231));
        sb.Append(ResourceStrings.GetString(-1865244562));
        // A space goes before the closing brace only when members were printed.
        if (PrintMembers(sb))
            sb.Append(' ');
        sb.Append('}');
        return sb.ToString();
    }

    protected override bool PrintMembers(StringBuilder sb)
    {
        // The separator is added only when the base printed something, and this method always
        // reports true.
        if (base.PrintMembers(sb))
            sb.Append(ResourceStrings.GetString(-1865244128));
        sb.Append(ResourceStrings.GetString(-1865242704));
        sb.Append(GetPathData().ToString());
        return true;
    }

    public static bool operator !=(StrokePathRecord source1, StrokePathRecord source2)
    {
        return !(source1 == source2);
    }

    public static bool operator ==(StrokePathRecord source1, StrokePathRecord source2)
    {
        // Null-safe: two nulls are equal, and a null left side never calls Equals.
        return ReferenceEquals(source1, source2) || (!ReferenceEquals(source1, null) && source1.Equals(source2));
    }

    public override int GetHashCode()
    {
        // Mixes the base hash with the path data hash by multiply-then-add, covering the same
        // members that Equals compares.
        return base.GetHashCode() * -1521134295 + System.Collections.Generic.EqualityComparer<BoundingBox3>.Default.GetHashCode(pathData);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as StrokePathRecord);
    }

    public sealed override bool Equals(EmfRecord other)
    {
        // Routes through Equals(object), where a record of another type becomes null before the
        // comparison.
        return ((object)this).Equals((object)other);
    }

    public bool Equals(StrokePathRecord other)
    {
        return ReferenceEquals(this, other) || (base.Equals((EmfRecord)other) &&
            System.Collections.Generic.EqualityComparer<BoundingBox3>.Default.Equals(pathData, other.pathData));
    }

    public override EmfRecord Clone()
    {
        return new StrokePathRecord(this);
    }
}
