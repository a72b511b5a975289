internal sealed partial class PixelProcessorFactory : DrawingProcessorBase, Operation
{
	/// <summary>
	/// Glyph run supplied at construction and kept for the object's lifetime.
	/// </summary>
	private readonly GlyphRun3 glyphs;

	private readonly OutlineOptions outline;

	/// <summary>
	/// The base receives an empty string as its third argument.
	/// </summary>
	public PixelProcessorFactory(Chart2 chart, DrawingOptions options, in GlyphRun3 glyphs, Brush brush, ShapeBase2 shape, OutlineOptions outline,
		Canvas canvas = null) : base(chart, options, string.Empty, brush, shape, canvas)
	{
		this.glyphs = glyphs;
		this.outline = outline;
	}

	/// <summary>
	/// Each call builds a new PixelProcessor for the requested pixel type, passing this factory
	/// along with the frame and render options.
	/// </summary>
	IQuantizer<TPixel> Operation.CreatePixelProcessor<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions renderOptions)
	{
		return new PixelProcessor<TPixel>(configuration, this, frame, renderOptions);
	}
}
