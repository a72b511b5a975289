/// <summary>
/// Codec that passes the vivid colour matrix set to its base and keeps the encoder options. For
/// each frame it creates a FrameProcessor and hands itself in as the factory.
/// </summary>
internal sealed class FrameProcessorFactory : BaseCodec
{
    private readonly EncoderOptions2 source;

    public FrameProcessorFactory(EncoderOptions2 source) : base(ColorMatrices.GetVivid())
    {
        this.source = source;
    }

    public EncoderOptions2 GetSource()
    {
        return source;
    }

    public override FrameRenderer2<TPixel> CreateRenderer<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
    {
        return new FrameProcessor<TPixel>(cache, this, frame, options);
    }
}
