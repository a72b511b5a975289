/*
 * Stores a chain of points in one of two forms: a first and second point plus optional extra
 * points, or a single array flagged by isArray. Enumeration, collection and transformation branch
 * on that flag so both forms yield points in the same order. Transforming keeps the form and
 * returns the same instance for an identity matrix, while rendering emits only a line to the last
 * point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class PointSequence : ITransformable
{
    /// <summary>
    /// True only when built from the array constructor; then points holds every point and
    /// secondPoint stays unset.
    /// </summary>
    private readonly bool isArray;
    private readonly Argument secondPoint;
    private readonly Argument[] points;
    private readonly Argument firstPoint;
    private readonly Argument lastPoint;

    public PointSequence(Argument first, Argument second)
      : this(first, second, (Argument[]) null)
    {
    }

    /// <summary>
    /// Passing an empty params array makes points.Length - 1 equal -1, so the last-point lookup
    /// throws IndexOutOfRangeException.
    /// </summary>
    public PointSequence(Argument first, Argument second, params Argument[] points)
    {
        this.firstPoint = first;
        this.secondPoint = second;
        this.points = points;
        // With extra points the last point is taken from the end of the array;
        // for example, with three extra points it is the last of those three.
        this.lastPoint = points != null ? points[points.Length - 1] : this.secondPoint;
    }

    public PointSequence(Argument[] points)
    {
        this.points = points ?? throw new ArgumentNullException("points");
        this.isArray = true;
        Guard.hnw(this.points.Length, 2, "points.Length");
        this.firstPoint = this.points[0];
        Argument[] o = this.points;
        this.lastPoint = o[o.Length - 1];
    }

    [SpecialName]
    public Argument FirstPoint()
    {
        return this.firstPoint;
    }

    [SpecialName]
    public Argument LastPoint()
    {
        return this.lastPoint;
    }

    /// <summary>
    /// tolerance is not read; the array form is returned directly, while the other form is produced
    /// lazily by EnumeratePoints.
    /// </summary>
    public IEnumerable<Argument> GetPoints(float tolerance)
    {
        if (!this.isArray)
            return this.EnumeratePoints();
        return (IEnumerable<Argument>) this.points;
    }

    public void AppendPoints(ref PointCollector<Argument> collector, float tolerance)
    {
        // In the paired form the first two points are not in points, so they are added one at a
        // time before the extras.
        if (!this.isArray)
        {
            collector.oax(this.FirstPoint());
            collector.oax(this.secondPoint);
        }
        if (this.points == null)
            return;
        collector.obg((IEnumerable<Argument>) this.points);
    }

    private IEnumerable<Argument> EnumeratePoints()
    {
        yield return this.FirstPoint();
        yield return this.secondPoint;
        if (this.points != null)
        {
            foreach (Argument point in this.points)
                yield return point;
        }
    }

    public PointSequence TransformPoints(Matrix3x2 matrix)
    {
        if (matrix.IsIdentity)
            return this;
        Argument[] uzArray = (Argument[]) null;
        if (this.points != null)
        {
            uzArray = new Argument[this.points.Length];
            for (int index = 0; index < this.points.Length; ++index)
                uzArray[index] = Argument.kci(this.points[index], matrix);
        }
        // In the array form points is never null, so uzArray is always filled before the array
        // constructor receives it.
        return !this.isArray ? new PointSequence(Argument.kci(this.FirstPoint(), matrix), Argument.kci(this.secondPoint, matrix), uzArray) : new PointSequence(uzArray);
    }

    public void Render(VectorPath.PathBuilder builder)
    {
        builder.LineTo((Vector2) this.LastPoint(), true, false);
    }

    ITransformable ITransformable.__nb1709c8a748247176b4aee33(Matrix3x2 matrix)
    {
        return this.TransformPoints(matrix);
    }
}
