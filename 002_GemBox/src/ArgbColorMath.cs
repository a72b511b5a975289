/// <summary>
/// Converts colours between packed 32-bit ARGB integers, unit-range RGB channels, HSL and linear
/// light. Packing and unpacking are bit operations. AdjustLightness chains them with RgbToHsl and
/// HslToRgb, using ToUnit to go from bytes to 0..1 and ToByte to go back. The sRGB transfer
/// functions clamp their input to 0..1, but the HSL conversions and ToByte do not, so inputs are
/// expected to be in range. All members are static and share no state.
/// </summary>
internal static class ArgbColorMath {
    public static int PackRgb(int red, int green, int blue) {
        return PackArgb(255, red, green, blue);
    }
    public static int PackArgb(int alpha, int red, int green, int blue) {
        // Alpha occupies bits 24-31, red 16-23, green 8-15 and blue 0-7. Each channel is masked to
        // its low 8 bits first, so 256 packs as 0 and -1 as 255. PackRgb(255, 0, 0) gives
        // 0xFFFF0000, which is negative as an int.
        return (alpha & 255) << 24 | (red & 255) << 16 | (green & 255) << 8 | blue & 255;
    }
    public static int GetAlpha(int argb) {
        // The shift is arithmetic, so a negative value fills the top bits with ones, and the mask
        // removes them: 0xFFFF0000 >> 24 is -1, and -1 & 255 is 255.
        return argb >> 24 & 255;
    }
    public static int GetRed(int argb) {
        return argb >> 16 & 255;
    }
    public static int GetGreen(int argb) {
        return argb >> 8 & 255;
    }
    public static int GetBlue(int argb) {
        return argb & 255;
    }
    private static void UnpackArgb(int argb, out int alpha, out int red, out int green, out int blue) {
        alpha = GetAlpha(argb);
        red = GetRed(argb);
        green = GetGreen(argb);
        blue = GetBlue(argb);
    }
    public static void UnpackRgb(int argb, out int red, out int green, out int blue) {
        red = GetRed(argb);
        green = GetGreen(argb);
        blue = GetBlue(argb);
    }
    public static int AdjustLightness(int argb, double amount) {
        // Zero returns the input untouched and skips the rounding of the HSL round trip.
        if (amount == 0d) {
            return argb;
        }
        int alpha, red, green, blue;
        UnpackArgb(argb, out alpha, out red, out green, out blue);
        // After clamping, -1 always yields black and 1 always yields white, and alpha is kept.
        amount = System.Math.Max(-1d, System.Math.Min(1d, amount));
        AdjustLightness(ref red, ref green, ref blue, amount);
        return PackArgb(alpha, red, green, blue);
    }
    private static void AdjustLightness(ref int red, ref int green, ref int blue, double amount) {
        double hue, lightness, saturation;
        RgbToHsl(ToUnit(red), ToUnit(green), ToUnit(blue), out hue, out saturation, out lightness);
        // A negative amount scales lightness toward 0. A positive amount moves it that fraction of
        // the way to 1: for L 0.4, amount 0.5 gives 0.7 and amount -0.5 gives 0.2.
        lightness = amount < 0d ? lightness * (1d + amount) : lightness * (1d - amount) + amount;
        double newRed, newGreen, newBlue;
        HslToRgb(hue, saturation, lightness, out newRed, out newGreen, out newBlue);
        red = ToByte(newRed);
        green = ToByte(newGreen);
        blue = ToByte(newBlue);
    }
    public static double SrgbToLinear(double value) {
        // The test is written as !(value > 0) so that NaN, zero and negatives all map to 0, and
        // values of 1 or more map to 1. In between, 0.5 becomes about 0.214.
        if (!(value > 0d)) {
            return 0d;
        }
        if (value <= 0.04045) {
            return value / 12.92;
        }
        if (value < 1d) {
            return System.Math.Pow((value + 0.055) / 1.055, 2.4);
        }
        return 1d;
    }
    public static double LinearToSrgb(double value) {
        if (!(value > 0d)) {
            return 0d;
        }
        if (value <= 0.0031308) {
            return value * 12.92;
        }
        if (value < 1d) {
            return 1.055 * System.Math.Pow(value, 0.4166666666666667) - 0.055;
        }
        return 1d;
    }
    public static void HslToRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue) {
        // Hue is scaled to six sectors. Chroma is the channel spread, secondary is the middle
        // channel and match lifts all channels to the requested lightness. For hue 0, saturation 1
        // and lightness 0.5 the result is (1, 0, 0).
        hue *= 6d;
        double chroma = saturation * (1d - System.Math.Abs(2d * lightness - 1d));
        double match = lightness - chroma / 2d;
        double secondary = chroma * (1d - System.Math.Abs(hue % 2d - 1d));
        red = green = blue = 0d;
        if (hue < 1d) {
            red = chroma;
            green = secondary;
            blue = 0d;
        } else if (hue < 2d) {
            red = secondary;
            green = chroma;
            blue = 0d;
        } else if (hue < 3d) {
            red = 0d;
            green = chroma;
            blue = secondary;
        } else if (hue < 4d) {
            red = 0d;
            green = secondary;
            blue = chroma;
        } else if (hue < 5d) {
            red = secondary;
            green = 0d;
            blue = chroma;
        } else {
            red = chroma;
            green = 0d;
            blue = secondary;
        }
        red = red + match;
        green = green + match;
        blue = blue + match;
    }
    public static void HslToLinearRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue) {
        HslToRgb(hue, saturation, lightness, out red, out green, out blue);
        red = SrgbToLinear(red);
        green = SrgbToLinear(green);
        blue = SrgbToLinear(blue);
    }
    public static void RgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness) {
        double max = red;
        double min = red;
        if (green > max) {
            max = green;
        }
        if (blue > max) {
            max = blue;
        }
        if (green < min) {
            min = green;
        }
        if (blue < min) {
            min = blue;
        }
        double delta = max - min;
        double sum = max + min;
        // A gray has no hue, and setting it to 0 here keeps the divisions below from using a zero
        // delta.
        if (red == green && green == blue) {
            hue = 0d;
        } else if (red == max) {
            hue = (green - blue) / delta;
        } else if (green == max) {
            hue = (blue - red) / delta + 2d;
        } else {
            hue = (red - green) / delta + 4d;
        }
        // For (1, 0, 0.5), red is the maximum, so hue is (0 - 0.5) / 1 = -0.5. Divided by 6 that
        // is about -0.083, which wraps to about 0.917.
        hue = hue / 6d;
        if (hue < 0d) {
            hue = hue + 1d;
        }
        lightness = sum / 2d;
        // Black and white get saturation 0, because the denominator is zero at those lightness
        // values.
        saturation = lightness == 0d || lightness == 1d ? 0d : delta / (1d - System.Math.Abs(sum - 1d));
    }
    public static void SrgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness) {
        RgbToHsl(LinearToSrgb(red), LinearToSrgb(green), LinearToSrgb(blue), out hue, out saturation, out lightness);
    }
    public static int ToByte(double value) {
        // Adding 0.5 before truncating rounds halves up, so 0.5 becomes 128.
        return (int)(255d * value + 0.5);
    }
    public static double ToUnit(int value) {
        return value / 255d;
    }
}
