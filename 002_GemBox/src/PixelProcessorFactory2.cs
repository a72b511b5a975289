/*
 * Maps a photometric interpretation and a sample depth to one processor type. Every branch passes
 * on the same source, memory pool, cache and tag builder, and only the palette processor also
 * receives the transform and the bit depth.
 */
#nullable disable
/// <summary>
/// Chooses the pixel processor for an image's photometric interpretation.
/// </summary>
internal static class PixelProcessorFactory2
{
    public static PixelProcessor3<TPixel> CreatePixelProcessor<TPixel>(PhotometricInterpretation? format, ImageSource4<TPixel> source, AffineMatrix transform, MemoryPoolBase memoryPool, ImageCache cache, ImageTagBuilder tagBuilder, int bitsPerSample) where TPixel : unmanaged, IPixel<TPixel>
    {
        switch (format)
        {
        case PhotometricInterpretation.WhiteIsZero:
        case PhotometricInterpretation.BlackIsZero:
            {
                // Both grayscale interpretations share this branch: 1 bit per sample selects the
                // gray processor, and any other depth, such as 8, uses the RGB processor.
                return bitsPerSample == 1 ? new GrayProcessor<TPixel>(source, memoryPool, cache, tagBuilder) : (PixelProcessor3<TPixel>)new RgbProcessor<TPixel>(source, memoryPool, cache, tagBuilder);
            }
        case PhotometricInterpretation.PaletteColor:
            {
                return new PaletteProcessor<TPixel>(source, transform, memoryPool, cache, tagBuilder, bitsPerSample);
            }
        // A null interpretation also ends up here.
        default:
            {
                return new DefaultProcessor<TPixel>(source, memoryPool, cache, tagBuilder);
            }
        }
    }
}
#nullable restore
