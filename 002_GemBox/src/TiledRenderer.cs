/// <summary>
/// Image filter that validates a SourceImage and a requested size. It stores the width, height and
/// processing options returned by TileLayout.Compute, and CreateRenderer builds a TileProcessor for
/// each frame from this object and the frame's context.
/// </summary>
internal sealed class TiledRenderer : ImageFilterBase
{
    private readonly int width;
    private readonly int height;
    private readonly ProcessingOptions colorProfile;
    private readonly SourceImage image;

    public TiledRenderer(SourceImage image, ColorSpace3 size)
    {
        // The image and its pixel operation must be non-null, and the operation must pass
        // RequireValueType. Guard2 rejects bad input before any field is set.
        Guard2.RequireNotNull<SourceImage>(image, ResourceStrings.ResolveString(1898441139));
        Guard2.RequireNotNull<IPixelOperation>(image.GetOperation(), ResourceStrings.ResolveString(1898387719));
        Guard2.RequireValueType<IPixelOperation>(image.GetOperation(), ResourceStrings.ResolveString(1898387719));
        // The stored width and height come from the size TileLayout.Compute returns, not directly
        // from the size argument.
        var tuple = TileLayout.Compute(size, image);
        ColorSpace3 size2 = tuple.Item1;
        ProcessingOptions options = tuple.Item2;
        this.image = image;
        width = size2.GetWidth();
        height = size2.GetHeight();
        colorProfile = options;
    }

    public int GetWidth()
    {
        return width;
    }

    public int GetHeight()
    {
        return height;
    }

    public ProcessingOptions GetColorProfile()
    {
        return colorProfile;
    }

    public SourceImage GetImage()
    {
        return image;
    }

    public override ImageProcessor2<TPixel> CreateRenderer<TPixel>(ImageCache process, ImageFrame<TPixel> context, ProcessingOptions currentRenderTargetFormat)
    {
        return new TileProcessor<TPixel>(process, this, context, currentRenderTargetFormat);
    }
}
