/*
 * Writes an image to a stream by picking a writer from the color mode and sample format, then
 * appends the single byte 32 after the pixel data.
 */
using System.Buffers;
using System.IO;

internal sealed partial class ImageWriter
{
    public ImageWriter()
    {
    }

    private static readonly StandardFormat numberFormat = StandardFormat.Parse(ResourceStrings.ResolveString(1898417177));

    public static void WriteImage<TPixel>(ImageCache cache, Stream stream, ImageSource4<TPixel> image, ColorMode colorMode, SampleFormat sampleFormat)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        if (colorMode == ColorMode.Grayscale)
        {
            // Only SampleFormat.Byte selects the 8-bit writers and every other sample format uses
            // the 16-bit ones; color modes other than Grayscale and Rgb go to WriteOther whatever
            // the sample format.
            if (sampleFormat == SampleFormat.Byte)
                WriteGrayscale8<TPixel>(cache, stream, image);
            else
                WriteGrayscale16<TPixel>(cache, stream, image);
        }
        else if (colorMode == ColorMode.Rgb)
        {
            if (sampleFormat == SampleFormat.Byte)
                WriteRgb8<TPixel>(cache, stream, image);
            else
                WriteRgb16<TPixel>(cache, stream, image);
        }
        else
        {
            WriteOther<TPixel>(cache, stream, image);
        }
        stream.WriteByte(32);
    }
}
