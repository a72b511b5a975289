/*
 * Blurs a 32-bit, four-channel pixel buffer in place with a separable triangle filter. A
 * horizontal pass writes to a scratch array, and a vertical pass over that scratch writes to a
 * second array. The result is then copied back over the source starting at offset. All four bytes
 * of each pixel are filtered alike.
 */
using System;

internal sealed class TriangleBlurProcessor : PixelConverter2
{
    private readonly int radius;

    public TriangleBlurProcessor(int radiusInEmus)
    {
        // The radius comes in EMUs at 9525 per pixel and is rounded to whole pixels, never below
        // 1: 19050 gives 2, and 0 or any negative value gives 1.
        double pixels = radiusInEmus / 9525d;
        pixels = Math.Max(0d, pixels);
        radius = Math.Max(1, (int)(pixels + 0.5));
    }

    public override PixelFormat3 PixelFormat()
    {
        return PixelFormat3.Bgra32;
    }

    protected override int BitsPerPixel()
    {
        return 32;
    }

    public override void ProcessPixels(byte[] buffer, int offset, int width, int height)
    {
        // Rows are packed with a stride of width * 4 bytes; only the source read adds offset,
        // while both scratch arrays start at 0.
        int pixelCount = width * height;
        byte[] result = new byte[pixelCount * 4];
        byte[] horizontal = new byte[pixelCount * 4];

        for (int row = 0; row < height; row++)
        {
            int rowStart = row * width * 4;
            int sourceRowStart = offset + rowStart;
            for (int column = 0; column < width; column++)
            {
                int center = sourceRowStart + column * 4;
                double sum0 = 0d, sum1 = 0d, sum2 = 0d, sum3 = 0d, weightSum = 0d;
                for (int delta = -radius; delta <= radius; delta++)
                {
                    int sampleColumn = column + delta;
                    if (sampleColumn >= 0 && sampleColumn < width)
                    {
                        int index = center + delta * 4;
                        // Weights fall linearly to zero just past the radius: for radius 2 they
                        // are 1/3, 2/3, 1, 2/3, 1/3.
                        double weight = 1d - (double)Math.Abs(delta) / (radius + 1);
                        sum0 += buffer[index] * weight;
                        sum1 += buffer[index + 1] * weight;
                        sum2 += buffer[index + 2] * weight;
                        sum3 += buffer[index + 3] * weight;
                        weightSum += weight;
                    }
                }
                int target = rowStart + column * 4;
                // Dividing by the weight sum of in-range samples only keeps edge pixels at full
                // strength; adding 0.5 before truncation rounds to nearest.
                horizontal[target] = (byte)(sum0 / weightSum + 0.5);
                horizontal[target + 1] = (byte)(sum1 / weightSum + 0.5);
                horizontal[target + 2] = (byte)(sum2 / weightSum + 0.5);
                horizontal[target + 3] = (byte)(sum3 / weightSum + 0.5);
            }
        }

        for (int column = 0; column < width; column++)
        {
            for (int row = 0; row < height; row++)
            {
                double sum0 = 0d, sum1 = 0d, sum2 = 0d, sum3 = 0d, weightSum = 0d;
                for (int delta = -radius; delta <= radius; delta++)
                {
                    int sampleRow = row + delta;
                    if (sampleRow >= 0 && sampleRow < height)
                    {
                        int index = sampleRow * width * 4 + column * 4;
                        double weight = 1d - (double)Math.Abs(delta) / (radius + 1);
                        // The vertical pass reads the horizontal result, so the two passes
                        // together give the two-dimensional filter.
                        sum0 += horizontal[index] * weight;
                        sum1 += horizontal[index + 1] * weight;
                        sum2 += horizontal[index + 2] * weight;
                        sum3 += horizontal[index + 3] * weight;
                        weightSum += weight;
                    }
                }
                int target = row * width * 4 + column * 4;
                result[target] = (byte)(sum0 / weightSum + 0.5);
                result[target + 1] = (byte)(sum1 / weightSum + 0.5);
                result[target + 2] = (byte)(sum2 / weightSum + 0.5);
                result[target + 3] = (byte)(sum3 / weightSum + 0.5);
            }
        }

        // Overwrites exactly width * height * 4 bytes of buffer from offset.
        Buffer.BlockCopy(result, 0, buffer, offset, result.Length);
    }
}
