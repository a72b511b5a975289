/*
 * Provides lazily cached bounds for a stroked polygon, and a color filter base that shifts three
 * channels toward 255 or toward 0 by a signed amount.
 */
using System;
using System.Diagnostics;
using System.Numerics;

internal struct PolygonShape : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2[] _points;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stroke _stroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect _bounds;

    public PolygonShape(Vector2[] points, in Stroke stroke)
    {
        _points = points;
        _stroke = stroke;
        _bounds = PreciseRect.bgot;
    }

    public void SetVisible(bool b)
    {
    }

    /// <summary>
    /// Computed through PathGeometry4 from the points and stroke while _bounds reports
    /// IsNegative(); since PolygonShape is a mutable struct, the cached value stays only in the
    /// copy this is called on.
    /// </summary>
    public PreciseRect GetBounds()
    {
        if (_bounds.IsNegative())
        {
            _bounds = new PathGeometry4().afsg()
                .afvh(_points, _points.Length, true, true)
                .__nf28eb370c7df9fabe4d34c9d()
                .afsp(in _stroke, true, 0.25);
        }
        return _bounds;
    }

    /// <summary>
    /// Always returns identity matrix.
    /// </summary>
    public Matrix3x2 __n7afbece169e7a21a5eacb298() => Matrix3x2.Identity;
}

internal abstract class ColorFilter2 : ColorSpace2
{
    public abstract bool IsColorOnly();
    public abstract bool ApplyTo(Brush4 color, double[] backdropChannels, ffh modeParameters);

    public sealed override bool IsStable() => true;

    public sealed override Brush4 Apply(Brush4 p4, double d3)
    {
        if (!p4.jev(out var r, out var g, out var b, out var a))
        {
            return p4;
        }

        // The first channel from jev is passed through unchanged; only the other three are
        // adjusted.
        return new Brush4(r, executeForScalar(g, d3), executeForScalar(b, d3), executeForScalar(a, d3));
    }

    private static byte executeForScalar(byte value, double alpha)
    {
        // A positive alpha blends toward 255 and a negative one scales toward 0: value 100 gives
        // 178 at 0.5 (177.5 rounded to even) and 50 at −0.5; results are clamped to 0–255.
        var valueDouble = alpha >= 0 ? (value * (1 - alpha)) + (alpha * 255) : (value * (1 + alpha));

        if (valueDouble < 0)
            return 0;

        if (valueDouble > 255)
            return 255;

        return (byte)Math.Round(valueDouble);
    }
}
