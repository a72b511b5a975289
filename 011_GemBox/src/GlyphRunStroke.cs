/*
 * Supplies layout data for a glyph run placed at an origin: the transform is always identity, and
 * the bounds are measured from the glyph positions on first request. A null metrics provider falls
 * back to DefaultOptions.awkq.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct GlyphRunStroke : ITransformProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphPositions glyphs;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Vector2 origin;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly IMetricsProvider metrics;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds3 bounds;

	public GlyphRunStroke(in GlyphPositions glyphs, Vector2 origin, IMetricsProvider metrics)
	{
		this.glyphs = glyphs;
		this.origin = origin;
		this.metrics = metrics;
		bounds = Bounds3.caki;
	}

	/// <summary>
	/// The visibility flag is ignored.
	/// </summary>
	public void SetVisible(bool visible)
	{
	}

	[SpecialName]
	public Bounds3 GetBounds()
	{
		// The bounds start as Bounds3.caki and are measured only while cakw() holds. Because this
		// is a struct, the stored result stays in this copy only.
		if (bounds.cakw())
		{
			bounds = glyphs.anhj(origin, metrics ?? DefaultOptions.awkq);
		}
		return bounds;
	}

	[SpecialName]
	public Matrix3x2 GetTransform()
	{
		return Matrix3x2.Identity;
	}
}
