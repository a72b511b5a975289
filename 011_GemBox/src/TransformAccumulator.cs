/*
 * Provides the combined bounds of a set of geometries, an identity matrix, and an Invalidate that
 * does nothing. GetBounds computes the union lazily and caches it. Because emptiness is the cache
 * test, an empty union is recomputed on every call. As this is a struct, each copy holds its own
 * cache, so filling it on a copy leaves the original empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

internal struct TransformAccumulator : ITransformProvider
{
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly IEnumerable<Geometry2> items;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Bounds bounds;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds3 cachedBounds;

	public TransformAccumulator(IEnumerable<Geometry2> items, in Bounds bounds)
	{
		this.items = items;
		this.bounds = bounds;
		cachedBounds = Bounds3.Empty;
	}

	public void Invalidate(bool value)
	{
	}

	public Bounds3 GetBounds()
	{
		if (cachedBounds.IsEmpty())
		{
			cachedBounds = Accumulate(items, in bounds);
		}
		return cachedBounds;
	}

	public Matrix3x2 Matrix()
	{
		return Matrix3x2.Identity;
	}

	private static Bounds3 Accumulate(IEnumerable<Geometry2> items, in Bounds bounds)
	{
		Bounds3 result = Bounds3.Empty;
		foreach (Geometry2 item in items)
		{
			item.GetVisibility(out bool? _, out bool? visible);
			// A null visibility counts as visible, so only an explicit false skips the item.
			if (visible != false)
			{
				result = result.Union(item.GetBounds(in bounds, true, 0.25));
			}
		}
		return result;
	}
}
