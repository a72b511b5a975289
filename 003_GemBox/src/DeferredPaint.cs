/// <summary>
/// Drawable that holds a glyph run, its transform, a pen and an optional ready-made path, and
/// builds its clip region only when first asked. The region is cached in the struct's own clip
/// field, so each copy of the struct keeps a separate cache and may build the region again.
/// </summary>
internal struct DeferredPaint : IDrawable
{
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly GlyphRun3 glyphRun;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly System.Numerics.Matrix3x2 transform;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly Pen pen;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly PathGeometry path;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private ClipRegion clip;

	public DeferredPaint(in GlyphRun3 glyphRun, in System.Numerics.Matrix3x2 transform, in Pen pen, PathGeometry path = null)
	{
		this.glyphRun = glyphRun;
		this.transform = transform;
		this.pen = pen;
		this.path = path;
		clip = ClipRegion.zoh;
	}

	public void SetEnabled(bool enabled)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ClipRegion __n50eedc9c05c86273183d5958()
	{
		// clip starts as ClipRegion.zoh from the constructor. While zov() holds, the region is
		// built here from the stored path, or, when there is none, from the glyph run converted
		// with the stored transform.
		if (clip.zov())
		{
			ref DeferredPaint reference = ref this;
			PathGeometry obj = path;
			if (obj == null)
			{
				obj = glyphRun.ToPath(transform);
			}
			Pen a = pen.cleq(BorderColor.bzkb);
			reference.clip = obj.dcbb(in a, true, 0.25);
		}
		return clip;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Numerics.Matrix3x2 GetTransform()
	{
		return System.Numerics.Matrix3x2.Identity;
	}
}
