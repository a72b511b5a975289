/// <summary>
/// A Brush3 with no geometry, shared as one closed and one open instance. It has no segments,
/// GetFillRule returns FloatRect.Empty, ApplyTransform returns the same object, and
/// GetClosedVariant returns the shared closed instance.
/// </summary>
sealed class PathClosure : Brush3
{
    readonly jeq type;
    FillMode2 pen;

    float width = 1;

    private PathClosure (jeq value)
    {
        this.type = value;
    }

    /// <summary>
    /// Paint and stroke width, which starts at 1, are mutable fields on these shared instances, so
    /// a change made through one caller is seen by every holder of that instance.
    /// </summary>
    static readonly PathClosure _closed = new PathClosure (jeq.Closed);
    static readonly PathClosure _open = new PathClosure (jeq.Open);

    public static PathClosure GetClosedInstance ()
    {
        return _closed;
    }

    public static PathClosure GetOpenInstance ()
    {
        return _open;
    }

    public jeq GetClosure ()
    {
        return type;
    }

    public FloatRect GetFillRule ()
    {
        return FloatRect.Empty;
    }

    public FillMode2 GetPaint ()
    {
        return pen;
    }

    public void SetPaint (FillMode2 value)
    {
        pen = value;
    }

    public float GetStrokeWidth ()
    {
        return width;
    }

    public void SetStrokeWidth (float value)
    {
        width = value;
    }

    public Brush3 GetClosedVariant ()
    {
        return GetClosedInstance ();
    }

    public System.Collections.Generic.IEnumerable <GeometryContour> GetSegments ()
    {
        return System.Array.Empty <GeometryContour> ();
    }

    public Brush3 ApplyTransform (System.Numerics.Matrix3x2 matrix)
    {
        return this;
    }

    public void __nff746b11ce04fafd0e72961b (PathBuilder.Figure enumerator) { }
}
