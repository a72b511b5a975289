/*
 * Record holding a style handle, flags, a list of points and a list of path point types. It is
 * built through the private constructor or copied by Clone. ToString, equality and hashing extend
 * the base record's versions with these four fields, in declaration order.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal sealed class PolyGlyphRecord : ElementBase
{
    private readonly ShapeStyle handle;
    private readonly UInt32 flags;
    private readonly IReadOnlyList<PointValue> points;
    private readonly IReadOnlyList<PathPointType> segments;

    private PolyGlyphRecord(ElementContext context, UInt32 size, ShapeStyle handle, UInt32 flags, IReadOnlyList<PointValue> points, IReadOnlyList<PathPointType> segments) : base(context, size)
    {
        this.handle = handle;
        this.flags = flags;
        this.points = points;
        this.segments = segments;
    }

    protected PolyGlyphRecord(PolyGlyphRecord source) : base(source)
    {
        handle = source.handle;
        flags = source.flags;
        points = source.points;
        segments = source.segments;
    }

    protected override Type RecordType() => typeof(PolyGlyphRecord);

    public ShapeStyle GetHandle() => handle;

    public UInt32 GetFlags() => flags;

    public IReadOnlyList<PointValue> GetPoints() => points;

    public IReadOnlyList<PathPointType> GetSegments() => segments;

    public override String ToString()
    {
        StringBuilder stringBuilder = new StringBuilder(StringLookup.Get(-1325991752));
        stringBuilder.Append(StringLookup.Get(-1325992996));
        // A space precedes the closing brace only when AppendFields reports output, which this
        // override does on every call.
        if(AppendFields(stringBuilder)) {
            stringBuilder.Append(' ');
        }

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    protected override Boolean AppendFields(StringBuilder stringBuilder)
    {
        // The separator goes in only when the base wrote fields of its own.
        if(base.AppendFields(stringBuilder)) {
            stringBuilder.Append(StringLookup.Get(-1325994642));
        }

        stringBuilder.Append(StringLookup.Get(-1325993234));
        stringBuilder.Append(GetHandle().ToString());
        stringBuilder.Append(StringLookup.Get(-1325991881));
        stringBuilder.Append(GetFlags().ToString());
        stringBuilder.Append(StringLookup.Get(-1325991900));
        // Both lists are appended as objects, so their own ToString text appears instead of their
        // items.
        stringBuilder.Append((Object)GetPoints());
        stringBuilder.Append(StringLookup.Get(-1325991795));
        stringBuilder.Append((Object)GetSegments());
        return true;
    }

    public static bool operator !=(PolyGlyphRecord left, PolyGlyphRecord right) => !(left == right);

    public static bool operator ==(PolyGlyphRecord left, PolyGlyphRecord right) => (Object)left == (Object)right || (Object)left != null && left.Equals(right);

    /// <summary>
    /// Each step multiplies the running hash by -1521134295 and adds the next field's hash, so
    /// field order changes the result.
    /// </summary>
    public override Int32 GetHashCode() => (((base.GetHashCode() * -1521134295 + EqualityComparer<ShapeStyle>.Default.GetHashCode(handle)) * -1521134295 + EqualityComparer<UInt32>.Default.GetHashCode(flags)) * -1521134295 + EqualityComparer<IReadOnlyList<PointValue>>.Default.GetHashCode(points)) * -1521134295 + EqualityComparer<IReadOnlyList<PathPointType>>.Default.GetHashCode(segments);

    public override Boolean Equals(Object other) => Equals(other as PolyGlyphRecord);

    public sealed override Boolean Equals(ElementBase other) => Equals((Object)other);

    /// <summary>
    /// The lists compare through their default equality; unless the list types override Equals,
    /// records must share the same list instances to be equal, as a Clone does.
    /// </summary>
    public Boolean Equals(PolyGlyphRecord other) => (Object)this == (Object)other || base.Equals(other) && EqualityComparer<ShapeStyle>.Default.Equals(handle, other.handle) && EqualityComparer<UInt32>.Default.Equals(flags, other.flags) && EqualityComparer<IReadOnlyList<PointValue>>.Default.Equals(points, other.points) && EqualityComparer<IReadOnlyList<PathPointType>>.Default.Equals(segments, other.segments);

    /// <summary>
    /// Shallow copy: both lists are shared with the source.
    /// </summary>
    public override PolyGlyphRecord Clone() => new PolyGlyphRecord(this);
}
