/*
 * Encodes an image to a stream by picking a writer from the color mode and sample depth. Grayscale
 * and Rgb use the 8-bit writer when the depth is Byte and the 16-bit writer otherwise. Any other
 * color mode goes to WriteColor whatever the depth.
 */
using System;
using System.Buffers;
using System.IO;

internal sealed partial class ImageEncoder {
    private static readonly StandardFormat NumberFormat = StandardFormat.Parse(StringTable.GetLabel(-535600462));
    public static void Encode<TPixel>(Configuration configuration, Stream stream, PixelImage<TPixel> image, ColorMode colorMode, SampleDepth depth)
    where TPixel : unmanaged, IPixel<TPixel> {
        if (colorMode == ColorMode.Grayscale) {
            if (depth == SampleDepth.Byte) {
                WriteGrayscale8<TPixel>(configuration, stream, image);
            }
            else {
                WriteGrayscale16<TPixel>(configuration, stream, image);
            }
        }
        else if (colorMode == ColorMode.Rgb) {
            if (depth == SampleDepth.Byte) {
                WriteRgb8<TPixel>(configuration, stream, image);
            }
            else {
                WriteRgb16<TPixel>(configuration, stream, image);
            }
        }
        else {
            WriteColor<TPixel>(configuration, stream, image);
        }
        // After whichever writer ran, one byte of value 32 follows the pixel data.
        stream.WriteByte(32);
    }
}
