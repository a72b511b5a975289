/// <summary>
/// Picks a strip writer for TPixel from an optional color type and the sample bit depth. A color
/// type whose ushort value is at most 1 gets GrayscaleBuffer at 1 bit per sample and SpanEncoder
/// otherwise. PaletteColor gets PaletteBuffer, the only writer given settings and bitsPerSample.
/// Any other color type, or none, gets RgbaBuffer.
/// </summary>
internal static class PixelBufferFactory {
    public static StripWriter<TPixel> CreateBuffer<TPixel>(System.Nullable<ImageCursor> colorType, CommandList<TPixel> commands, ParticleSettings settings, MemoryAllocatorBase allocator, RenderContext context, TagDirectory tags, int bitsPerSample) where TPixel : unmanaged, IElement<TPixel> {
        if (colorType.HasValue) {
            ImageCursor value = colorType.GetValueOrDefault();
            if ((ushort)value <= 1) {
                if (bitsPerSample == 1) {
                    return new GrayscaleBuffer<TPixel>(commands, allocator, context, tags);
                }

                return new SpanEncoder<TPixel>(commands, allocator, context, tags);
            }

            if (value == ImageCursor.PaletteColor) {
                return new PaletteBuffer<TPixel>(commands, settings, allocator, context, tags, bitsPerSample);
            }
        }

        return new RgbaBuffer<TPixel>(commands, allocator, context, tags);
    }
}
