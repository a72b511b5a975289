/// <summary>
/// Carries encoder options, a brush and an opacity length. For each frame it creates a ShadingFill
/// processor that receives this factory, so the processor reads those settings through it.
/// </summary>
internal sealed class ImageProcessorFactory : ContentOperator {
    private readonly EncoderOptions2 options;
    private readonly Brush2 brush;
    private readonly LayoutLength opacity;
    /// <summary>
    /// Without an opacity argument, opacity becomes a LayoutLength converted from 0.
    /// </summary>
    public ImageProcessorFactory(EncoderOptions2 encoderOptions, Brush2 target) : this(encoderOptions, target, (LayoutLength)0f) {
    }
    internal ImageProcessorFactory(EncoderOptions2 encoderOptions, Brush2 target, LayoutLength opacityValue) {
        brush = target;
        opacity = opacityValue;
        options = encoderOptions;
    }
    public EncoderOptions2 GetSource() {
        return options;
    }
    public Brush2 GetTarget() {
        return brush;
    }
    internal LayoutLength GetOpacity() {
        return opacity;
    }
    /// <summary>
    /// Each call builds a new processor; nothing is cached.
    /// </summary>
    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions processingOptions) where TPixel : unmanaged, IPixel<TPixel> {
        return new ShadingFill<TPixel>(cache, this, frame, processingOptions);
    }
}
