/*
 * Blurs a 32-bit, four-byte-per-pixel image in place with a separable triangular kernel. A
 * horizontal pass reads from data into temp, a vertical pass reads temp into blur, and the result
 * is copied back over the source pixels. Each of the four bytes of a pixel is blurred
 * independently. The order of the passes matters: the vertical pass must read the finished
 * horizontal result, not the original data.
 */
using System;

internal sealed class BlurConverter : PixelConverter
{
    private readonly int blurRadius;

    /// <summary>
    /// The argument is divided by 9525, negatives clamp to 0, and the result is rounded half up,
    /// with a floor of 1. For example, 28575 gives radius 3, and 0 gives 1.
    /// </summary>
    public BlurConverter(int arcRadiusFromTopRightCorner)
    {
        double arcRadius = arcRadiusFromTopRightCorner / 9525d;
        arcRadius = Math.Max(0, arcRadius);

        blurRadius = Math.Max(1, (int)(arcRadius + 0.5));
    }

    public override PixelFormat2 OutputFormat()
    {
        return PixelFormat2.Bgra32;
    }

    protected override int GetBitsPerPixel()
    {
        return 32;
    }

    public override void Convert(byte[] data, int xDataOffset, int width, int height)
    {
        int size = width * height * 4;
        var temp = new byte[size];
        var blur = new byte[size];

        for (int y = 0; y < height; y++)
        {
            // Source rows start at xDataOffset, while temp and blur are indexed from zero.
            int yDataOffset = xDataOffset + y * width * 4;
            for (int x = 0; x < width; x++)
            {
                int pixelOffset = yDataOffset + x * 4;
                double sumOfMultipliers = 0, sumOfAlphas = 0, sumOfReds = 0, sumOfGreens = 0, sumOfBlues = 0;
                for (int j = -blurRadius; j <= blurRadius; j++)
                {
                    int j0 = x + j;
                    // Neighbours past the image edge are skipped. Dividing by the weights actually
                    // used keeps edge pixels from darkening.
                    if (j0 < 0 || j0 >= width)
                        continue;

                    int jPixelOffset = pixelOffset + j * 4;
                    // Triangular weight that falls linearly with distance. With radius 2 the
                    // weights for offsets -2..2 are 1/3, 2/3, 1, 2/3, 1/3.
                    double multiplier = 1 - (double)Math.Abs(j) / (blurRadius + 1);

                    sumOfAlphas += data[jPixelOffset] * multiplier;
                    sumOfReds += data[jPixelOffset + 1] * multiplier;
                    sumOfGreens += data[jPixelOffset + 2] * multiplier;
                    sumOfBlues += data[jPixelOffset + 3] * multiplier;
                    sumOfMultipliers += multiplier;
                }

                int tempPixel = width * y * 4 + (x * 4);
                // Adding 0.5 before the cast rounds to nearest. A weighted mean of bytes never
                // exceeds 255, so the cast cannot wrap.
                temp[tempPixel] = (byte)(sumOfAlphas / sumOfMultipliers + 0.5);
                temp[tempPixel + 1] = (byte)(sumOfReds / sumOfMultipliers + 0.5);
                temp[tempPixel + 2] = (byte)(sumOfGreens / sumOfMultipliers + 0.5);
                temp[tempPixel + 3] = (byte)(sumOfBlues / sumOfMultipliers + 0.5);
            }
        }

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                double sumOfMultipliers = 0, sumOfAlphas = 0, sumOfReds = 0, sumOfGreens = 0, sumOfBlues = 0;
                for (int j = -blurRadius; j <= blurRadius; j++)
                {
                    int j0 = y + j;
                    if (j0 < 0 || j0 >= height)
                        continue;

                    int jPixelOffset = j0 * width * 4 + (x * 4);
                    double multiplier = 1 - (double)Math.Abs(j) / (blurRadius + 1);

                    sumOfAlphas += temp[jPixelOffset] * multiplier;
                    sumOfReds += temp[jPixelOffset + 1] * multiplier;
                    sumOfGreens += temp[jPixelOffset + 2] * multiplier;
                    sumOfBlues += temp[jPixelOffset + 3] * multiplier;
                    sumOfMultipliers += multiplier;
                }

                int blurPixel = y * width * 4 + (x * 4);
                blur[blurPixel] = (byte)(sumOfAlphas / sumOfMultipliers + 0.5);
                blur[blurPixel + 1] = (byte)(sumOfReds / sumOfMultipliers + 0.5);
                blur[blurPixel + 2] = (byte)(sumOfGreens / sumOfMultipliers + 0.5);
                blur[blurPixel + 3] = (byte)(sumOfBlues / sumOfMultipliers + 0.5);
            }
        }

        // Only width*height*4 bytes starting at xDataOffset are overwritten.
        Buffer.BlockCopy(blur, 0, data, xDataOffset, blur.Length);
    }
}
