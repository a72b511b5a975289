/*
 * Blurs a 32-bit BGRA pixel block in place with a separable, triangle-weighted filter. The
 * constructor turns an amount into an integer radius of at least 1. ApplyBlur runs a horizontal
 * pass from the source pixels into a scratch buffer, then a vertical pass from that buffer into a
 * result buffer. Finally it copies the result back over the source region.
 */
using System;

internal sealed class BlurFilter : BitmapFilter
{
    private readonly int radius;

    /// <summary>
    /// The radius is amount / 9525 rounded half up and floored at 1. For example, 28575 gives 3,
    /// while 0 or any negative amount gives 1.
    /// </summary>
    public BlurFilter(int amount)
    {
        double value = amount / 9525.0;
        value = Math.Max(0.0, value);
        this.radius = Math.Max(1, (int)(value + 0.5));
    }

    public override PixelFormat2 GetPixelFormat()
    {
        return PixelFormat2.Bgra32;
    }

    protected override int GetBitsPerPixel()
    {
        return 32;
    }

    /// <summary>
    /// Pixels must hold width * height * 4 bytes starting at offset. All four channels, alpha
    /// included, are blurred the same way; a zero width or height copies nothing.
    /// </summary>
    public override void ApplyBlur(
        byte[] pixels,
        int offset,
        int width,
        int height)
    {
        int pixelCount = width * height;
        byte[] result = new byte[pixelCount * 4];
        byte[] horizontal = new byte[pixelCount * 4];
        for (int y = 0; y < height; y++)
        {
            int rowStart = y * width * 4;
            int sourceRow = offset + rowStart;
            for (int x = 0; x < width; x++)
            {
                int sourcePixel = sourceRow + x * 4;
                double sum0 = 0.0;
                double sum1 = 0.0;
                double sum2 = 0.0;
                double sum3 = 0.0;
                double weightSum = 0.0;
                // The weight falls linearly with distance, so radius 2 gives 1/3, 2/3, 1, 2/3,
                // 1/3. Samples outside the row are skipped and left out of weightSum, so edge
                // pixels are normalized by their own weights. The centre sample always counts, so
                // weightSum is never zero.
                for (int k = -this.radius;
                     k <= this.radius;
                     k++)
                {
                    int sampleX = x + k;
                    if (sampleX >= 0 && sampleX < width)
                    {
                        int sampleIndex = sourcePixel + k * 4;
                        double weight = 1.0 - (double)Math.Abs(k) /
                            (double)(this.radius + 1);
                        sum0 += pixels[sampleIndex] * weight;
                        sum1 += pixels[sampleIndex + 1] * weight;
                        sum2 += pixels[sampleIndex + 2] * weight;
                        sum3 += pixels[sampleIndex + 3] * weight;
                        weightSum += weight;
                    }
                }
                int targetIndex = rowStart + x * 4;
                // Every weight is positive and every sample is 0 to 255, so adding 0.5 before the
                // byte cast rounds the average to the nearest value in that range.
                horizontal[targetIndex] = (byte)(sum0 / weightSum + 0.5);
                horizontal[targetIndex + 1] = (byte)(sum1 / weightSum + 0.5);
                horizontal[targetIndex + 2] = (byte)(sum2 / weightSum + 0.5);
                horizontal[targetIndex + 3] = (byte)(sum3 / weightSum + 0.5);
            }
        }
        // The vertical pass reads the horizontal results, so the two passes together give the
        // two-dimensional blur.
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                double sum0 = 0.0;
                double sum1 = 0.0;
                double sum2 = 0.0;
                double sum3 = 0.0;
                double weightSum = 0.0;
                for (int k = -this.radius;
                     k <= this.radius;
                     k++)
                {
                    int sampleY = y + k;
                    if (sampleY >= 0 && sampleY < height)
                    {
                        int sampleIndex = sampleY * width * 4 + x * 4;
                        double weight = 1.0 - (double)Math.Abs(k) /
                            (double)(this.radius + 1);
                        sum0 += horizontal[sampleIndex] * weight;
                        sum1 += horizontal[sampleIndex + 1] * weight;
                        sum2 += horizontal[sampleIndex + 2] * weight;
                        sum3 += horizontal[sampleIndex + 3] * weight;
                        weightSum += weight;
                    }
                }
                int targetIndex = y * width * 4 + x * 4;
                result[targetIndex] = (byte)(sum0 / weightSum + 0.5);
                result[targetIndex + 1] = (byte)(sum1 / weightSum + 0.5);
                result[targetIndex + 2] = (byte)(sum2 / weightSum + 0.5);
                result[targetIndex + 3] = (byte)(sum3 / weightSum + 0.5);
            }
        }
        // The blurred block overwrites the source region at offset only after both passes are
        // complete.
        Buffer.BlockCopy(result, 0, pixels, offset, result.Length);
    }
}
