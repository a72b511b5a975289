/*
 * Describes a circle's drawable area: its clip region is the given region grown by half the width,
 * computed lazily and cached, and its transform is the identity.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct CircleGeometry : IDrawable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ClipRegion region;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double width;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ClipRegion cachedRegion;

	public CircleGeometry(in ClipRegion region, double width)
	{
		this.region = region;
		this.width = width;
		cachedRegion = ClipRegion.Empty;
	}

	public void SetEnabled(bool enabled)
	{
	}

	[SpecialName]
	public ClipRegion GetClipRegion()
	{
		// Empty means not yet computed; with width 4 the region grows by 2 per side. As this is a
		// struct, the cache persists only in the instance called.
		if (cachedRegion.IsEmpty())
		{
			cachedRegion = ClipRegion.Inflate(region, width / 2.0);
		}
		return cachedRegion;
	}

	[SpecialName]
	public Matrix3x2 GetTransform()
	{
		return Matrix3x2.Identity;
	}
}
