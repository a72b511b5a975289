/// <summary>
/// Stores a sigma and a radius and passes itself to a new DitherStage whenever a processor is
/// requested for a pixel type. A radius-only constructor derives sigma as radius / 3 (radius 9
/// gives sigma 3), while the sigma constructors derive the radius through cdw.xwp.
/// </summary>
internal sealed class GaussianBlurProcessor : IEffect
{
    private readonly float sigma;

    private readonly int size;

    public GaussianBlurProcessor()
        : this(3f, cdw.xwp(3f))
    {
    }

    public GaussianBlurProcessor(float sigma)
        : this(sigma, cdw.xwp(sigma))
    {
    }

    public GaussianBlurProcessor(int radius)
        : this((float)radius / 3f, radius)
    {
    }

    public GaussianBlurProcessor(float sigma, int radius)
    {
        this.sigma = sigma;
        size = radius;
    }

    public float GetSigma()
    {
        return sigma;
    }

    public int GetRadius()
    {
        return size;
    }

    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> source, Placement placement) where TPixel : unmanaged, IElement<TPixel>
    {
        return new DitherStage<TPixel>(context, this, source, placement);
    }
}
