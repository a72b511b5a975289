/*
 * Supplies bounds for a stroked shape. The base rect is the explicit one if given, otherwise one
 * derived from origin and size, and it is widened by half the stroke thickness on each side. The
 * result is worked out on first request and then kept; the transform is always identity.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct ShapeBounds : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Vector2 origin;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DoubleSize size;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly double thickness;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PreciseRect bounds;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect inflatedBounds;

    public ShapeBounds(Vector2 origin, DoubleSize size, double thickness, PreciseRect bounds)
    {
        this.origin = origin;
        this.size = size;
        this.thickness = thickness;
        this.bounds = bounds;
        inflatedBounds = PreciseRect.bgot;
    }

    /// <summary>
    /// Passes PreciseRect.bgot as bounds, which GetBounds swaps for the EllipseFillOperation.zih
    /// result whenever bounds reports IsNegative.
    /// </summary>
    public ShapeBounds(Vector2 origin, DoubleSize size, double thickness)
        : this(origin, size, thickness, PreciseRect.bgot)
    {
    }

    public void SetHidden(bool value)
    {
    }

    [SpecialName]
    public PreciseRect GetBounds()
    {
        // Because this is a struct field, the cached value persists only on this copy; copies made
        // before the first call compute it again. For example, a thickness of 4 widens each side
        // by 2.
        if (inflatedBounds.IsNegative())
        {
            inflatedBounds = PreciseRect.Inflate(bounds.IsNegative() ? EllipseFillOperation.zih(origin, size) : bounds, thickness / 2.0);
        }

        return inflatedBounds;
    }

    [SpecialName]
    public Matrix3x2 __n7afbece169e7a21a5eacb298() => Matrix3x2.Identity;
}
