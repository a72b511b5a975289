/*
 * Holds a coordinate space and the 4x4 matrix built from it once in the constructor, then maps 3D
 * points through that matrix with Vector3.Transform into projected points.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

sealed class CoordinateTransform : MatrixTransformBase
{
    readonly Matrix4x4 matrix;
    readonly TransformSpace ctm;

    public CoordinateTransform() : this(RgbColor.Default) { }

    public CoordinateTransform(TransformSpace ctm)
    {
        this.ctm = ctm;
        this.matrix = MatrixTransformBase.ToMatrix4x4(ctm);
    }

    public TransformSpace GetCoordinateSpace() => ctm;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ProjectedPoint TransformPoint(in Point3 point) => new(Vector3.Transform(point.ToVector3(), matrix));
}
