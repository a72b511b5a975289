/*
 * Combines several shapes into one. The constructor merges the child bounds into one enclosing
 * rectangle and flattens every child contour into a single segment list whose lengths sum to
 * totalLength. Transform and EnsureClosed build a new composite from per-child results. The
 * outline call and GetSegments forward to each child in order, and the position lookup walks the
 * flattened segments by length.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class CompositeShape : Brush3, fqq, hpr {
    readonly Brush3[] children;
    readonly List<jof> segments;
    readonly float totalLength;
    readonly jeq mode;
    readonly FloatRect bounds;
    FillMode2 paint;
    float scale = 1f;
    /// <summary>
    /// Wraps each coordinate array in its own child holding a single geometry, which gives a
    /// two-child composite.
    /// </summary>
    public CompositeShape(Coordinate[] first, Coordinate[] second) : this(new Brush3[] { new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(new GeometryBase2[] { new dje_z4X37TQR79ZMGB4LPYEKJV6CLKUXSB3JXAS_ejd(first) }), new dje_zQF4DUDYUJ7MG9TPY2V72G8YQNJXA_ejd(new GeometryBase2[] { new dje_z4X37TQR79ZMGB4LPYEKJV6CLKUXSB3JXAS_ejd(second) }) }) {
    }
    public CompositeShape(IEnumerable<Brush3> children) : this(children is object ? System.Linq.Enumerable.ToArray(children) : null) {
    }
    public CompositeShape(params Brush3[] children) {
        Guard.NotNull(children, ResourceStrings.GetString(-1865258314));
        this.children = children;
        this.segments = new List<jof>(this.children.Length);
        if (children.Length > 0) {
            // The extremes start at opposite limits so the first child's bounds always replace
            // them; for example, children spanning x 0..10 and 5..20 give left 0, right 20 and
            // width 20.
            float left = float.MaxValue, right = float.MinValue;
            var (top, bottom) = (float.MaxValue, float.MinValue);
            var length = 0.0f;
            foreach (var child in this.children) {
                var childBounds = child.GetBounds();
                if (childBounds.GetLeft() < left)
                    left = childBounds.GetLeft();
                if (childBounds.GetRight() > right)
                    right = childBounds.GetRight();
                if (childBounds.GetTop() < top)
                    top = childBounds.GetTop();
                if (childBounds.GetBottom() > bottom)
                    bottom = childBounds.GetBottom();
                foreach (var contour in child.GetSegments()) {
                    // Segments are built with the current scale, which during construction is
                    // still the initial 1, so later SetScale calls change neither them nor
                    // totalLength.
                    var segment = new jof(contour.__nf72a26c72661a9c7ef554868().Span, this.GetScale(), contour.__n67c8649d104c99cdd6fc1b01());
                    length += segment.cert();
                    this.segments.Add(segment);
                }
            }
            this.totalLength = length;
            this.bounds = new FloatRect(left, top, right - left, bottom - top);
        }
        else {
            // With no children the composite has zero length and empty bounds, which makes the
            // position lookup below fail.
            this.totalLength = 0.0f;
            this.bounds = FloatRect.Empty;
        }
        this.mode = jeq.Mixed;
    }
    [SpecialName]
    public jeq GetMode() {
        return this.mode;
    }
    public System.Collections.Generic.IEnumerable<Brush3> GetChildren() {
        return this.children;
    }
    [SpecialName]
    public FloatRect GetBounds() {
        return this.bounds;
    }
    [SpecialName]
    public FillMode2 GetPaint() {
        return this.paint;
    }
    [SpecialName]
    public void SetPaint(FillMode2 value) {
        this.paint = value;
    }
    [SpecialName]
    public float GetScale() {
        return this.scale;
    }
    [SpecialName]
    public void SetScale(float value) {
        this.scale = value;
    }
    public Brush3 Transform(Matrix3x2 matrix) {
        if (matrix.IsIdentity)
            return this;
        var transformed = new Brush3[this.children.Length];
        var index = 0;
        foreach (var child in this.GetChildren())
            transformed[index++] = child.Transform(matrix);
        return new CompositeShape(transformed);
    }
    public void __nff746b11ce04fafd0e72961b(PathBuilder.Figure figure) {
        foreach (var child in this.children)
            child.__nff746b11ce04fafd0e72961b(figure);
    }
    public IEnumerable<GeometryContour> GetSegments() {
        var result = new List<GeometryContour>();
        foreach (var child in this.GetChildren())
            result.AddRange(child.GetSegments());
        return result.ToArray();
    }
    public Brush3 EnsureClosed() {
        // mode is only ever set to Mixed, so this check does not return early here and each child
        // is closed on its own.
        if (this.GetMode() == jeq.Closed)
            return this;
        var closed = new Brush3[this.children.Length];
        for (var i = 0; i < this.children.Length; ++i)
            closed[i] = this.children[i].EnsureClosed();
        return new CompositeShape(closed);
    }
    ColorStop2 fqq.__n883c4bac7483fe491a3b0d72(float position) {
        // The position is wrapped into one total length, then whole segment lengths are subtracted
        // until a segment covers the remainder. With lengths 3 and 5, position 10 becomes 2 and
        // lands in the first segment, and position 6 leaves 3 for the second. A negative remainder
        // stays negative under C# % and goes to the first segment.
        position %= this.totalLength;
        foreach (var segment in this.segments) {
            if (segment.cert() >= position)
                return segment.cerw(position);
            position -= segment.cert();
        }
        // Reached when there are no segments or the position is NaN, for example 0 % 0 on an empty
        // composite.
        CreatePositionError();
        return default(ColorStop2);
    }
    System.Collections.Generic.IReadOnlyList<jof> hpr.__n35ad0ca54c919843a50a43ec() {
        return this.segments;
    }
    private static void CreatePositionError() {
        throw new System.InvalidOperationException(ResourceStrings.GetString(-1865258310));
    }
}
