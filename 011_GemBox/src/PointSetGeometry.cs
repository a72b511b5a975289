/*
 * Geometry over a fixed array of 2-D points with an identity transform; its bounds are computed
 * from the points on demand and cached inside the struct.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal struct PointSetGeometry : ITransformProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2[] points;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds3 bounds;

    /// <summary>
    /// Keeps the caller's array reference itself and resets the cache to Bounds3.caki.
    /// </summary>
    public PointSetGeometry(Vector2[] points)
    {
        this.points = points;
        this.bounds = Bounds3.caki;
    }

    /// <summary>
    /// Does nothing, so cached bounds survive any change notification.
    /// </summary>
    public void NotifyChanged(bool value)
    {
    }

    /// <summary>
    /// Fills the cache when cakw() holds for it, taking min X and min Y as the origin and max minus
    /// min as width and height. Example: (1,2) and (4,-3) give origin (1,-3) with size 3 by 5. An
    /// empty array makes Min throw InvalidOperationException. Because this is a struct, the cache
    /// update lands only on the copy the call runs on.
    /// </summary>
    public Bounds3 GetBounds()
    {
        if (this.bounds.cakw())
        {
            var minX = System.Linq.Enumerable.Min(System.Linq.Enumerable.Select<Vector2, float>((IEnumerable<Vector2>) this.points, (Func<Vector2, float>) (point => point.X)));
            var minY = System.Linq.Enumerable.Min(System.Linq.Enumerable.Select<Vector2, float>((IEnumerable<Vector2>) this.points, (Func<Vector2, float>) (point => point.Y)));
            this.bounds = new Bounds3((double) minX, (double) minY, (double) System.Linq.Enumerable.Max(System.Linq.Enumerable.Select<Vector2, float>((IEnumerable<Vector2>) this.points, (Func<Vector2, float>) (point => point.X))) - (double) minX, (double) System.Linq.Enumerable.Max(System.Linq.Enumerable.Select<Vector2, float>((IEnumerable<Vector2>) this.points, (Func<Vector2, float>) (point => point.Y))) - (double) minY);
        }
        return this.bounds;
    }

    public Matrix3x2 GetTransform() => Matrix3x2.Identity;
}
