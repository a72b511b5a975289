/// <summary>
/// Creates each frame by constructing a CachedResolver from the given settings, image and flag.
/// </summary>
internal sealed class FrameFactory : FrameFactoryBase
{
	public IFrame<TPixel> CreateFrame<TPixel>(ExecutionSettings settings, Image<TPixel> image, bool flag) where TPixel : unmanaged, IPixel<TPixel>
	{
		return new CachedResolver<TPixel>(settings, image, flag);
	}
}
