/*
 * Supplies bounds and an identity transform for a fixed set of path points, working out the bounds
 * lazily. The constructor seeds the cache with Bounds3.caki, and GetBounds rebuilds it through
 * Geometry2 only while cakw() reports true on the stored value.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;

using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;

internal struct CachedPathFill : ITransformProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2[] points;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bounds bounds;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds3 cachedBounds;
		
    public CachedPathFill(Vector2[] points, in Bounds bounds)
    {
        this.points = points;
        this.bounds = bounds;
        cachedBounds = Bounds3.caki;
    }

    public void OnEnabledChanged(bool value)
    {
    }

    [SpecialName]
    public Bounds3 GetBounds()
    {
        // Uses all points.Length points, the stored bounds and 0.25, and keeps the result for
        // later calls.
        if (cachedBounds.cakw())
            cachedBounds = new Geometry2().ascb().asfv(points, points.Length, true, true).__n0b8568247cc86f2dac352929().asck(in bounds, true, 0.25);
        
        return cachedBounds;
    }

    [SpecialName]
    public Matrix3x2 GetTransform()
    {
        return Matrix3x2.Identity;
    }
}
