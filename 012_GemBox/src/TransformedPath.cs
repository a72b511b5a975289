/*
 * Supplies the stroke bounds of one path drawn with a pen. It passes limits and 0.25 to
 * GetStrokeBounds and caches the result until the transform state changes.
 */
using System.Diagnostics;
using System.Numerics;

internal struct TransformedPath : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly VectorPath path;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Pen2 pen;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Bounds limits;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool transformApplied;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds cachedBounds;

    public TransformedPath(VectorPath segment, in Pen2 pen, Bounds box)
    {
        path = segment;
        this.pen = pen;
        limits = box;

        transformApplied = true;
        cachedBounds = Bounds.kex;
    }

    public TransformedPath(VectorPath segment, in Pen2 pen) : this(
        segment, in pen, Bounds.kex
    )
    {
    }

    /// <summary>
    /// The stored flag becomes true when value is false or the path's transform is identity. Only a
    /// real change flips it and clears the cache. Example: value true with a scaling transform
    /// stores false, so GetTransform then returns that scaling.
    /// </summary>
    public void SetTransformApplied(bool value)
    {
        if (transformApplied != (!value || path.GetTransform().IsIdentity))
        {
            transformApplied = !transformApplied;
            cachedBounds = Bounds.kex;
        }
    }

    public Bounds __n044dbd6a007ca3ed425dbef0()
    {
        if (cachedBounds.kfm())
        {
            cachedBounds = path.
                GetStrokeBounds(in pen, transformApplied, limits, 0.25);
        }

        return cachedBounds;
    }

    public Matrix3x2 GetTransform()
    {
        if (!transformApplied)
            return path.GetTransform();

        return Matrix3x2.Identity;
    }
}
