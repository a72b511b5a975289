/*
 * Groups path geometries into a compound run sequence. Each constructor reaches RunSequence,
 * directly or through another constructor; a point array is wrapped as a Polygon and a single
 * geometry as a one-element array.
 */
using System.Collections.Generic;
using System.Numerics;
using GemBox.Collections;

internal class ShapeGroup : RunSequence
{
    public ShapeGroup(FloatPoint2[] points) : this((PathGeometry2)new Polygon(points))
    {
    }
    public ShapeGroup(params PathGeometry2[] geometries) : base((IEnumerable<PathGeometry2>)geometries)
    {
    }
    public ShapeGroup(IEnumerable<PathGeometry2> geometries) : base(geometries)
    {
    }
    internal ShapeGroup(PooledList<PathGeometry2> geometries)
        : base(geometries)
    {
    }
    public ShapeGroup(PathGeometry2 geometry) : base(new[] {geometry})
    {
    }
    internal ShapeGroup(RunSequence source)
        : base(source)
    {
    }
    internal ShapeGroup(PooledList<RunInfo> runs, PathGeometry2[] geometries) : base(runs, geometries)
    {
    }
    internal ShapeGroup(RunInfo[] runs, PathGeometry2[] geometries) : base(runs, geometries)
    {
    }
    public override bool IsCompound => true;
    public override DrawOptions Transform(Matrix3x2 transformationMatrix)
    {
        // An identity matrix returns this instance unchanged. Any other matrix transforms the base
        // sequence and wraps the result, so the caller still gets a ShapeGroup.
        if (transformationMatrix.IsIdentity)
        {
            return this;
        }
        else
        {
            return new ShapeGroup((RunSequence)base.Transform(transformationMatrix));
        }
    }
}
