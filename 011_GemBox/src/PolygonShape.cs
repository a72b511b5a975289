/*
 * Represents a shape element made of a style, a point count and a list of points. ReadShape reads
 * the style, the count and the points from a stream after bounding the count. Draw passes the
 * points as vectors to a canvas scope, and ToString builds its text through AppendFields. Equality
 * and hashing cover the base element plus all three fields, and Clone copies those fields, so the
 * clone shares the same point list.
 */
using System.Linq;

internal sealed partial class PolygonShape : ElementBase {
    private PolygonShape(ElementContext itemType, uint elementSize, ShapeStyle style, uint count, System.Collections.Generic.IReadOnlyList<PointValue> points) : base(itemType, elementSize) {
        aasg = style;
        aash = count;
        aasi = points;
    }

    protected PolygonShape(PolygonShape other) : base(other) {
        aasg = other.aasg;
        aash = other.aash;
        aasi = other.aasi;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Type ObjectType() => typeof(PolygonShape);

    public ShapeStyle GetStyle() => aasg;

    public uint GetPointCount() => aash;

    public System.Collections.Generic.IReadOnlyList<PointValue> GetPoints() => aasi;

    public static PolygonShape ReadShape(System.IO.Stream stream, ElementContext itemType, uint elementSize) {
        var style = ShapeStyle.qlz(stream);
        var count = BinaryIO.baav(stream);
        // Bounds the count before allocating. For example, elementSize 40 with count 50 throws,
        // and on a seekable stream the count may not exceed the number of bytes left.
        if (count > elementSize || count > int.MaxValue || (stream.CanSeek && count > stream.Length - stream.Position))
            throw new System.IO.InvalidDataException();
        var points = new PointValue[(int)count];
        for (int i = 0; i < count; i++)
            points[i] = PointValue.wjg(stream);

        return new PolygonShape(itemType, elementSize, style, count, points);
    }

    public override void Draw(Canvas canvas) {
        // An empty point list draws nothing.
        if (GetPoints().Count == 0)
            return;

        using (var scope = canvas.azdf())
            scope.azej().caaq(GetPoints().Select((point) => (System.Numerics.Vector2)point), (int)GetPointCount(), true, true);
    }

    public override string ToString() {
        var builder = new System.Text.StringBuilder(StringLookup.ogo(-1325990298));
        builder.Append(StringLookup.ogo(-1325992996));
        // The override below always returns true, so the space before the closing brace is always
        // added.
        if (AppendFields(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendFields(System.Text.StringBuilder result) {
        // A separator goes between the base fields and these fields only when the base wrote
        // something.
        if (base.AppendFields(result))
            result.Append(StringLookup.ogo(-1325994642));
        result.Append(StringLookup.ogo(-1325993234));
        result.Append(GetStyle());
        result.Append(StringLookup.ogo(-1325991881));
        result.Append(GetPointCount());
        result.Append(StringLookup.ogo(-1325991900));
        result.Append(GetPoints());
        return true;
    }

    public static bool operator !=(PolygonShape a, PolygonShape b) => !(a == b);

    public static bool operator ==(PolygonShape a, PolygonShape b) => object.ReferenceEquals(a, b) || (!object.ReferenceEquals(a, null) && a.Equals(b));

    public override int GetHashCode() => (((base.GetHashCode() * -1521134295) + System.Collections.Generic.EqualityComparer<ShapeStyle>.Default.GetHashCode(aasg)) * -1521134295 + System.Collections.Generic.EqualityComparer<uint>.Default.GetHashCode(aash)) * -1521134295 + System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<PointValue>>.Default.GetHashCode(aasi);

    public override bool Equals(object obj) => Equals(obj as PolygonShape);

    public sealed override bool Equals(ElementBase other) => Equals((object)other);

    /// <summary>
    /// Points are compared with the list's default equality. For the arrays ReadShape creates, that
    /// is reference equality, so two separately read shapes differ while a shape and its clone
    /// match.
    /// </summary>
    public bool Equals(PolygonShape other) => object.ReferenceEquals(this, other) || (base.Equals(other) && System.Collections.Generic.EqualityComparer<ShapeStyle>.Default.Equals(aasg, other.aasg) && System.Collections.Generic.EqualityComparer<uint>.Default.Equals(aash, other.aash) && System.Collections.Generic.EqualityComparer<System.Collections.Generic.IReadOnlyList<PointValue>>.Default.Equals(aasi, other.aasi));

    public override PolygonShape Clone() => new PolygonShape(this);
}
