/// <summary>
/// Path segment holding a deferred geometry source plus a brush and a pen; each Evaluate call hands
/// these, with the base style, render options and image size, to a new ClipPathPainter.
/// </summary>
internal class ShadingFactory : PathSegment3
{
	/// <summary>
	/// Passed on without being invoked; it can be replaced through SetShadingSource, while the
	/// brush and pen stay fixed.
	/// </summary>
	private System.Func<ShapeGeometry> shadingSource;

	private readonly Brush3 fillOptions;

	private readonly Pen colorOptions;

	public ShadingFactory(bool a, AnchorOffset b, AnchorOffset c, double d, double e, HyperlinkTarget f, System.Func<ShapeGeometry> g, Brush3 h, Pen i)
		: base(a, b, c, d, e, f)
	{
		SetShadingSource(g);
		fillOptions = h;
		colorOptions = i;
	}

	public System.Func<ShapeGeometry> GetShadingSource()
	{
		return shadingSource;
	}

	public void SetShadingSource(System.Func<ShapeGeometry> a)
	{
		shadingSource = a;
	}

	public Brush3 GetFillOptions()
	{
		return fillOptions;
	}

	public Pen GetColorOptions()
	{
		return colorOptions;
	}

	public override ShapePainter Evaluate(RenderOptions2 a, NameRegistry b, ImageSize c)
	{
		return new ClipPathPainter(GetShadingSource(), GetFillOptions(), GetColorOptions(), GetStyle(), a, c);
	}
}
