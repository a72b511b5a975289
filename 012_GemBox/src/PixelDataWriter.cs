/*
 * Picks a write routine by color space and sample type. Grayscale and RGB each split on whether
 * the samples are bytes, and any other color space goes to a single routine.
 */
using System.IO;

internal sealed partial class PixelDataWriter
{
public static void WritePixels<TPixel>(RenderContext context, Stream stream, CommandList<TPixel> pixels, bge colorSpace, emk sampleType) where TPixel : unmanaged, IElement<TPixel>
{
if (colorSpace == bge.Grayscale) {
if (sampleType == emk.Byte)
xtj<TPixel>(context, stream, pixels);
else
xtk<TPixel>(context, stream, pixels);
} else if (colorSpace == bge.Rgb) {
if (sampleType == emk.Byte)
xtl<TPixel>(context, stream, pixels);
else
xtm<TPixel>(context, stream, pixels);
} else
xtn<TPixel>(context, stream, pixels);
}
}
