/*
 * Lets an encoder save a frame to a stream, passing default as the encoder's third argument.
 */
using System.IO;

static class ImageSaveExtensions
{
    public static void Save<TPixel>(this IImageEncoder a, ImageFrame<TPixel> b, Stream c)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        a.Encode(b, c, default);
    }
}
