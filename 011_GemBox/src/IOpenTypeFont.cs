/// <summary>
/// Font view whose glyph queries all take a glyph index and a size, and return contours, outlines
/// or horizontal metrics.
/// </summary>
internal interface IOpenTypeFont : IImageCanvas, IGridMetrics, IGridSource
{
	dxk[] GetContours(int glyphIndex, int size);

	dxk[] GetOutline(int glyphIndex, int size);

	int GetAdvanceWidth(int glyphIndex, int size);

	int GetLeftSideBearing(int glyphIndex, int size);
}
