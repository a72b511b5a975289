sealed partial class ProcessorFactory3 : ImageFilter
{
    readonly bool ownsResources;

    public ProcessorFactory3(SpacingValue anchor, bool isVml)
    {
        source = anchor;
        // The isVml argument is kept unchanged as ownsResources.
        ownsResources = isVml;
    }

    public SpacingValue GetSource()
    {
        return source;
    }

    public bool GetOwnsResources()
    {
        return ownsResources;
    }

    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings configuration, Image<TPixel> task, Context parentCancellationTokenSource) where TPixel : unmanaged, IPixel<TPixel>
    {
        // Each call returns a new PixelProcessor bound to this factory and the given image;
        // nothing is cached between calls.
        return new PixelProcessor<TPixel>(configuration, this, task, parentCancellationTokenSource);
    }
}
