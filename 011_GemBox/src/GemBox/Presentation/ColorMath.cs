using System;

namespace GemBox.Presentation;

internal static class ColorMath
{
    /// <summary>
    /// Packs red, green and blue as an opaque color with alpha 255.
    /// </summary>
    public static int Pack(int a, int b, int c)
    {
        return Pack(255, a, b, c);
    }

    public static int Pack(int a, int b, int c, int d)
    {
        // Each component is masked to 8 bits, so out-of-range inputs wrap instead of spilling into
        // the next byte. Pack(255, 16, 32, 48) gives 0xFF102030, which is negative as an int
        // because alpha fills the top byte.
        return ((a & 255) << 24 | (b & 255) << 16 | (c & 255) << 8 | d & 255);
    }

    // Alpha
    public static int GetAlpha(int a)
    {
        // The shift is arithmetic, so the mask is needed to drop the sign bits a negative packed
        // value carries down.
        return a >> 24 & 255;
    }

    // Red
    public static int GetRed(int a)
    {
        return a >> 16 & 255;
    }

    // Green
    public static int GetGreen(int a)
    {
        return a >> 8 & 255;
    }

    // Blue
    public static int GetBlue(int a)
    {
        return a & 255;
    }

    /// <summary>
    /// Outputs are alpha, red, green and blue in that order; the public overload leaves alpha out.
    /// </summary>
    private static void Split(int a, out int b, out int c, out int d, out int e)
    {
        b = GetAlpha(a);
        c = GetRed(a);
        d = GetGreen(a);
        e = GetBlue(a);
    }

    public static void Split(int a, out int b, out int c, out int d)
    {
        b = GetRed(a);
        c = GetGreen(a);
        d = GetBlue(a);
    }

    /// <summary>
    /// b is clamped to [-1, 1]; -1 gives black and 1 gives white. A zero b returns a untouched,
    /// skipping the rounding of the HSL round trip. Alpha is kept.
    /// </summary>
    public static int AdjustLightness(int a, double b)
    {
        if (b == 0)
            return a;

        Split(a, out int c, out int d, out int e, out int f);
        b = System.Math.Max(-1d, System.Math.Min(1d, b));
        AdjustLightness(ref d, ref e, ref f, b);
        return Pack(c, d, e, f);
    }

    /// <summary>
    /// Negative d scales lightness toward 0, and positive d moves it toward 1 by the same fraction.
    /// With lightness 0.6, d = -0.5 gives 0.3 and d = 0.5 gives 0.8.
    /// </summary>
    private static void AdjustLightness(ref int a, ref int b, ref int c, double d)
    {
        // RGB -> HSL.
        RgbToHsl(ToUnit(a), ToUnit(b), ToUnit(c), out double e, out double f, out double g);

        // Calculate lightness adjustment.
        if (d < 0)
            g *= 1d + d;
        else
            g = g * (1d - d) + d;

        // HSL -> RGB.
        HslToRgb(e, f, g, out double i, out double j, out double k);
        a = ToByte(i);
        b = ToByte(j);
        c = ToByte(k);
    }

    // Removes the gamma correction from a color value.
    public static double SrgbToLinear(double a)
    {
        // Negative and NaN inputs give 0, and inputs of 1 or more give 1. Up to 0.04045 the curve
        // is linear; 0.5 maps to about 0.214.
        if (!(a > 0d))
            return 0d;

        if (a <= 0.04045)
            return a / 12.92;

        if (a < 1.0)
            return System.Math.Pow((a + 0.055) / 1.055, 2.4);

        return 1d;
    }

    // Applies the gamma correction to a color value.
    public static double LinearToSrgb(double a)
    {
        if (!(a > 0d))
            return 0d;

        if (a <= 0.0031308)
            return a * 12.92;

        // 0.4166... is 1/2.4, the inverse of the exponent in SrgbToLinear, so 0.214 maps back to
        // about 0.5.
        if (a < 1.0)
            return 1.055 * System.Math.Pow(a, 0.4166666666666667) - 0.055;

        return 1d;
    }

    /// <summary>
    /// Hue a is a fraction of a turn in [0, 1) and is scaled to six sectors; g is the chroma and h
    /// the middle component. Hue 0, saturation 1 and lightness 0.5 give g = 1 and h = 0, which is
    /// red (1, 0, 0). A hue of 1 or more falls into the last sector.
    /// </summary>
    public static void HslToRgb(double a, double b, double c, out double d, out double e, out double f)
    {
        // Calculate RGB.
        a *= 6d;
        double g = b * (1d - System.Math.Abs(2d * c - 1d));
        double h = g * (1d - System.Math.Abs(a % 2d - 1d));
        d = e = f = 0d;
        if (a < 1d)
        {
            d = g;
            e = h;
            f = 0d;
        }
        else if (a < 2d)
        {
            d = h;
            e = g;
            f = 0d;
        }
        else if (a < 3d)
        {
            d = 0d;
            e = g;
            f = h;
        }
        else if (a < 4d)
        {
            d = 0d;
            e = h;
            f = g;
        }
        else if (a < 5.0)
        {
            d = h;
            e = 0d;
            f = g;
        }
        else
        {
            d = g;
            e = 0d;
            f = h;
        }

        // Add lightness.
        double h2 = c - g / 2d;
        // Adding c - g/2 to every channel centres the result on the lightness. In the red example
        // this offset is 0.5 - 0.5 = 0.
        d = d + h2;
        e = e + h2;
        f = f + h2;
    }

    /// <summary>
    /// The HSL is first converted to gamma-encoded RGB and then linearised.
    /// </summary>
    public static void HslToLinearRgb(double a, double b, double c, out double d, out double e, out double f)
    {
        HslToRgb(a, b, c, out d, out e, out f);

        // Removes the gamma correction:
        d = SrgbToLinear(d);
        e = SrgbToLinear(e);
        f = SrgbToLinear(f);
    }

    // Converts an RGB value to HSL. The alpha is not included.
    public static void RgbToHsl(double a, double b, double c, out double d, out double e, out double f)
    {
        // Calculates the max and min of color values from RGB.
        double g = a, h = a;
        if (b > g) g = b;
        if (c > g) g = c;
        if (b < h) h = b;
        if (c < h) h = c;
        // i is the chroma and j is twice the lightness. i is zero only for gray, which the hue
        // step handles before dividing. Saturation divides by 1 - |j - 1|, which is zero only at
        // lightness 0 or 1, and both of those get saturation 0. Red (1, 0, 0) gives lightness 0.5
        // and saturation 1.
        double i = g - h;
        double j = g + h;

        // Hue.
        if (a == b && b == c)
            d = 0;
        else if (a == g)
            d = (b - c) / i;
        else if (b == g)
            d = (c - a) / i + 2;
        else
            d = (a - b) / i + 4;

        // A negative hue comes from the red sector with blue above green, and it wraps by adding
        // 1. (1, 0, 0.5) gives -0.5 / 6 + 1, about 0.917.
        d = d / 6.0;
        if (d < 0)
            d = d + 1;

        // Lightness.
        f = j / 2;

        // Saturation.
        e = f == 0 || f == 1 ? 0 : i / (1d - System.Math.Abs(j - 1d));
    }

    // Applies the gamma correction and converts to HSL. The alpha is not included.
    public static void SrgbToHsl(double a, double b, double c, out double d, out double e, out double f) => RgbToHsl(LinearToSrgb(a), LinearToSrgb(b), LinearToSrgb(c), out d, out e, out f);

    /// <summary>
    /// Truncating 255 * a + 0.5 rounds to the nearest byte for a in [0, 1], so 0.5 gives 128.
    /// Inputs outside that range are not clamped.
    /// </summary>
    public static int ToByte(double a) => (int)(255d * a + 0.5);

    public static double ToUnit(int a) => a / 255d;
}
