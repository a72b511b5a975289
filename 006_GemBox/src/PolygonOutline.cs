/*
 * Pairs polygon points with a pen and computes Bounds lazily. The bounds start as Bounds.baho and
 * are built once through a PathBuilder chain. Transform is always identity.
 */
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct PolygonOutline : IBounded
{
    
    private readonly Vector2[] points;
    
    private readonly Pen2 pen;
    
    private Bounds bounds;

    public PolygonOutline(Vector2[] points, in Pen2 pen)
    {
        this.points = points;
        this.pen = pen;
        bounds = Bounds.baho;
    }

    public void __nfad9fd6d645618c2cfb19cbb(bool value)
    {
    }

    [SpecialName]
    public Bounds Curve()
    {
        // The result is cached in the struct itself, so calling Curve on a copy does not update
        // the original's cache.
        if (bounds.baic())
        {
            bounds = new PathBuilder().csvq().ctbz(points, points.Length, true, true).__n9d2434347907ad9620bdbacc().csvz(in pen, true, 0.25);
        }
        return bounds;
    }

    [SpecialName]
    public Matrix3x2 Transform()
    {
        return Matrix3x2.Identity;
    }
}
