/*
 * Builds a closed polygon gradient in which each point pairs with the next, wrapping from the last
 * point back to the first, to form a segment whose end colors come cyclically from the color list.
 * The center color is the average of all colors unless it is given explicitly. Equality compares
 * the center color, whether it was explicit, and every segment in order. CreateRenderer passes the
 * segments and the center data to GradientRenderer.
 */
using System;
using System.Linq;
using System.Numerics;

internal sealed partial class ColorStopGradient : Equatable
{
    private readonly GradientSegment[] segments;
    /// <summary>
    /// True only when the three-argument constructor supplied the center color.
    /// </summary>
    private readonly bool hasCenterColor;

    public ColorStopGradient(FloatPoint2[] points, Brush2[] colors)
    {
        if (points == null)
        {
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898439657));
        }

        if (points.Length < 3)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898438684), ResourceStrings.ResolveString(1898438679));
        }

        if (colors == null)
        {
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898438728));
        }

        if (colors.Length == 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898438723), ResourceStrings.ResolveString(1898438774));
        }

        int count = points.Length;
        segments = new GradientSegment[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            // The modulo closes the polygon and repeats colors: with 4 points and 2 colors,
            // segment 3 runs from points[3] back to points[0] and blends colors[1] into colors[0].
            segments[i] = new GradientSegment((Vector2)points[i % count], (Vector2)points[(i + 1) % count], GetColor(i), GetColor(i + 1));
        }

        // This is also computed when the three-argument constructor runs, because that constructor
        // chains here first and then overwrites the value.
        centerColor = GetAverageColor(colors);

        Brush2 GetColor(int index) => colors[index % colors.Length];
    }

    public ColorStopGradient(FloatPoint2[] points, Brush2[] colors, Brush2 centerColor) : this(points, colors)
    {
        this.centerColor = centerColor;
        hasCenterColor = true;
    }

    public override bool Equals(Equatable other)
    {
        if (other is ColorStopGradient gradient &&
            centerColor.Equals(gradient.centerColor) &&
            hasCenterColor.Equals(gradient.hasCenterColor))
        {
            if (segments == null)
            {
                return false;
            }

            // SequenceEqual requires equal lengths and calls GradientSegment.Equals pair by pair,
            // so the same polygon listed from a different start point compares unequal.
            return ((ReadOnlySpan<GradientSegment>)segments).SequenceEqual(gradient.segments);
        }

        return false;
    }

    public override BrushRenderer<TPixel> CreateRenderer<TPixel>(ImageCache cache, EncoderOptions2 options, ImageSource4<TPixel> source, BoundsF bounds)
    {
        return new GradientRenderer<TPixel>(cache, options, source, segments, centerColor, hasCenterColor);
    }

    private static Brush2 GetAverageColor(Brush2[] colors)
    {
        if (colors == null)
        {
            throw new ArgumentNullException(ResourceStrings.ResolveString(1898438828));
        }

        if (colors.Length == 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898438823), ResourceStrings.ResolveString(1898438774));
        }

        // Sums the colors as Vector4 components and divides by the count, so (1,0,0,1) and
        // (0,0,1,1) give (0.5,0,0.5,1).
        return new Brush2(colors.Select(color => (Vector4)color).Aggregate((sum, value) => sum + value) / (float)colors.Length);
    }

    private static float Distance(FloatPoint2 from, FloatPoint2 to)
    {
        return ((Vector2)(to - from)).Length();
    }

    private sealed class GradientSegment : IEquatable<GradientSegment>
    {
        private readonly float length;
        private readonly Vector2 startPoint;
        private readonly Vector2 endPoint;
        private readonly Vector4 startColor;
        private readonly Vector4 endColor;

        public GradientSegment(Vector2 startPoint, Vector2 endPoint, Brush2 startColor, Brush2 endColor)
        {
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            this.startColor = (Vector4)startColor;
            this.endColor = (Vector4)endColor;
            // Stored once for Interpolate; the distance is the same in either direction.
            length = Distance((FloatPoint2)GetEndPoint(), (FloatPoint2)GetStartPoint());
        }

        public Vector2 GetStartPoint() => startPoint;

        public Vector2 GetEndPoint() => endPoint;

        public Vector4 GetStartColor() => startColor;

        public Vector4 GetEndColor() => endColor;

        public bool TryIntersect(Vector2 lineStart, Vector2 lineEnd, ref Vector2 intersection)
        {
            return LineIntersection.TryIntersect(lineStart, lineEnd, GetStartPoint(), GetEndPoint(), ref intersection);
        }

        public Vector4 Interpolate(float distance)
        {
            // A distance of 2.5 on a length-10 segment gives amount 0.25, and a zero-length
            // segment yields the start color. The amount is not clamped here, so distances past
            // the length extrapolate.
            float amount = length > 0f ? distance / length : 0f;
            return Vector4.Lerp(GetStartColor(), GetEndColor(), amount);
        }

        public Vector4 Interpolate(FloatPoint2 point)
        {
            // Uses the straight-line distance from the start point, so a point that lies off the
            // segment still gets a color.
            return Interpolate(Distance(point, (FloatPoint2)GetStartPoint()));
        }

        public bool Equals(GradientSegment other)
        {
            // Points and colors are compared exactly, so any tiny float difference makes two
            // segments unequal.
            return other.GetStartPoint() == GetStartPoint() &&
                other.GetEndPoint() == GetEndPoint() &&
                other.GetStartColor().Equals(GetStartColor()) &&
                other.GetEndColor().Equals(GetEndColor());
        }
    }

    private readonly struct StopPosition
    {
        private readonly FloatPoint2 location;
        private readonly float weight;

        public StopPosition(FloatPoint2 location, float weight)
        {
            this.location = location;
            this.weight = weight;
        }

        public FloatPoint2 GetLocation() => location;

        public float GetWeight() => weight;
    }
}
