/*
 * Converts between packed 32-bit ARGB integers, 0–255 channels, unit-range doubles, HSL and linear
 * or sRGB components. AdjustBrightness shows the usual path: unpack the channels, scale each to
 * 0..1, convert to HSL, move the lightness, convert back, round to bytes and repack with the
 * original alpha. The sRGB transfer functions clamp input, so values outside 0..1 map to 0 or 1.
 */
using System;

static class ColorMath
{
    /// <summary>
    /// Each channel is masked to its low 8 bits before shifting, so values above 255 wrap instead
    /// of spilling into a neighbouring channel. For example, Pack(255, 1, 2, 3) gives 0xFF010203,
    /// which is negative as an int.
    /// </summary>
    public static int Pack(int a, int r, int g, int b) => (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | b & 255;
    public static int Pack(int r, int g, int b) => Pack(255, r, g, b);

    /// <summary>
    /// The mask is required because &gt;&gt; on a negative int is arithmetic and fills with sign
    /// bits.
    /// </summary>
    public static int GetAlpha(int value) => (value >> 24) & 0xFF;

    public static int GetRed(int value) => (value >> 16) & 0xFF;

    public static int GetGreen(int value) => (value >> 8) & 0xFF;

    public static int GetBlue(int value) => value & 0xFF;

    private static void UnpackChannels(int value, out int a, out int r, out int g, out int b)
    {
        a = GetAlpha(value);
        r = GetRed(value);
        g = GetGreen(value);
        b = GetBlue(value);
    }

    public static void UnpackChannels(int value, out int r, out int g, out int b)
    {
        r = GetRed(value);
        g = GetGreen(value);
        b = GetBlue(value);
    }

    /// <summary>
    /// Zero returns the value unchanged. Other amounts are clamped to -1..1, where -1 darkens to
    /// black and 1 lightens to white. Alpha is carried through untouched.
    /// </summary>
    public static int AdjustBrightness(int value, double percentageChange)
    {
        if (percentageChange == 0)
            return value;

        UnpackChannels(value, out var a, out var r, out var g, out var b);
        percentageChange = Math.Max(-1, Math.Min(1, percentageChange));
        AdjustBrightness(ref r, ref g, ref b, percentageChange);
        return Pack(a, r, g, b);
    }

    private static void AdjustBrightness(ref int r, ref int g, ref int b, double data)
    {
        RgbToHsl(ToUnit(r), ToUnit(g), ToUnit(b), out var h, out var s, out var l);
        // Negative amounts scale lightness toward 0, and positive ones interpolate toward 1. With
        // l = 0.4 and data = 0.5, l becomes 0.4 * 0.5 + 0.5 = 0.7. With data = -0.5, l becomes
        // 0.2.
        l = data < 0 ? l * (1 + data) : l * (1 - data) + data;
        HslToRgb(h, s, l, out var r1, out var g1, out var b1);
        r = ToByte(r1);
        g = ToByte(g1);
        b = ToByte(b1);
    }

    public static double SrgbToLinear(double component)
    {
        // Written as !(component > 0) so that NaN returns 0 along with zero and negatives.
        if (!(component > 0))
            return 0;

        if (component <= 0.04045)
            return component / 12.92;

        if (component < 1.0)
            return Math.Pow((component + 0.055) / 1.055, 2.4);

        return 1;
    }

    public static double LinearToSrgb(double component)
    {
        if (!(component > 0))
            return 0;

        if (component <= 0.0031308)
            return component * 12.92;

        if (component < 1.0)
            return 1.055 * Math.Pow(component, 0.4166666666666667) - 0.055;

        return 1;
    }

    /// <summary>
    /// Expects h, s and l in 0..1. h is scaled to six hue sectors, c is the chroma, x the middle
    /// component and m the offset added to all three. For pure red, h = 0, s = 1, l = 0.5 gives c =
    /// 1, x = 0, m = 0, so the result is (1, 0, 0).
    /// </summary>
    public static void HslToRgb(double h, double s, double l, out double r, out double g, out double b)
    {
        // hue conversion
        h *= 6;
        var c = s * (1 - Math.Abs(2 * l - 1));
        var x = c * (1 - Math.Abs((h % 2) - 1));
        var m = l - (c / 2);

        r = g = b = 0;
        if (h < 1)
        {
            r = c;
            g = x;
            b = 0;
        }
        else if (h < 2)
        {
            r = x;
            g = c;
            b = 0;
        }
        else if (h < 3)
        {
            r = 0;
            g = c;
            b = x;
        }
        else if (h < 4)
        {
            r = 0;
            g = x;
            b = c;
        }
        else if (h < 5)
        {
            r = x;
            g = 0;
            b = c;
        }
        else
        {
            r = c;
            g = 0;
            b = x;
        }

        r = r + m;
        g = g + m;
        b = b + m;
    }

    public static void HslToLinearRgb(double h, double s, double l, out double r, out double g, out double b)
    {
        HslToRgb(h, s, l, out r, out g, out b);
        r = SrgbToLinear(r);
        g = SrgbToLinear(g);
        b = SrgbToLinear(b);
    }

    /// <summary>
    /// Returns h, s and l in 0..1, with c the chroma and v the sum of max and min. The saturation
    /// guard at l = 0 or 1 avoids dividing by zero, since 1 - |v - 1| is 0 there.
    /// </summary>
    public static void RgbToHsl(double r, double g, double b, out double h, out double s, out double l)
    {
        var min = r;
        var max = r;

        if (g > max)
            max = g;
        if (b > max)
            max = b;

        if (g < min)
            min = g;
        if (b < min)
            min = b;

        var c = max - min;
        var v = max + min;

        // Hue
        if (r == g && g == b)
            h = 0;
        else if (r == max)
            h = ((g - b) / c);
        else if (g == max)
            h = (((b - r) / c) + 2);
        else
            h = (((r - g) / c) + 4);

        h = h / 6.0;
        // The red-max sector yields a negative hue when g < b, so it is wrapped into 0..1. For
        // example, (1, 0, 0.5) gives -0.5 / 6 ≈ -0.083, which becomes ≈ 0.917.
        if (h < 0)
            h = h + 1;

        // Lightness
        l = v / 2.0;

        // Saturation
        s = (l == 0 || l == 1) ? 0 : (c / (1 - Math.Abs(v - 1)));
    }

    /// <summary>
    /// The inputs go through LinearToSrgb first, so they are treated as linear-light components.
    /// </summary>
    public static void SrgbToHsl(double r, double g, double b, out double h, out double s, out double l)
    {
        RgbToHsl(LinearToSrgb(r), LinearToSrgb(g), LinearToSrgb(b), out h, out s, out l);
    }

    /// <summary>
    /// Rounds half up for inputs in 0..1 (0.5 gives 128), and the result is not clamped.
    /// </summary>
    public static int ToByte(double component) => (int)(255 * component + 0.5);
    public static double ToUnit(int component) => component / 255.0;
}
