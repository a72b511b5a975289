/*
 * Caches a path geometry's bounds in one of two modes, identity or transformed. SetVisible picks
 * the mode and resets the cache whenever the mode changes. GetBounds recomputes through afsn
 * whenever the cached rectangle is negative. GetResult returns the reset value in identity mode,
 * and the matrix accessor returns Matrix3x2.Identity there.
 */
using System.Diagnostics;

internal struct PathFillOperation : BoundsProvider {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PathGeometry4 geometry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isIdentity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect bounds;

    public PathFillOperation(PathGeometry4 renderContext) {
        geometry = renderContext;
        isIdentity = true;
        bounds = PreciseRect.bgot;
    }

    internal PreciseRect GetResult() => isIdentity ? PreciseRect.bgot : bounds;

    public void SetVisible(bool donate) {
        // Identity mode applies when donate is false or the geometry's transform is identity. The
        // cache is only reset on an actual mode change, so repeated calls keep computed bounds.
        if (isIdentity != (!donate || geometry.afrx().IsIdentity)) {
            isIdentity = !isIdentity;
            bounds = PreciseRect.bgot;
        }
    }

    public PreciseRect GetBounds() {
        if (bounds.IsNegative())
            bounds = geometry.afsn(isIdentity);
        return bounds;
    }

    public System.Numerics.Matrix3x2 __n7afbece169e7a21a5eacb298() {
        if (!isIdentity)
            return geometry.afrx();
        return System.Numerics.Matrix3x2.Identity;
    }
}
