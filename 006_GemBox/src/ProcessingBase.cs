/// <summary>
/// Image processor base that calls ImageHelpers.Prepare on the image before running the base
/// class's preparation.
/// </summary>
internal abstract class ProcessingBase<T0> : ImageProcessorBase<T0> where T0 : unmanaged, IPixel<T0>
{
	protected ProcessingBase(ExecutionSettings settings, Image<T0> image, Context context) : base(settings, image, context) { }

	protected override void PrepareDocument(Image<T0> image)
	{
		ImageHelpers.Prepare<T0>(image);
		base.PrepareDocument(image);
	}
}
