/// <summary>
/// Holds a ViewTransform and a Fill given at construction and exposes them through getters. Each
/// CreateProcessor call builds a new FrameProcessorImpl for the given settings, image and context,
/// and passes this factory along so the processor can reach both values.
/// </summary>
internal sealed class FrameProcessorFactory : ImageFilter
{
    private readonly Fill configuration;

    private readonly ViewTransform allocator;

    public FrameProcessorFactory(ViewTransform allocator, Fill configuration)
    {
        this.configuration = configuration;
        this.allocator = allocator;
    }
    public Fill GetConfiguration()
    {
        return configuration;
    }

    public ViewTransform GetAllocator()
    {
        return allocator;
    }

    /// <summary>
    /// Creates a frame processor for the given image.
    /// </summary>
    /// <typeparam name="TPixel">The pixel format.</typeparam>
    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new FrameProcessorImpl<TPixel>(settings, this, image, context);
    }
}
