/// <summary>
/// Pairs an EncoderOptions2 with a Brush2, stored in the base class's colorModel field, plus
/// optional fill and stroke LayoutLength values. CreateRenderer hands this object to a new
/// FillRenderer for each frame together with the cache and target format.
/// </summary>
internal sealed class RenderFactory : ContentOperator
{
    private readonly EncoderOptions2 source;
    private readonly LayoutLength fillPaint;
    private readonly LayoutLength strokePaint;

    /// <summary>
    /// This constructor leaves fillPaint and strokePaint at their default values.
    /// </summary>
    public RenderFactory(EncoderOptions2 alpha, Brush2 region)
    {
        colorModel = region;
        source = alpha;
    }

    internal RenderFactory(EncoderOptions2 alpha, Brush2 region, LayoutLength fillPaint, LayoutLength strokePaint)
    {
        colorModel = region;
        this.fillPaint = fillPaint;
        this.strokePaint = strokePaint;
        source = alpha;
    }

    public EncoderOptions2 GetSource()
    {
        return source;
    }

    public Brush2 GetColorModel()
    {
        return colorModel;
    }

    internal LayoutLength GetFillPaint()
    {
        return fillPaint;
    }

    internal LayoutLength GetStrokePaint()
    {
        return strokePaint;
    }

    public FrameRenderer2<TPixel> CreateRenderer<TPixel>(ImageCache process, ImageFrame<TPixel> context,
        ProcessingOptions currentRenderTargetFormat) where TPixel : unmanaged, IPixel<TPixel>
    {
        return new FillRenderer<TPixel>(process, this, context, currentRenderTargetFormat);
    }
}
