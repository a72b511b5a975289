/// <summary>
/// Bounds provider for a point array that computes its axis-aligned bounds on request and caches
/// them, with an identity transform and an ApplyFlag that does nothing.
/// </summary>
internal struct PolylineShape : BoundsProvider
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2[] points;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PreciseRect bounds;

    public PolylineShape(System.Numerics.Vector2[] points)
    {
        this.points = points;
        this.bounds = PreciseRect.Invalid;
    }

    public void ApplyFlag(bool value)
    {
    }

    public PreciseRect Bounds
    {
        get
        {
            // Recomputes while the stored rectangle reports IsNegative. Width and height are max
            // minus min, e.g. points (1,2) and (4,7) give origin (1,2) and size 3 by 5. An empty
            // array makes Enumerable.Min throw InvalidOperationException, and since this is a
            // struct the cache is stored only in the copy whose getter ran.
            if (this.bounds.IsNegative())
            {
                double minX = System.Linq.Enumerable.Min(System.Linq.Enumerable.Select<System.Numerics.Vector2, float>((System.Collections.Generic.IEnumerable<System.Numerics.Vector2>)this.points, point => point.X));
                double minY = System.Linq.Enumerable.Min(System.Linq.Enumerable.Select<System.Numerics.Vector2, float>((System.Collections.Generic.IEnumerable<System.Numerics.Vector2>)this.points, point => point.Y));
                this.bounds = new PreciseRect(minX, minY, System.Linq.Enumerable.Max(System.Linq.Enumerable.Select<System.Numerics.Vector2, float>((System.Collections.Generic.IEnumerable<System.Numerics.Vector2>)this.points, point => point.X)) - minX, System.Linq.Enumerable.Max(System.Linq.Enumerable.Select<System.Numerics.Vector2, float>((System.Collections.Generic.IEnumerable<System.Numerics.Vector2>)this.points, point => point.Y)) - minY);
            }

            return this.bounds;
        }
    }

    public System.Numerics.Matrix3x2 Transform => System.Numerics.Matrix3x2.Identity;
}
