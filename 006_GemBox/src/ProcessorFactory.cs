/// <summary>
/// An image filter that carries dqh options and a keep-alpha flag. CreateProcessor builds a
/// MaxBlendPass for the requested pixel type and passes this filter to it along with the settings,
/// image and context.
/// </summary>
internal sealed class ProcessorFactory : ImageFilter {
    private readonly dqh options;

    private readonly bool keepAlpha;

    public ProcessorFactory(dqh options, bool keepAlpha) {
        this.options = options;
        this.keepAlpha = keepAlpha;
    }

    public dqh GetOptions() {
        return options;
    }

    public bool GetKeepAlpha() {
        return keepAlpha;
    }

    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel> {
        return new MaxBlendPass<TPixel>(settings, this, image, context);
    }
}
