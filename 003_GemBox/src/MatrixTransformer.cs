/*
 * Transforms points with a Matrix4x4 that the constructor derives once from a color-space key via
 * TransformBase.bgey. The parameterless constructor uses DefaultColorSpaces.aikr. TransformPoint
 * applies Vector3.Transform to point.capm() and wraps the result in a Point3D.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal sealed class MatrixTransformer : TransformBase {
    private readonly Matrix4x4 matrix;
    private readonly CacheKey colorSpace;

    public MatrixTransformer() : this(DefaultColorSpaces.aikr) {
    }

    public MatrixTransformer(CacheKey colorSpace) {
        this.colorSpace = colorSpace;
        matrix = TransformBase.bgey(colorSpace);
    }

    public CacheKey GetColorSpace() {
        return colorSpace;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Point3D TransformPoint(in PointInput point) {
        return new Point3D(Vector3.Transform(point.capm(), matrix));
    }
}
