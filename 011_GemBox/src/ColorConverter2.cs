/*
 * Converts colours between HSL and RGB with single-precision math. Hue is in degrees, and
 * saturation, lightness and the RGB channels are fractions. HslToRgb turns hue into a fraction of
 * a turn and derives each channel through HueToChannel, which uses WrapHue. RgbToHsl picks the hue
 * sector from whichever channel is largest.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ColorConverter2
{
    public ColorConverter2()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public RgbColor HslToRgb(in HslColor a)
    {
        Single luma, chroma, hdrScale;

        // Hue is scaled to a fraction of a turn, so 120 degrees becomes 0.3333.
        var h = a.Hue / 360f;
        var t = 0f;
        var i = 0f;
        var g = 0f;

        // if not black
        chroma = a.Saturation;
        luma = a.Lightness;
        // Lightness within Epsilon of zero leaves all three channels at 0, giving black.
        if (MathF.Abs(luma) > MathConstants.Epsilon)
        {
            // if greyscale
            if (MathF.Abs(chroma) < MathConstants.Epsilon)
            {
                var luminance2 = luma;
                g = luminance2;
                i = luminance2;
                t = luminance2;
            }
            else
            {
                // For hue 0, saturation 1 and lightness 0.5, this gives 1 and k gives 0. Red's
                // offset of 0.3333 falls in the flat band and gives 1, green at 0 gives 0, and
                // blue's -0.3333 wraps to 0.6667 and gives 0, so the result is (1, 0, 0).
                hdrScale = luma < 0.5f ? luma * (1f + chroma) : luma + chroma - luma * chroma;
                var k = 2f * luma - hdrScale;
                t = HueToChannel(k, hdrScale, h + 0.3333333f);
                i = HueToChannel(k, hdrScale, h);
                g = HueToChannel(k, hdrScale, h - 0.3333333f);
            }
        }

        return new RgbColor(t, i, g);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public HslColor RgbToHsl(in RgbColor a)
    {
        Single hue;
        Single chroma;

        var r = a.R;
        var g = a.G;
        var b = a.B;
        // Channel maximum; it doubles as the value that picks the hue sector below.
        var luma = MathF.Max(r, MathF.Max(g, b)); // maximum RGB value
        var m = MathF.Min(r, MathF.Min(g, b)); // minimum value of RGB
        chroma = luma - m; // chroma of RGB
        hue = 0f;
        Single sat = 0f;
        var luminance = (luma + m) / 2f;

        // A grey input has no defined hue, so hue and saturation are both returned as 0.
        if (MathF.Abs(chroma) < MathConstants.Epsilon)
        {
            return new HslColor(0f, sat, luminance);
        }

        // hue
        if (MathF.Abs(r - luma) < MathConstants.Epsilon)
        {
            hue = (g - b) / chroma;
        }
        else if (MathF.Abs(g - luma) < MathConstants.Epsilon)
        {
            hue = 2f + (b - r) / chroma;
        }
        else if (MathF.Abs(b - luma) < MathConstants.Epsilon)
        {
            hue = 4f + (r - g) / chroma;
        }

        hue *= 60f;

        // A red-dominant colour with more blue than green gives a negative sector; for (1, 0, 0.5)
        // that is -0.5 × 60 = -30, which becomes 330.
        if (hue < 0f)
        {
            hue += 360f;
        }

        // saturation
        if (luminance <= 0.5f)
        {
            sat = chroma / (luma + m);
        }
        else
        {
            sat = chroma / (2f - luma - m);
        }

        return new HslColor(hue, sat, luminance);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Single HueToChannel(Single a, Single b, Single c)
    {
        c = WrapHue(c);

        if (c < 0.1666667f)
        {
            return a + (b - a) * 6f * c;
        }

        if (c < 0.5f)
        {
            return b;
        }

        if (c < 0.6666667f)
        {
            return a + (b - a) * (0.6666667f - c) * 6f;
        }

        return a;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static Single WrapHue(Single a)
    {
        if (a < 0f)
        {
            a++;
        }
        else if (a > 1f)
        {
            a--;
        }

        return a;
    }
}
