internal sealed partial class PatternBrush3<TPixel> : GradientSourceBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	/// <summary>
	/// The fill brush and a clone of the pattern's brush are made only when the pattern has a
	/// brush; otherwise both stay unset.
	/// </summary>
	public PatternBrush3(ExecutionSettings settings, PatternFill pattern, Image<TPixel> image, Context context) : base(settings, image, context) {
	    Brush3 brush = pattern.GetBrush();
	    if (brush != null) {
		fillBrush = Context.CreateBrush(brush.GetFillBrush());
		this.brush = brush.Clone();
	    }
	    this.pattern = pattern;
	}
	/// <summary>
	/// True only for a FloatBufferProcessor whose anchor equals the given one.
	/// </summary>
	private static bool TryGetProcessor(Anchor anchor, Fill fill, out FloatBufferProcessor processor) {
	    processor = fill as FloatBufferProcessor;
	    if (processor == null) {
		return false;
	    }
	    return AnchorComparer.AreEqual(anchor, processor.GetAnchor());
	}
}
