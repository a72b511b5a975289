/*
 * Builds the transformed glyph geometry and its bounds on the first GetBounds call and caches
 * both. When the font's outline pen is stroked, the bounds are those of the stroke, using a width
 * of 0.01 times the em size, for example 10 for an em size of 1000. GetTransform returns identity
 * because the transform is already applied to the geometry. This is a mutable struct, so the cache
 * lives only in the copy that called GetBounds.
 */
using System.Diagnostics;
using System.Numerics;

internal struct TransformedPathSource : ITransformProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphPositions glyphs;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Geometry2 geometry;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds3 bounds;

	public TransformedPathSource(in GlyphPositions glyphs, in Matrix3x2 transform)
	{
		geometry = null;
		this.glyphs = glyphs;
		this.transform = transform;
		bounds = Bounds3.Empty;
	}

	internal Geometry2 GetCachedPath() => geometry;

	public void SetVisible(bool visible)
	{
	}

	public Bounds3 GetBounds()
	{
		// Empty bounds act as the "not computed" mark, so geometry whose bounds come out empty is
		// measured again on every call; the geometry itself stays cached.
		if (bounds.IsEmpty())
		{
			if (geometry == null)
				geometry = glyphs.CreateGeometry(transform);

			if (!glyphs.Font.GetDescriptor().GetOutline().GetPen().IsStroked())
				bounds = geometry.GetBounds();
			else
			{
				var pen = new Bounds(NamedColors.Black, 0.01 * glyphs.Font.GetDescriptor().GetEmSize(), LineCap.Flat, LineJoin.Miter, 10d, default(ComponentVector));
				bounds = geometry.GetStrokedBounds(in pen, true, 0.25);
			}
		}

		return bounds;
	}

	public Matrix3x2 GetTransform() => Matrix3x2.Identity;
}
