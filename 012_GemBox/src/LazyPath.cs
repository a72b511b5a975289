/*
 * Supplies the combined bounds of a sequence of paths, computed on the first request and then
 * cached. Its transform is always identity, and SetTransformApplied has no effect.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal struct LazyPath : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<VectorPath> paths;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Bounds cachedBounds;

    public LazyPath(IEnumerable<VectorPath> segments)
    {
        paths = segments;
        cachedBounds = Bounds.kex;
    }

    public void SetTransformApplied(bool value)
    {
    }

    /// <summary>
    /// Recomputes whenever kfm() reports the cache as unset. Because this is a struct, the cache is
    /// kept only in the copy the call is made on.
    /// </summary>
    public Bounds __n044dbd6a007ca3ed425dbef0()
    {
        if (cachedBounds.kfm())
            cachedBounds = ComputeBounds(paths);

        return cachedBounds;
    }

    public Matrix3x2 GetTransform() => Matrix3x2.Identity;

    private static Bounds ComputeBounds(IEnumerable<VectorPath> segments)
    {
        Bounds box = Bounds.kex;

        foreach (VectorPath segment in segments)
        {
            segment.CountFlags(out bool? hasContent, out bool? _);

            // Paths whose CountFlags reports no content are skipped; a null answer still counts.
            if (hasContent != false)
                box = box.kgm(segment.GetCachedBounds());
        }

        return box;
    }
}
