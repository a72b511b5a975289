/// <summary>
/// Captures a paint context's drawing options for a frame processor. It derives a brush-based key
/// and keeps its own copy of the options. It can also test whether a value is an opaque solid
/// brush.
/// </summary>
internal sealed class FilterMaskBuilder<TPixel> : ProcessorBase2<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	private readonly PaintContext options;
	private readonly DrawOptions maskValue;
	private readonly ProcessingOptions maskKey;

	#region Constructors and destructors

	public FilterMaskBuilder(ImageCache cache, PaintContext context, ImageFrame<TPixel> frame, ProcessingOptions processingOptions)
		: base(cache, frame, processingOptions) {
		// Without draw options, both mask fields stay null.
		DrawOptions drawOptions = context.Options();
		if (drawOptions != null) {
			maskKey = ProcessingOptions.FromBrush(drawOptions.GetBrush());
			maskValue = drawOptions.Clone();
		}
		options = context;
	}

	#endregion

	#region Public and protected members

	private static bool TryGetOpaqueBrush(EncoderOptions2 encoderOptions, Equatable value, out BrushWrapper brush) {
		brush = value as BrushWrapper;
		if (brush == null)
			return false;
		return SolidFillChecks.IsOpaqueSolid(encoderOptions, brush.GetColor());
	}

	#endregion
}
