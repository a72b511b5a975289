using System;
using System.Collections.Generic;
using System.Numerics;
using GemBox.Spreadsheet;
using SkiaSharp;
internal sealed class EllipseShape : Canvas, IToggleable, IVectorProjector, IItemSource
{
    private readonly PathSegment segment;
    private readonly BezierPath path;
    public EllipseShape(Point2F center, FloatPoint2 size)
        : this(CreatePath((Vector2)center, size))
    {
    }

    public EllipseShape(Point2F center, float radius)
        : this(center, new FloatPoint2(radius * 2, radius * 2))
    {
    }

    public EllipseShape(float x, float y, float width, float height)
        : this(new Point2F(x, y), new FloatPoint2(width, height))
    {
    }

    public EllipseShape(float x, float y, float radius)
        : this(new Point2F(x, y), new FloatPoint2(radius * 2, radius * 2))
    {
    }

    private EllipseShape(BezierPath path)
    {
        this.path = path;
        segment = new PathSegment((ISegmentSource)path, GetOpacity(), true);
    }

    public bool IsActive()
        => true;

    public ReadOnlyMemory<Point2F> Points
        => segment.GetPoints();

    public FloatRect GetBounds()
        => segment.GetBounds();

    private FillMode3 fillPaint;
    private float opacity = 1;
    public FillMode3 GetFillPaint()
        => fillPaint;

    public void SetFillPaint(FillMode3 value)
        => fillPaint = value;

    public float GetOpacity()
        => opacity;

    public void SetOpacity(float value)
        => opacity = value;

    public ContourState GetOwner()
        => ContourState.Closed;

    public Canvas Transform(Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)
            return this;

        return new EllipseShape(path.Transform(matrix));
    }

    public void SetClipPath(PathGeometry.PathGeometrySink sink)
    {
        sink.BeginFigure((Vector2)path.GetStartPoint(), true, IsActive());
        path.ApplyStyle(sink);
        sink.EndFigure();
    }

    public Canvas Clone()
        => this;

    public IEnumerable<IToggleable> GetSegments()
    {
        yield return this;
    }

    Vector23 IVectorProjector.Project(float value)
        => segment.Project(value);

    IReadOnlyList<PathSegment> IItemSource.GetItems()
        => new[] { segment };

    private static BezierPath CreatePath(Vector2 a, FloatPoint2 b)
    {
        Guard.CheckMinimum(b.GetX(), 0, StringTable.GetLabel(-535607400));
        Guard.CheckMinimum(b.GetY(), 0, StringTable.GetLabel(-535607404));

        // Kappa magic number.
        var f = (Vector2)b;
        var g = f / 2f;
        var topLeft = a - g;
        var bottomRight = a + g;
        var g1 = g * 0.5522848f;
        var center = a;
        var cp1 = center - g1;
        var cp2 = center + g1;

        return new(new Point2F[]
        {
            new(topLeft.X, center.Y),
            new(topLeft.X, cp1.Y),

            new(cp1.X, topLeft.Y),
            new(center.X, topLeft.Y),
            new(cp2.X, topLeft.Y),

            new(bottomRight.X, cp1.Y),
            new(bottomRight.X, center.Y),
            new(bottomRight.X, cp2.Y),

            new(cp2.X, bottomRight.Y),
            new(center.X, bottomRight.Y),
            new(cp1.X, bottomRight.Y),

            new(topLeft.X, cp2.Y),
            new(topLeft.X, center.Y),
        });
    }
}
