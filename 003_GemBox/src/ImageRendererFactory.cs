/*
 * Creates, for any unmanaged pixel type, an ImageRenderer2 over one image frame and returns it
 * through IQuantizer.
 */
#pragma warning disable 169
internal sealed class ImageRendererFactory : Operation
{
    public IQuantizer<TPixel> CreateRenderer<TPixel>(Configuration configuration, ImageFrame<TPixel> frame, RenderOptions options)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        return new ImageRenderer2<TPixel>(configuration, frame, options);
    }
}
#pragma warning restore 169
