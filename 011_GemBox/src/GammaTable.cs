/*
 * Builds a table of toColor+1 byte samples. Indices up to fromColor follow the line f11·i, and the
 * rest follow sumInt·(i/toColor)^exp − sumFloat, each rounded to nearest by adding 0.5 and
 * flooring.
 */
using System;

internal sealed class GammaTable : SampleBuffer2
{
    protected internal GammaTable(int fromColor, double f11, int toColor, double sumInt, double exp, double sumFloat)
        : base(toColor + 1, 0)
    {
        int i = -1;
        double num = 1.0 / (float)toColor;
        i = 0;
        while (i <= fromColor)
        {
            base.samples[i] = (byte)Math.Floor(f11 * (double)i + 0.5);
            i++;
        }
        while (i <= toColor)
        {
            // For toColor 255, exp 0.5, sumInt 255 and sumFloat 0, index 64 gives 255·√(64/255) ≈
            // 127.75, stored as 128.
            base.samples[i] = (byte)Math.Floor(sumInt * Math.Pow((double)i * num, exp) - sumFloat + 0.5);
            i++;
        }
    }

    public static GammaTable Create(int fromColor, double f11, int toColor, double sumInt, double exp, double sumFloat)
    {
        return new GammaTable(fromColor, f11, toColor, sumInt, exp, sumFloat);
    }
}
