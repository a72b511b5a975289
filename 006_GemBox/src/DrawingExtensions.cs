/// <summary>
/// Draw overloads on Canvas2 that all lead to the first one. That overload builds a Brush3 from the
/// clip rectangle's x, y, width and height, then passes it with the matrix, shape and format to
/// DrawingContextExtensions.oft. Overloads without a matrix take it from PaintHelper.bkmf of the
/// canvas. Fill overloads wrap the fill and transparency in a StrokeBrush, and Color2 overloads
/// wrap the color in a FloatBufferProcessor before reaching the Fill overloads.
/// </summary>
internal static class DrawingExtensions
{
	public static Canvas2 Draw(this Canvas2 renderAs, ViewTransform originalMatrix, TransformedShape tilingPatternFillParameters, FloatRect inclusiveDestinationClippingBounds, Brush3 format) {
        // Only the rectangle's four values go into the new Brush3; the caller's format is passed
        // to oft separately.
        Brush3 resolvedGraphicsStateData = new dje_zELD8G5YQVAJNXJ8C48BLA2U7VFAMWTA9SHUY76CLMH24TVZ_ejd(inclusiveDestinationClippingBounds.GetX(), inclusiveDestinationClippingBounds.GetY(), inclusiveDestinationClippingBounds.GetWidth(), inclusiveDestinationClippingBounds.GetHeight());

        return DrawingContextExtensions.oft(renderAs,
			originalMatrix,
			tilingPatternFillParameters,
			resolvedGraphicsStateData, format);
	}

	public static Canvas2 Draw(this Canvas2 renderAs, TransformedShape tilingPatternFillParameters, FloatRect inclusiveDestinationClippingBounds, Brush3 format) {
		return Draw(renderAs, PaintHelper.bkmf(renderAs), tilingPatternFillParameters, inclusiveDestinationClippingBounds, format);
	}

	public static Canvas2 Draw(this Canvas2 renderAs, ViewTransform originalMatrix, Fill tilingPattern, float transparency, FloatRect inclusiveDestinationClippingBounds, Brush3 format)
		=> Draw(renderAs, originalMatrix, new StrokeBrush(tilingPattern, transparency), inclusiveDestinationClippingBounds, format);

	/// <summary>
	/// Passes null instead of format, so any format given here does not reach oft.
	/// </summary>
	public static Canvas2 Draw(this Canvas2 renderAs, Fill tilingPattern, float transparency, FloatRect inclusiveDestinationClippingBounds, Brush3 format) => Draw(renderAs, new StrokeBrush(tilingPattern, transparency), inclusiveDestinationClippingBounds, null);

	/// <summary>
	/// Also passes null as format, so on this path the caller's format is not used.
	/// </summary>
	public static Canvas2 Draw(this Canvas2 renderAs, ViewTransform originalMatrix, Color2 shadingPattern, float transparency, FloatRect inclusiveDestinationClippingBounds, Brush3 format)
		=> Draw(renderAs, originalMatrix, new FloatBufferProcessor(shadingPattern), transparency, inclusiveDestinationClippingBounds, null);

	/// <summary>
	/// Forwards format to the Fill overload without a matrix, which then passes null. The format
	/// therefore ends up unused here too.
	/// </summary>
	public static Canvas2 Draw(this Canvas2 renderAs, Color2 shadingPattern, float transparency, FloatRect inclusiveDestinationClippingBounds, Brush3 format) => Draw(renderAs, new FloatBufferProcessor(shadingPattern), transparency, inclusiveDestinationClippingBounds, format);
}
