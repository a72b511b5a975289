/// <summary>
/// Pairs an anchor with options and builds a ScaledBlendPass for each image, handing it this
/// factory.
/// </summary>
internal sealed class DrawingFactory : ImageFilter {
	private readonly Anchor anchor;
	public DrawingFactory(Anchor anchor, Color2 options) {
		// The options go into the inherited field cbvv, which GetOptions reads back.
		cbvv = options;
		this.anchor = anchor;
	}
	public Anchor GetContext() => anchor;
	public Color2 GetOptions() => cbvv;
	public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel> => new ScaledBlendPass<TPixel>(settings, this, image, context);
}
