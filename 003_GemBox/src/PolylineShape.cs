/*
 * A drawable polyline with a stroke pen whose bounds are computed on first request and cached.
 */
using System.Diagnostics;

internal struct PolylineShape : IDrawable
{
    public PolylineShape(System.Numerics.Vector2[] points, in Pen strokeStyle)
    {
        this.Points = points;
        this.StrokeStyle = strokeStyle;
        this.ClipBounds = ClipRegion.Empty;
    }

    public void SetEnabled(bool enabled)
    {
    }

    public ClipRegion GetBounds()
    {
        // An empty cached region triggers the stroke-bounds computation. As a struct, the cache
        // lands only in the copy GetBounds is called on, and a result that is itself empty is
        // recomputed on every call.
        if (this.ClipBounds.IsEmpty())
        {
            this.ClipBounds = new PathGeometry().Open().AddPolyline(this.Points, this.Points.Length, true, true).Close().GetStrokeBounds(in this.StrokeStyle, true, 0.25);
        }
        return this.ClipBounds;
    }

    public System.Numerics.Matrix3x2 GetTransform()
    {
        return System.Numerics.Matrix3x2.Identity;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly System.Numerics.Vector2[] Points;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Pen StrokeStyle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ClipRegion ClipBounds;
}
