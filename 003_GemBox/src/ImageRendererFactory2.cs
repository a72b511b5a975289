/// <summary>
/// Keeps an ExecutionContext next to a StyleBase built from StyleFactory.bguz, and creates an izc
/// quantizer that receives this factory along with the configuration, frame and options.
/// </summary>
internal sealed class ImageRendererFactory2 : StyleBase
{
    private readonly ExecutionContext configuration;

    public ImageRendererFactory2(ExecutionContext a)
        : base(StyleFactory.bguz()) =>
        configuration = a;

    public ExecutionContext GetConfiguration() => configuration;

    public override IQuantizer<TPixel> CreateRenderer<TPixel>(Configuration a, ImageFrame<TPixel> b, RenderOptions c) => new izc<TPixel>(a, this, b, c);
}
