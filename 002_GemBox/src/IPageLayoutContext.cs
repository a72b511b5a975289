using System.Collections.Generic;

/// <summary>
/// Serves as a base class for content containers.
/// </summary>
internal interface IPageLayoutContext {

	BoundingBoxBase GetPrimaryBrush();

	BoundingBoxBase GetSecondaryBrush();

	NameTable3 GetPen();

	IGeometryProcessor GetFont();

	bool IsVisible();

	RenderCommands CreateSurface(LayoutSource source);

	/// <summary>
	/// Accepts any IList, including arrays, whose Add and Remove throw because they are fixed size.
	/// </summary>
	void SetLayers(IList<RenderedItem> layers);
}
