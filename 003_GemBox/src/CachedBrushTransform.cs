/*
 * Pairs a path with a pen and an optional clip region, and builds the stroke's clip region only
 * when it is first asked for. That region stays cached until SetEnabled switches between the
 * path's own transform and identity. Because the cache is dropped on every switch, GetClipRegion
 * and GetTransform follow the same choice.
 */
using System.Diagnostics;
using System.Numerics;

internal struct CachedBrushTransform : IDrawable {
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly PathGeometry path;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Pen pen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ClipRegion clip;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool useIdentityTransform;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ClipRegion cachedRegion;

	public CachedBrushTransform(PathGeometry
		path, in Pen pen, ClipRegion clip)
	{
		this.path = path;
		this.pen = pen;
		this.clip = clip;
		useIdentityTransform = true;
		cachedRegion = ClipRegion.Empty;
	}

	public CachedBrushTransform(PathGeometry path, in Pen pen)
		: this(path, in pen, ClipRegion.Empty)
	{
	}

	/// <summary>
	/// Keeps the identity flag equal to (!enabled || the path transform is identity). For example,
	/// enabling with a non-identity transform clears the flag. The cached region is dropped only
	/// when the flag actually flips.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		if (useIdentityTransform != (!enabled || path.GetTransform().IsIdentity))
		{
			useIdentityTransform = !useIdentityTransform;
			cachedRegion = ClipRegion.Empty;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ClipRegion GetClipRegion()
	{
		// An empty region marks the cache as not yet built, so a stroke region that comes back
		// empty is rebuilt on every call.
		if (cachedRegion.IsEmpty())
		{
			cachedRegion = path.CreateStrokeRegion(in
				pen, useIdentityTransform, clip, 0.25);
		}
		return cachedRegion;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Matrix3x2 GetTransform()
	{
		if (!useIdentityTransform)
		{
			return path.GetTransform();
		}
		return Matrix3x2.Identity;
	}
}
