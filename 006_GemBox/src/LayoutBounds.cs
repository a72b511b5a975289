/// <summary>
/// Axis-aligned bounds of a shape described by a centre point and a radius size. The bounds are
/// computed on first request and cached. The matrix is always the identity, and SetFlag has no
/// effect.
/// </summary>
internal struct LayoutBounds : IBounded
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Vector2 center;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly SizeD radius;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Bounds bounds;

	public Bounds GetBounds()
	{
		// Bounds start as Bounds.baho, and baic decides whether to recompute. Because this is a
		// struct, the cache is written only to the copy the call runs on.
		if (bounds.baic())
		{
			bounds = ComputeBounds(center, radius);
		}
		return bounds;
	}

	public void SetFlag(bool value)
	{
	}

	public System.Numerics.Matrix3x2 GetMatrix()
	{
		return System.Numerics.Matrix3x2.Identity;
	}

	internal Bounds GetCachedBounds()
	{
		return bounds;
	}

	internal static Bounds ComputeBounds(System.Numerics.Vector2 center, SizeD radius)
	{
		// For example, centre (10, 20) with radius (3, 4) gives x 7, y 16, width 6 and height 8.
		return new Bounds(center.X - radius.anzz(), center.Y - radius.aoab(), radius.anzz() * 2.0, radius.aoab() * 2.0);
	}

	public LayoutBounds(System.Numerics.Vector2 center, SizeD radius)
	{
		this.center = center;
		this.radius = radius;
		bounds = Bounds.baho;
	}
}
