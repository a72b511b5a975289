/*
 * Picks one of five private encoding helpers from the requested color type and bit depth and
 * forwards the image, destination stream and chunk to it unchanged.
 */
using System.IO;

namespace GemBox.Document
{
    internal sealed partial class PngWriter
    {
        public PngWriter()
        {
        }

        #region internal static methods

        public static void WriteImage<TPixel>(ExecutionSettings image,
                                              Stream destination,
                                              Chunk<TPixel> pngChunk,
                                              ColorType colorType,
                                              BitDepth bitDepth)
            where TPixel : unmanaged, IPixel<TPixel>
        {
            // Grayscale and Rgb each split on whether bitDepth is Byte. Every other color type
            // goes to abcr whatever the bit depth.
            if (colorType == ColorType.Grayscale)
            {
                if (bitDepth == BitDepth.Byte)
                    abcn<TPixel>(image, destination, pngChunk);
                else
                    abco<TPixel>(image, destination, pngChunk);
            }
            else if (colorType == ColorType.Rgb)
            {
                if (bitDepth == BitDepth.Byte)
                    abcp<TPixel>(image, destination, pngChunk);
                else
                    abcq<TPixel>(image, destination, pngChunk);
            }
            else
                abcr<TPixel>(image, destination, pngChunk);
        }

        #endregion
    }
}
