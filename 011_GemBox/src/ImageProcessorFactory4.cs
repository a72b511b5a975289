/// <summary>
/// Matrix effect on the technicolor color matrix that keeps its RenderSettings and gives itself,
/// with the context, canvas and bounds, to a new ConfiguredProcessor per pixel type.
/// </summary>
internal sealed class ImageProcessorFactory4 : MatrixEffect
{
    private readonly RenderSettings settings;

    public ImageProcessorFactory4(RenderSettings settings)
        : base(ColorMatrices.GetTechnicolor()) =>
        this.settings = settings;

    public RenderSettings GetConfiguration() => settings;

    public override ImageProcessor<TPixel> CreateImageProcessor<TPixel>(RenderContext2 context, Canvas3<TPixel> canvas, BoxRect bounds)
        => new ConfiguredProcessor<TPixel>(context, this, canvas, bounds);
}
