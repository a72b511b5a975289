/// <summary>
/// Builds renderers for the factory: CreateRenderer returns a SparseMatrixKernel over the given
/// image and shape bounds, passing along the width, transparency flag and intensity kept by the
/// base class.
/// </summary>
internal sealed class ImageRendererFactory : RendererFactoryBase
{
    public ImageRendererFactory(int width, bool transparency, int intensity) : base(width, transparency, intensity)
    {
    }

    public override ImageProcessor<TPixel> CreateRenderer<TPixel>(RenderContext2 context, Canvas3<TPixel> image, BoxRect shapeData)
        => new SparseMatrixKernel<TPixel>(context, GetWidth(), HasTransparency(), GetIntensity(), image, shapeData);
}
