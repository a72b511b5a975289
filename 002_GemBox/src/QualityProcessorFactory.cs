/// <summary>
/// Holds a quality level, 7 unless one is given, and creates a dbj&lt;TPixel&gt; frame processor
/// bound to this factory and to the given cache, frame and options.
/// </summary>
internal sealed class QualityProcessorFactory : ContentOperator {
    private readonly int quality;
    public QualityProcessorFactory(int quality) {
        this.quality = quality;
    }
    public QualityProcessorFactory() : this(7) {
    }
    public int GetQuality() {
        return quality;
    }
    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options) where TPixel : unmanaged, IPixel<TPixel> {
        return new dbj<TPixel>(cache, this, frame, options);
    }
}
