/*
 * Computes stroke bounds lazily for either a clip path or a glyph run under a transform. It starts
 * with Bounds.kex and computes the bounds only when bounds.kfm() reports them unset.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;

internal struct LazyTransform : BoundsProvider
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly GlyphRun2 glyphRun;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Matrix3x2 transform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Pen2 pen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly VectorPath? clipPath;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Bounds bounds;

	/// <summary>
	/// Has an empty body: the flag is ignored and cached bounds are kept.
	/// </summary>
	public void NotifyChanged(bool gdiHintingEnabled)
	{
	}

	public LazyTransform(in GlyphRun2 surface, in Matrix3x2 matrix, in Pen2 currentSize, VectorPath? clip = null)
	{
		glyphRun = surface;
		transform = matrix;
		pen = currentSize;
		clipPath = clip;
		bounds = Bounds.kex;
	}

	[SpecialName]
	public Bounds __n044dbd6a007ca3ed425dbef0()
	{
		// The cached value is written into this mutable struct. Calling the method on a copy
		// leaves the original uncomputed.
		if (bounds.kfm())
		{
			VectorPath path = clipPath;
			// A clip path takes priority. Without one, the glyph run's path under the stored
			// transform is used.
			if (path == null)
			{
				path = glyphRun.hlm(transform);
			}
			Pen2 constraints = pen.hyo(dys.ajtb);
			// Passes true and a tolerance of 0.25 for the stroke bounds calculation.
			bounds = path.GetStrokeBounds(in constraints, true, 0.25);
		}
		return bounds;
	}

	[SpecialName]
	public Matrix3x2 GetIdentityMatrix()
	{
		// Always returns the identity, not the stored transform.
		return Matrix3x2.Identity;
	}
}
