/*
 * Two helpers fill a CultureAwareStore from the items of the shared ItemHost instance, and a
 * struct lazily computes and caches the bounds of a path geometry with a stroke. The helpers copy
 * items and then the host's names, and return the same store so calls can be chained. The struct
 * keeps an apply flag that is passed to TransformBounds and decides whether Transform returns the
 * geometry's matrix or identity. It drops its cached bounds whenever that flag changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal static class CollectionExtensions2
{
    /// <summary>
    /// Copies every item from the shared host, then all of the host's names, and returns the same
    /// store.
    /// </summary>
    public static CultureAwareStore AddAll(this CultureAwareStore store)
    {
        using (IEnumerator<ShapingContext> enumerator = ((ItemSource)ItemHost.GetInstance()).GetItems())
        {
            while (enumerator.MoveNext())
            {
                ((ItemCollection2)store).Add(enumerator.Current);
            }
        }

        store.AddNames(ItemHost.GetInstance().GetNames());
        return store;
    }

    /// <summary>
    /// Items are added only when the filter returns true. The host's names are added only when at
    /// least one item matched, so a filter that rejects everything leaves the store untouched.
    /// </summary>
    public static CultureAwareStore AddWhere(this CultureAwareStore store, Predicate<ShapingContext> filter)
    {
        var hasAnyOf = false;

        using (IEnumerator<ShapingContext> enumerator = ((ItemSource)ItemHost.GetInstance()).GetItems())
        {
            while (enumerator.MoveNext())
            {
                var item = enumerator.Current;
                var flag = filter(item);
                hasAnyOf |= flag;
                if (flag)
                    ((ItemCollection2)store).Add(item);
            }
        }

        if (hasAnyOf)
            store.AddNames(ItemHost.GetInstance().GetNames());

        return store;
    }
}

internal struct CachedMatrixTransform : BoundsProvider
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PathGeometry4 geometry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stroke stroke;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PreciseRect ownerBounds;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool apply;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PreciseRect transformedOwnerBounds;

    public CachedMatrixTransform(PathGeometry4 geometry, in Stroke stroke, PreciseRect ownerBounds)
    {
        this.geometry = geometry;
        this.stroke = stroke;
        this.ownerBounds = ownerBounds;
        this.apply = true;
        this.transformedOwnerBounds = PreciseRect.Undefined;
    }

    public CachedMatrixTransform(PathGeometry4 geometry, in Stroke stroke) : this(geometry, in stroke, PreciseRect.Undefined)
    {
    }

    /// <summary>
    /// Afterwards apply equals "not flipped, or the matrix is identity", so with an identity matrix
    /// it stays true whatever is passed. The cached bounds are reset only when the flag actually
    /// changes.
    /// </summary>
    public void SetFlipped(bool apply)
    {
        if (this.apply != (!apply || this.geometry.GetMatrix().IsIdentity))
        {
            this.apply = !this.apply;
            this.transformedOwnerBounds = PreciseRect.Undefined;
        }
    }

    /// <summary>
    /// The rect is recomputed while the stored one reports IsNegative, and the constructor and
    /// SetFlipped reset it to PreciseRect.Undefined. Because this is a mutable struct, the cache
    /// lives only in the copy the call is made on.
    /// </summary>
    [SpecialName]
    public PreciseRect Bounds()
    {
        if (this.transformedOwnerBounds.IsNegative())
        {
            this.transformedOwnerBounds = this.geometry.TransformBounds(in this.stroke, this.apply, this.ownerBounds, 0.25);
        }

        return this.transformedOwnerBounds;
    }

    /// <summary>
    /// Returns the geometry matrix when apply is false and identity otherwise.
    /// </summary>
    [SpecialName]
    public Matrix3x2 Transform()
    {
        if (!this.apply)
        {
            return this.geometry.GetMatrix();
        }

        return Matrix3x2.Identity;
    }
}
