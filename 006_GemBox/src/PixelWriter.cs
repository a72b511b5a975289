/*
 * Writes one chunk of pixels to a stream. Color type and bit depth choose a grayscale or RGB
 * writer, and every other color type goes to WriteOther.
 */
using System.Buffers;
using System.IO;

internal sealed partial class PixelWriter {
  private static readonly StandardFormat numberFormat = StandardFormat.Parse(ResourceStrings.GetString(-1865223779));

  public PixelWriter() {}

  public static void WritePixels<TPixel>(
    ExecutionSettings settings,
    Stream stream,
    Chunk<TPixel> chunk,
    ColorType colorType,
    BitDepth bitDepth)
    where TPixel : unmanaged, IPixel<TPixel>
  {
    if (colorType == ColorType.Grayscale)
    {
      // Any bit depth other than Byte takes the 16 path. The same holds for RGB below.
      if (bitDepth == BitDepth.Byte)
        PixelWriter.WriteGrayscale8<TPixel>(settings, stream, chunk);
      else
        PixelWriter.WriteGrayscale16<TPixel>(settings, stream, chunk);
    }
    else if (colorType == ColorType.Rgb)
    {
      if (bitDepth == BitDepth.Byte)
        PixelWriter.WriteRgb8<TPixel>(settings, stream, chunk);
      else
        PixelWriter.WriteRgb16<TPixel>(settings, stream, chunk);
    }
    else
      PixelWriter.WriteOther<TPixel>(settings, stream, chunk);
    // A single ASCII space (32) follows every chunk, whatever its color type.
    stream.WriteByte((byte) 32);
  }
}
