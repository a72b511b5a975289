/*
 * Turns a System.Drawing Bitmap into per-channel integer sample planes and passes them to the
 * PaletteLookup base constructor, along with the image size and a per-format channel description.
 * TryWrap is the entry point: it accepts any object and builds a wrapper only for a Bitmap. The
 * three format helpers accept the same set of pixel formats, so any other format throws
 * ArgumentOutOfRangeException while the base arguments are computed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

internal sealed class BitmapImage : PaletteLookup
{
    /// <summary>
    /// Every base argument is computed from the bitmap before the base constructor runs, so an
    /// unsupported pixel format throws here and no instance is created.
    /// </summary>
    private BitmapImage(Bitmap bitmap)
        : base(
            bitmap.Width,
            bitmap.Height,
            GetSamplesPerPixel(bitmap.PixelFormat),
            GetBitsPerSample(bitmap.PixelFormat),
            GetIsSampleSigned(bitmap.PixelFormat),
            GetSamples(bitmap))
    { }

    /// <summary>
    /// A non-Bitmap input yields null instead of an exception, but a Bitmap with an unlisted pixel
    /// format still throws.
    /// </summary>
    internal static ChannelLayout TryWrap(object image)
    {
        if (image is Bitmap bitmap)
            return new BitmapImage(bitmap);

        return null;
    }

    #region Private Members

    /// <summary>
    /// Indexed and 16-bit grayscale formats give one channel and the RGB formats give three; alpha
    /// is not counted, even in the ARGB formats.
    /// </summary>
    private static int GetSamplesPerPixel(PixelFormat pixelFormat)
    {
        switch (pixelFormat)
        {
            case PixelFormat.Format1bppIndexed: // 0x00030101
            case PixelFormat.Format4bppIndexed: // 0x00030402
            case PixelFormat.Format8bppIndexed: // 0x00030803
            case PixelFormat.Format16bppGrayScale: // 0x00101004
                return 1;

            case PixelFormat.Format24bppRgb: // 0x00021808
            case PixelFormat.Format32bppRgb: // 0x00022009
            case PixelFormat.Format32bppPArgb: // 0x000E200B
            case PixelFormat.Format32bppArgb: // 0x0026200A
                return 3;

            default:
                throw new ArgumentOutOfRangeException(StringResources.GetString(1104291705));
        }
    }

    /// <summary>
    /// Every accepted format reports 8 bits, matching the 0–255 range of the Color components that
    /// GetSamples stores, whatever the format's bits per pixel.
    /// </summary>
    private static int GetBitsPerSample(PixelFormat pixelFormat)
    {
        switch (pixelFormat)
        {
            case PixelFormat.Format16bppGrayScale: // 0x00101004
                return 8;

            case PixelFormat.Format1bppIndexed: // 0x00030101
                return 8;

            case PixelFormat.Format4bppIndexed: // 0x00030402
                return 8;

            case PixelFormat.Format24bppRgb: // 0x00021808
            case PixelFormat.Format32bppRgb: // 0x00022009
            case PixelFormat.Format8bppIndexed: // 0x00030803
            case PixelFormat.Format32bppPArgb: // 0x000E200B
            case PixelFormat.Format32bppArgb: // 0x0026200A
                return 8;

            default:
                throw new ArgumentOutOfRangeException(StringResources.GetString(1104291682));
        }
    }

    /// <summary>
    /// There is one false entry per channel, so every sample is treated as unsigned.
    /// </summary>
    private static bool[] GetIsSampleSigned(PixelFormat pixelFormat)
    {
        return Enumerable.Repeat(
            false, // Value
            GetSamplesPerPixel(pixelFormat)).ToArray();
    }

    /// <summary>
    /// GetPixel returns a resolved Color even for indexed formats, and its components are stored in
    /// planar arrays, one per channel.
    /// </summary>
    private static int[][] GetSamples(Bitmap bitmap)
    {
        int width = bitmap.Width;
        int height = bitmap.Height;
        int samplesCount = GetSamplesPerPixel(bitmap.PixelFormat);

        var samples = new int[samplesCount][];
        for (int sample = 0; sample < samplesCount; sample++)
            samples[sample] = new int[width * height];

        // sampleI advances in row-major order, so pixel (x, y) lands at y * width + x; in a
        // 3-pixel-wide image, (2, 1) goes to index 5.
        for (int y = 0, sampleI = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                var color = bitmap.GetPixel(x, y);
                for (int sample = 0; sample < samplesCount; sample++)
                {
                    // Channel 0 takes red, 1 green and 2 blue; single-channel formats keep only
                    // the red component of each pixel.
                    samples[sample][sampleI] =
                        sample == 0 ? color.R : sample == 1 ? color.G : color.B;
                }

                sampleI++;
            }
        }

        return samples;
    }

    #endregion
}
