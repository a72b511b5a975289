/*
 * Axis-aligned box kept as a center and a half-size, with Bounds built on demand. The constructor
 * sets the cache to Bounds.kex, and the getter rebuilds it whenever kfm() is true. Transform is
 * always the identity, and SetDirtyFlag does nothing.
 */
using System.Diagnostics;
using System.Numerics;

internal struct BoundsBox : BoundsProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly Vector2 center;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly DoubleSize halfSize;
	
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Bounds cachedBounds;

	public BoundsBox(Vector2 a, DoubleSize b)
	{
		center = a;
		halfSize = b;
		cachedBounds = Bounds.kex;
	}

	internal Bounds GetCachedBounds() => cachedBounds;

	/// <summary>
	/// Example: center (10, 5) with akxy() 3 and akya() 2 gives Bounds(7, 3, 6, 4), which is the
	/// center minus the half-size followed by twice each half-size.
	/// </summary>
	internal static Bounds ComputeBounds(
		Vector2 a,
		DoubleSize b) => new Bounds(
			a.X - b.akxy(),
			a.Y - b.akya(),
			b.akxy() * 2,
			b.akya() * 2);

	public void SetDirtyFlag(bool a) { }

	public Bounds Bounds
	{
		get
		{
			if (cachedBounds.kfm())
				cachedBounds = ComputeBounds(center, halfSize);

			return cachedBounds;
		}
	}

	public Matrix3x2 Transform => Matrix3x2.Identity;
}
