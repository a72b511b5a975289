/// <summary>
/// A processing stage that runs FrameGuard.Check on every frame before the base class accumulates
/// it.
/// </summary>
internal abstract class AccumulatingStage<TPixel> : ProcessingStage<TPixel> where TPixel : unmanaged, IPixel<TPixel>
{
	protected AccumulatingStage(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) : base(cache, frame, options)
	{
	}

	protected override void Accumulate(ImageFrame<TPixel> frame)
	{
		FrameGuard.Check(frame);
		base.Accumulate(frame);
	}
}
