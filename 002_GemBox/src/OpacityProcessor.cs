/// <summary>
/// Holds an opacity between 0 and 1, which is 0.5 by default, and passes itself, with the frame, to
/// the per-pixel-type processor it creates.
/// </summary>
internal sealed class OpacityProcessor : ContentOperator
{
    private readonly float opacity;

    public OpacityProcessor() : this(1F / 2) { }

    public OpacityProcessor(float opacity)
    {
        // Out-of-range values are rejected before being stored.
        Guard2.RequireInRange(opacity, 0f, 1f, ResourceStrings.ResolveString(1898407157));

        this.opacity = opacity;
    }

    public float GetOpacity() => opacity;

    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return new bio<TPixel>(cache, this, frame, options);
    }
}
