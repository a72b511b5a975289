/*
 * Builds an ellipse as a closed outline of four cubic Bézier segments and exposes it as a shape.
 * Every public constructor reduces its arguments to a center and a full width and height.
 * CreatePath turns those into thirteen points, and the private constructor keeps that path along
 * with a Polyline derived from it. Vertices, bounds, points at a distance and sub-paths all come
 * from the polyline. Figure output and transforms work from the Bézier path.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

internal sealed class EllipseShape : Brush3, GeometryContour, IScaledProvider, IPathContainer
{
    readonly Polyline polyline;
    readonly CubicBezierPath path;
    FillMode2 fillRule;

    public EllipseShape(Coordinate center, FloatPoint size) : this(CreatePath((Vector2)center, size))
    {
    }

    /// <summary>
    /// A radius becomes a size of twice the radius on both axes, so radius 3 gives a 6 by 6
    /// ellipse.
    /// </summary>
    public EllipseShape(Coordinate center, float radius) : this(center, new FloatPoint(radius * 2f, radius * 2f))
    {
    }

    public EllipseShape(float x, float y, float width, float height) : this(new Coordinate(x, y), new FloatPoint(width, height))
    {
    }

    public EllipseShape(float x, float y, float radius) : this(new Coordinate(x, y), new FloatPoint(radius * 2f, radius * 2f))
    {
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the polyline built in the private
    /// constructor is created with a stroke width of 1.
    /// </summary>
    float strokeWidth = 1f;

    EllipseShape(CubicBezierPath bezierPath)
    {
        path = bezierPath;
        polyline = new Polyline(bezierPath, GetStrokeWidth(), true);
    }

    public bool IsSupported()
    {
        return true;
    }

    public ReadOnlyMemory<Coordinate> Points
    {
        get
        {
            return polyline.GetVertices();
        }
    }

    public FloatRect GetFillBrush()
    {
        return polyline.GetBounds();
    }

    public FillMode2 GetFillRule()
    {
        return fillRule;
    }

    public void SetFillRule(FillMode2 value)
    {
        fillRule = value;
    }

    public float GetStrokeWidth()
    {
        return strokeWidth;
    }

    public void SetStrokeWidth(float value)
    {
        strokeWidth = value;
    }

    public ContourState GetStrokeBrush()
    {
        return ContourState.Closed;
    }

    public Brush3 ApplyTransform(Matrix3x2 matrix)
    {
        // An identity matrix returns this same instance. Any other matrix builds a new ellipse
        // from the transformed path, which starts with the default fill rule and a stroke width of
        // 1.
        if (!matrix.IsIdentity)
            return new EllipseShape(path.Transform(matrix));

        return this;
    }

    /// <summary>
    /// Opens the figure at the path's first point, lets the path append its segments, then makes
    /// one final call on the figure. IsSupported always passes true.
    /// </summary>
    public void __nff746b11ce04fafd0e72961b(PathBuilder.Figure figure)
    {
        figure.__n009f3fd79748a6457983b780((Vector2)path.FirstPoint(), true, IsSupported());
        path.__nff746b11ce04fafd0e72961b(figure);
        figure.__nc1aa4e8c2d02a24e065e1115();
    }

    public Brush3 Clone()
    {
        return this;
    }

    ColorStop2 IScaledProvider.CreateColorSpace(float distance)
    {
        return polyline.GetPointAtDistance(distance);
    }

    public IEnumerable<GeometryContour> GetSegments()
    {
        yield return this;
    }

    IReadOnlyList<Polyline> IPathContainer.GetSubPaths()
    {
        return new[] { polyline };
    }

    static CubicBezierPath CreatePath(Vector2 center, FloatPoint size)
    {
        // Both size components are checked against 0 through Guard.ccmo before any geometry is
        // built.
        Guard.ccmo(size.GetX(), 0f, ResourceStrings.GetString(-1865258715));
        Guard.ccmo(size.GetY(), 0f, ResourceStrings.GetString(-1865258711));
        var radius = (Vector2)size;
        radius /= 2f;
        var topLeft = center - radius;
        // 0.5522848 is the usual factor for approximating a quarter ellipse with one cubic Bézier
        // curve: each control point lies that fraction of the radius away from its axis point.
        var controlOffset = radius * 0.5522848f;
        var bottomRight = center + radius;
        var middle = center;
        var nearControl = middle - controlOffset;
        var farControl = middle + controlOffset;
        // The points run left, top, right, bottom and back to left: one start point, then three
        // per segment. For center (10,10) and size (4,2), the radius is (2,1) and the offset is
        // (1.1046,0.5523). The first segment then goes from (8,10) through (8,9.4477) and
        // (8.8954,9) to (10,9).
        return new CubicBezierPath(new Coordinate[]
        {
            new Vector2(topLeft.X, middle.Y),
            new Vector2(topLeft.X, nearControl.Y),
            new Vector2(nearControl.X, topLeft.Y),
            new Vector2(middle.X, topLeft.Y),
            new Vector2(farControl.X, topLeft.Y),
            new Vector2(bottomRight.X, nearControl.Y),
            new Vector2(bottomRight.X, middle.Y),
            new Vector2(bottomRight.X, farControl.Y),
            new Vector2(farControl.X, bottomRight.Y),
            new Vector2(middle.X, bottomRight.Y),
            new Vector2(nearControl.X, bottomRight.Y),
            new Vector2(topLeft.X, farControl.Y),
            new Vector2(topLeft.X, middle.Y)
        });
    }
}
