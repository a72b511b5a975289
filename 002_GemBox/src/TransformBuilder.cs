/*
 * A bounds provider over a set of path geometries. It computes the union of their bounds on first
 * request and always reports an identity transform.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

#nullable disable
internal struct TransformBuilder : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IEnumerable<PathGeometry4> geometries;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect bounds;

    public TransformBuilder(IEnumerable<PathGeometry4> a)
    {
        this.geometries = a;
        this.bounds = PreciseRect.Empty;
    }

    /// <summary>
    /// The argument is ignored; this provider keeps no pending state.
    /// </summary>
    public void SetPending(bool a)
    {
    }

    [SpecialName]
    public PreciseRect GetMatrix()
    {
        // The union is recomputed only while the stored bounds test negative. Because this is a
        // struct, the cached value is written only to the instance this method runs on, and copies
        // made before the call do not see it.
        if (this.bounds.IsNegative())
            this.bounds = TransformBuilder.ComputeBounds(this.geometries);
        return this.bounds;
    }

    [SpecialName]
    public Matrix3x2 GetTransform()
    {
        return Matrix3x2.Identity;
    }

    private static PreciseRect ComputeBounds(IEnumerable<PathGeometry4> a)
    {
        PreciseRect result = PreciseRect.Empty;
        foreach (PathGeometry4 geometry in a)
        {
            geometry.GetFlags(out bool? visible, out bool? _);
            bool? nullable = visible;
            // A geometry is left out only when its visible flag is explicitly false; null or true
            // both count toward the union.
            if (!(!nullable.GetValueOrDefault() & nullable.HasValue))
                result = result.Union(geometry.GetBounds());
        }
        return result;
    }
}
