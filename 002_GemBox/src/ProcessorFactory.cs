/// <summary>
/// Holds a struct color converter and passes a copy of it, with the cache, frame and options, to
/// each new ImageProcessor it creates.
/// </summary>
internal sealed class ProcessorFactory<TConverter>(TConverter converter) : ContentOperator
    where TConverter : struct, IColorConverter
{
    public TConverter GetValue() => converter;

    public FrameRenderer2<TPixel> CreateProcessor<TPixel>(
        ImageCache cache, ImageFrame<TPixel> frame, ProcessingOptions options)
        where TPixel : unmanaged, IPixel<TPixel> =>

        new ImageProcessor<TConverter, TPixel>(cache, GetValue(), frame, options);
}
