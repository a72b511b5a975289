/// <summary>
/// Shape geometry that creates its guide collection on first request and reuses it afterwards; the
/// collection is bound to this geometry through the ShapeGeometryData guide getter and setter.
/// </summary>
internal sealed class GuideShapeGeometry : GemBox.Presentation.ShapeGeometry {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private GemBox.Presentation.GeometryGuideCollection guides;

	internal GuideShapeGeometry(hxm data)
		: base(data)
	{
	}

	public GemBox.Presentation.GeometryGuideCollection GetGuides()
	{
		return guides ?? (guides = new GemBox.Presentation.GeometryGuideCollection(this, GemBox.Presentation.ShapeGeometryData.GuidesGet, GemBox.Presentation.ShapeGeometryData.GuidesSet));
	}
}
