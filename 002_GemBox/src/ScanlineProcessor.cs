internal sealed partial class ScanlineProcessor<TPixel> : ImageProcessorBase<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
	/// <summary>
	/// Before the base render runs, attaches to the source image a render factory built from the
	/// factory's options and a brush shared by all instances, together with the cache and the
	/// options.
	/// </summary>
	public ScanlineProcessor(ImageCache cache, PixelProcessorFactory factory, ImageFrame<TPixel> source, ProcessingOptions options) : base(cache, factory, source, options) {
		this.factory = factory;
	}
	static ScanlineProcessor() {
		brush = Brush2.FromRange(0, 10, 0, 255);
	}
	protected override void Render() {
		PointExtensions.Attach(new RenderFactory(factory.GetOptions(), brush), Cache, SourceImage, GetProcessingOptions());
		base.Render();
	}
}
