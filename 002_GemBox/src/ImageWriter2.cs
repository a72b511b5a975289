/*
 * Picks one of five writers from colorMode and sampleFormat. Grayscale and RGB each split into a
 * Byte writer and a writer for every other sample format. Any other color mode goes to bcnn,
 * whatever the sample format is.
 */
using System.IO;

internal sealed partial class ImageWriter2
{
    #region Constructors/Destructors

    public ImageWriter2()
    {
    }

    #endregion
    #region Methods

    public static void WriteImage<TPixel>(
        ImageCache cache,
        Stream stream,
        ImageSource4<TPixel> source,
        ColorMode colorMode,
        SampleFormat sampleFormat)
        where TPixel : unmanaged, IPixel<TPixel>
    {
        if (colorMode == ColorMode.Grayscale)
        {
            if (sampleFormat == SampleFormat.Byte)
                ImageWriter2.bcnj(cache, stream, source);
            else
                ImageWriter2.bcnk(cache, stream, source);
        }
        else if (colorMode == ColorMode.Rgb)
        {
            if (sampleFormat == SampleFormat.Byte)
                ImageWriter2.bcnl(cache, stream, source);
            else
                ImageWriter2.bcnm(cache, stream, source);
        }
        else
            ImageWriter2.bcnn(cache, stream, source);
    }

    #endregion
}
