/// <summary>
/// Logger whose CreateProcessor wraps the cache, frame and enabled flag in a new RenderSurface of
/// that pixel type.
/// </summary>
internal sealed class DefaultLogger : Logger
{
  public DefaultLogger()
  {
  }
  public PixelProcessor<TPixel> CreateProcessor<TPixel>(ImageCache cache, ImageFrame<TPixel> frame, bool enabled) where TPixel : unmanaged, IPixel<TPixel>
  {
    return new RenderSurface<TPixel>(cache, frame, enabled);
  }
}
