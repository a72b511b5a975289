/*
 * Supplies a transform and bounds for a geometry, using either the geometry's own transform or the
 * identity. Bounds are computed on the first request and cached until SetIdentity changes the
 * mode. As a struct, each copy carries its own cache.
 */
using System.Diagnostics;
using System.Numerics;

internal struct LazyTransform : ITransformProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Geometry2 geometry;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Bounds bounds;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Bounds3 clip;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool identity;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds3 cachedBounds;

	public LazyTransform(Geometry2 geometry, in Bounds bounds, Bounds3 clip)
	{
		this.geometry = geometry;
		this.bounds = bounds;
		this.clip = clip;
		identity = true;
		cachedBounds = Bounds3.Empty;
	}

	public LazyTransform(Geometry2 geometry, in Bounds bounds) : this(geometry, in bounds, Bounds3.Empty)
	{
	}

	public void SetIdentity(bool value)
	{
		// Identity mode becomes true when value is false or when the geometry's transform is
		// already identity. For example, SetIdentity(true) with a non-identity transform switches
		// to the geometry's transform.
		if (identity != (!value || geometry.GetTransform().IsIdentity))
		{
			identity = !identity;
			cachedBounds = Bounds3.Empty;
		}
	}

	public Bounds3 GetBounds()
	{
		// An empty result is not kept, so it is computed again on the next call.
		if (cachedBounds.IsEmpty())
			cachedBounds = geometry.ComputeBounds(in bounds, identity, clip, 0.25);
		return cachedBounds;
	}

	public Matrix3x2 Transform()
	{
		if (!identity)
			return geometry.GetTransform();
		return Matrix3x2.Identity;
	}
}
