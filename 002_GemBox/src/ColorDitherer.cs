using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Filters;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;
using Drawing = System.Windows.Media.Drawing;
using DrawingContext = System.Windows.Media.DrawingContext;
using DrawingGroup = System.Windows.Media.DrawingGroup;

internal static class ColorDitherer
{
    private static readonly byte[] table = ResourceExtensions.ReadResourceBytes(typeof(ColorDitherer).Assembly, ResourceStrings.ResolveString(1898286076));

    public static void Convert(double cyan, double magenta, double yellow, double black, out double red, out double green, out double blue)
    {
        byte r, g, b;

        // Calculate 0-255 color components, so we can reuse 8 bit color interpolation table.
        Convert((byte)((cyan * 255) + 0.5), (byte)((magenta * 255) + 0.5), (byte)((yellow * 255) + 0.5), (byte)((black * 255) + 0.5), out r, out g, out b);

        red = r / 255D;
        green = g / 255D;
        blue = b / 255D;
    }

    public static void Convert(byte cyan, byte magenta, byte yellow, byte black, out byte red, out byte green, out byte blue)
    {
        // Each component is widened to 8.8 fixed point, from 0 to 65280, so fractional grid
        // positions survive the integer maths.
        int c = cyan << 8;
        int index;
        int m = magenta << 8;
        int y = yellow << 8;
        int k = black << 8;

        // This rounds to the nearest of 9 grid points spaced 8192 apart, giving levels 0 to 8.
        // Cyan 128 becomes 32768, and (32768 + 4096) >> 13 = 4.
        int cLevel = (c + 4096) >> 13;
        int mLevel = (m + 4096) >> 13;
        int yLevel = (y + 4096) >> 13;
        int kLevel = (k + 4096) >> 13;

        // Cyan is the slowest-varying axis and black the fastest. Each entry holds 3 bytes, so the
        // result is multiplied by 3. All four levels at 8 give the last triple, starting at 19680.
        index = (((cLevel * 9 + mLevel) * 9 + yLevel) * 9 + kLevel) * 3;

        int r = table[index] << 8;
        int g = table[index + 1] << 8;
        int b = table[index + 2] << 8;

        // The colour is interpolated one axis at a time. Strides 2187, 243, 27 and 3 are the
        // distances between neighbouring grid points for cyan, magenta, yellow and black in a
        // 9×9×9×9 table of RGB triples.
        Interpolate(c, cLevel, index, 9 * 9 * 9 * 3, ref r, ref g, ref b);
        Interpolate(m, mLevel, index, 9 * 9 * 3, ref r, ref g, ref b);
        Interpolate(y, yLevel, index, 9 * 3, ref r, ref g, ref b);
        Interpolate(k, kLevel, index, 3, ref r, ref g, ref b);

        // The sums are still in 8.8 fixed point. Negative results are clamped to 0 before shifting
        // back to a byte.
        red = (byte)(r < 0 ? 0 : r >> 8);
        green = (byte)(g < 0 ? 0 : g >> 8);
        blue = (byte)(b < 0 ? 0 : b >> 8);
    }

    private static void Interpolate(int value, int level, int index, int stride, ref int r, ref int g, ref int b)
    {
        // Floor of the position, whereas level is the rounded position. If they are equal, the
        // value lies at or above its grid point, so the next point up is used. Level 8 has no
        // upper neighbour, so the step goes down.
        int neighbor = value >> 13;

        if (neighbor == level)
        {
            neighbor = level == 8 ? neighbor - 1 : neighbor + 1;
        }

        int neighborIndex = index + (neighbor - level) * stride;
        // This is the signed distance from the grid point, negated when the neighbour is above.
        // Cyan 140 is 35840 at level 4 with neighbour 5, so the weight is −3072. Dividing by 32
        // adds (t[n] − t[i]) × 96, which is 96/256 = 3072/8192 of the gap in 8.8 units.
        int weight = (value - (level << 13)) * (level - neighbor);

        r = r + (table[index] - table[neighborIndex]) * weight / 32;
        g = g + (table[index + 1] - table[neighborIndex + 1]) * weight / 32;
        b = b + (table[index + 2] - table[neighborIndex + 2]) * weight / 32;
    }
}
