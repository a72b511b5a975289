/*
 * Brush that paints a polygon whose edges each blend between two colors, with a separate color for
 * the center. The constructor turns the points into one GradientSegment per edge, closing the
 * shape by joining the last point back to the first, and takes the center color as the average of
 * all input colors unless one is given. CreateProcessor hands the segments, the center color and
 * whether it was given explicitly to the pixel processor. Equals compares all of this state.
 */
using System.Linq;

internal sealed partial class GradientPolygon : Brush {

    #region Constructors

    public GradientPolygon(Point2F[] points, ColorValue3[] colors) {
        if (points == null)
            throw new System.ArgumentNullException(StringTable.GetLabel(-535607510));

        // Fewer than three points cannot enclose an area, so they are rejected.
        if (points.Length < 3)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535607515), StringTable.GetLabel(-535607472));

        int sliceCount;
        if (colors == null)
            throw new System.ArgumentNullException(StringTable.GetLabel(-535607671));

        if (colors.Length == 0)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535607676), StringTable.GetLabel(-535607617));

        sliceCount = points.Length;
        segments = new GradientSegment[points.Length];
        // Edge i runs from point i to point i+1, wrapping to point 0 for the last edge; colors are
        // picked modulo their count, so with four points and two colors the edges go c0 to c1, c1
        // to c0, c0 to c1, c1 to c0.
        for (int i = 0; i < points.Length; i++)
            segments[i] = new GradientSegment((System.Numerics.Vector2)points[i % sliceCount], (System.Numerics.Vector2)points[(i + 1) % sliceCount], GetColor(i), GetColor(i + 1));
        // Default center color; the second constructor overwrites it.
        centerColor = ComputeAverageColor(colors);

        ColorValue3 GetColor(int index) {
            return colors[index % colors.Length];
        }
    }

    /// <summary>
    /// Setting hasCenterColor marks the center as explicit, which the processor receives and Equals
    /// compares, even when the given color equals the average.
    /// </summary>
    public GradientPolygon(Point2F[] points, ColorValue3[] colors, ColorValue3 centerColor) : this(points, colors) {
        this.centerColor = centerColor;
        hasCenterColor = true;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Segments compare by value through GradientSegment.Equals and in order, so the same edges
    /// listed from a different starting point do not match.
    /// </summary>
    public override bool Equals(Brush other) {
        return
            other is GradientPolygon polygon &&
            centerColor.Equals(polygon.centerColor) &&
            hasCenterColor.Equals(polygon.hasCenterColor) &&
            segments != null &&
            System.MemoryExtensions.SequenceEqual((System.ReadOnlySpan<GradientSegment>)segments, (System.ReadOnlySpan<GradientSegment>)polygon.segments);
    }

    public override dpd<TPixel> CreateProcessor<TPixel>(Configuration configuration, ExecutionContext context, PixelImage<TPixel> image, FloatRect bounds) {
        return new bsm<TPixel>(configuration, context, image, segments, centerColor, hasCenterColor);
    }

    private static ColorValue3 ComputeAverageColor(ColorValue3[] colors) {
        if (colors == null)
            throw new System.ArgumentNullException(StringTable.GetLabel(-535607563));
        if (colors.Length == 0)
            throw new System.ArgumentOutOfRangeException(StringTable.GetLabel(-535607584), StringTable.GetLabel(-535607617));

        // Sums the colors as Vector4 components and divides by the count; for example (1,0,0,1)
        // and (0,0,1,1) give (0.5,0,0.5,1).
        return new ColorValue3(colors.Select(c => (System.Numerics.Vector4)c).Aggregate((x, y) => x + y) / (float)colors.Length);
    }

    private static float Distance(Point2F from, Point2F to) {
        return ((System.Numerics.Vector2)(to - from)).Length();
    }

    #endregion


    #region Instance fields

    /// <summary>
    /// One entry per polygon edge, in point order.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GradientSegment[] segments;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ColorValue3 centerColor;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool hasCenterColor;

    #endregion

    #region Nested types

    /// <summary>
    /// One polygon edge, with its end colors stored as Vector4 and its length computed once for
    /// interpolation.
    /// </summary>
    private sealed class GradientSegment : System.IEquatable<GradientSegment> {

        #region Constructors

        public GradientSegment(System.Numerics.Vector2 start, System.Numerics.Vector2 end, ColorValue3 startColor, ColorValue3 endColor) {
            this.start = start;
            this.end = end;
            this.startColor = (System.Numerics.Vector4)startColor;
            this.endColor = (System.Numerics.Vector4)endColor;
            length = Distance((Point2F)GetEnd(), (Point2F)GetStart());
        }

        #endregion


        #region Methods

        public System.Numerics.Vector2 GetStart() {
            return start;
        }

        public System.Numerics.Vector2 GetEnd() {
            return end;
        }

        public System.Numerics.Vector4 GetStartColor() {
            return startColor;
        }

        public System.Numerics.Vector4 GetEndColor() {
            return endColor;
        }

        public bool TryIntersect(System.Numerics.Vector2 lineStart, System.Numerics.Vector2 lineEnd, ref System.Numerics.Vector2 intersection) {
            // Tests the given line against this edge's endpoints; the intersection point comes
            // back through the ref argument.
            return GeometryHelper2.TryIntersectSegments(lineStart, lineEnd, GetStart(), GetEnd(), ref intersection);
        }

        public System.Numerics.Vector4 InterpolateColor(float distance) {
            // Distance becomes a fraction of the edge length and is not clamped here; a
            // zero-length edge always yields the start color. Example: length 10 and distance 5
            // give t 0.5, halfway between the two colors.
            float t = length > 0f ? distance / length : 0f;
            return System.Numerics.Vector4.Lerp(GetStartColor(), GetEndColor(), t);
        }

        public System.Numerics.Vector4 InterpolateColor(Point2F point) {
            // Uses straight-line distance from the start, whether or not the point lies on the
            // edge.
            return InterpolateColor(Distance(point, (Point2F)GetStart()));
        }

        public bool Equals(GradientSegment other) {
            // Length is left out because it follows from start and end; other must not be null.
            return
                other.GetStart() == GetStart() &&
                other.GetEnd() == GetEnd() &&
                other.GetStartColor().Equals(GetStartColor()) &&
                other.GetEndColor().Equals(GetEndColor());
        }

        #endregion


        #region Instance fields

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float length;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Vector2 start;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Vector2 end;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Vector4 startColor;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Numerics.Vector4 endColor;

        #endregion
    }

    /// <summary>
    /// Pairs a point with a distance value.
    /// </summary>
    private readonly struct PointDistance {

        #region Constructors

        public PointDistance(Point2F point, float distance) {
            this.point = point;
            this.distance = distance;
        }

        #endregion


        #region Methods

        public Point2F GetPoint() {
            return point;
        }

        public float GetDistance() {
            return distance;
        }

        #endregion


        #region Instance fields

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly Point2F point;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float distance;

        #endregion
    }

    #endregion
}
