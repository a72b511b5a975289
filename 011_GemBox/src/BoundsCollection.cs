/*
 * Wraps another bounded shape and adds its own start and end values and an annotation point list
 * that is created when first needed. Geometry queries go to GeometryOps with this object as the
 * shape. Start, end, width and height come from this object's fields, while segment lookup and the
 * annotation check go to the wrapped shape.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class BoundsCollection: AnnotationCollection, IBoundedShape
{
    private readonly IBoundedShape inner;
    private Bounds3 start;
    private Bounds3 end;
    private List<Annotation4> points;

    public BoundsCollection(IBoundedShape inner)
    {
        this.inner = inner;
    }

    [SpecialName]
    public bool IsClosed()
    {
        return this.points != null
            && this.points.Count > 0;
    }

    List<Annotation4> AnnotationCollection.GetPoints()
    {
        // Creates the list on first request so callers can add to it directly, and later calls
        // return that same list.
        return
            this.points ??= new List<Annotation4>();
    }

    Bounds3 AnnotationCollection.Offset(in Bounds3 calcPoint, double disFromTurningTangent)
    {
        return GeometryOps.boup(this, in calcPoint, disFromTurningTangent);
    }

    bool AnnotationCollection.TryIntersect(in Bounds3 calcPt, bool considerEndChange, out double? distanceFromCalcPt, out bool isPointOnPath, out Bounds3 pointOnPath)
    {
        return GeometryOps.bouq(this, calcPt, considerEndChange, out distanceFromCalcPt, out isPointOnPath, out pointOnPath);
    }

    bool AnnotationCollection.TryIntersectClipped(in Bounds3 calcPt, bool considerEndChange, out double? distanceFromCalcPt, out bool isPointOnPath, out Bounds3 pointOnPath)
    {
        return GeometryOps.bour(this, in calcPt, considerEndChange, out distanceFromCalcPt, out isPointOnPath, out pointOnPath);
    }

    Bounds3 IBoundedShape.GetStart()
    {
        return this.start;
    }

    void IBoundedShape.SetStart(Bounds3 value)
    {
        this.start = value;
    }

    Bounds3 IBoundedShape.GetEnd()
    {
        return this.end;
    }

    void IBoundedShape.SetEnd(Bounds3 value)
    {
        this.end = value;
    }

    double IBoundedShape.GetWidth()
    {
        // Width and height are both read from end; start takes no part in either.
        return this.end.calc();
    }

    double IBoundedShape.GetHeight()
    {
        return this.end.caks();
    }

    bool IBoundedShape.__n3cecca78ee83f2dea58fd4e9(Annotation4 annotation)
    {
        return this.inner.__n3cecca78ee83f2dea58fd4e9(annotation);
    }

    Bounds3 IBoundedShape.GetSegment(Annotation4 annotation)
    {
        return this.inner.GetSegment(annotation);
    }

    IBoundedShape IBoundedShape.Clone()
    {
        // Returns the wrapped shape itself rather than a new object, so the result carries none of
        // this object's start, end or points.
        return this.inner;
    }
}
