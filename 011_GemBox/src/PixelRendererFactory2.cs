internal sealed partial class PixelRendererFactory2 : ExpressionArg {
    /// <summary>
    /// Set once in the constructor and read through IsSmoothingEnabled.
    /// </summary>
    private readonly bool smoothingEnabled;
    public PixelRendererFactory2(PixelSource source, bool smoothingEnabled) {
        this.source = source;
        this.smoothingEnabled = smoothingEnabled;
    }
    public PixelSource GetSource() {
        return source;
    }
    public bool IsSmoothingEnabled() {
        return smoothingEnabled;
    }
    /// <summary>
    /// Each call builds a new PixelRenderer and passes it this factory, through which the renderer
    /// can reach the source and the smoothing flag.
    /// </summary>
    public ImageProcessor<TPixel> CreateRenderer<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds) where TPixel : unmanaged, IPixel<TPixel> {
        return new PixelRenderer<TPixel>(context, this, canvas, bounds);
    }
}
