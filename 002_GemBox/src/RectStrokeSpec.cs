/*
 * Supplies the bounds of a rectangle stroked with a given thickness, under an identity transform;
 * visibility is ignored.
 */
using System.Diagnostics;
using System.Numerics;

internal struct RectStrokeSpec : BoundsProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PreciseRect rect;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly double thickness;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PreciseRect bounds;

	public RectStrokeSpec(in PreciseRect rect, double thickness)
	{
		this.rect = rect;
		this.thickness = thickness;
		bounds = PreciseRect.Invalid;
	}

	public void SetVisible(bool visible)
	{
	}

	public PreciseRect GetBounds()
	{
		// Computed once and cached: the rectangle is inflated by half the thickness, e.g. 1 for
		// thickness 2. Copies of this struct cache separately.
		if (bounds.IsNegative())
		{
			bounds = PreciseRect.Inflate(rect, thickness / 2d);
		}
		return bounds;
	}

	public Matrix3x2 GetTransform()
	{
		return Matrix3x2.Identity;
	}
}
