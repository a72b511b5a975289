/*
 * Drawable box centred on a point, with size holding half the width and height. The bounds are
 * computed lazily into a mutable field that starts as ClipRegion.zoh; the transform is always
 * identity.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct ShapeBounds : IDrawable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 center;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ImageSize size;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ClipRegion bounds;

	public ShapeBounds(Vector2 center, ImageSize size)
	{
		this.center = center;
		this.size = size;
		bounds = ClipRegion.zoh;
	}

	internal ClipRegion GetCachedBounds()
	{
		return bounds;
	}

	internal static ClipRegion ComputeBounds(Vector2 center, ImageSize size)
	{
		// For example, centre (10,10) and size (3,2) give left 7, top 8, width 6 and height 4.
		return new ClipRegion(center.X - size.anzn(), center.Y - size.anzp(), size.anzn() * 2.0, size.anzp() * 2.0);
	}

	public void SetEnabled(bool enabled)
	{
	}

	[SpecialName]
	public ClipRegion __n50eedc9c05c86273183d5958()
	{
		// Recomputed while zov holds; since this is a struct, the cache persists only in the
		// instance this call runs on.
		if (bounds.zov())
		{
			bounds = ComputeBounds(center, size);
		}
		return bounds;
	}

	/// <summary>
	/// Gets the transformation matrix to apply after rendering.
	/// </summary>
	[SpecialName]
	public Matrix3x2 GetTransform()
	{
		return Matrix3x2.Identity;
	}
}
