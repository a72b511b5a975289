using System;

namespace GemBox.Document
{
    /// <summary>
    /// Colors are 32-bit ARGB ints with alpha in the top byte, then red, green and blue.
    /// </summary>
    internal static class ColorMath2
    {
        public static int PackRgb(int r, int g, int b) => PackArgb(0xFF, r, g, b);

        /// <summary>
        /// Each channel is masked to 8 bits, so an out-of-range input wraps within its own byte and
        /// never spills into a neighbour. For example, alpha 255 with 1, 2, 3 packs to 0xFF010203,
        /// which is negative as an int.
        /// </summary>
        public static int PackArgb(int a, int r, int g, int b) => (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);

        /// <summary>
        /// The mask is needed because &gt;&gt; on int is arithmetic. With alpha at 0x80 or above,
        /// the shift alone would sign-extend to a negative value.
        /// </summary>
        public static int GetAlpha(int argb) => argb >> 24 & 0xFF;

        public static int GetRed(int argb) => argb >> 16 & 0xFF;

        public static int GetGreen(int argb) => argb >> 8 & 0xFF;

        public static int GetBlue(int argb) => argb & 0xFF;

        private static void UnpackArgb(int argb,
                                       out int a,
                                       out int r,
                                       out int g,
                                       out int b)
        {
            a = GetAlpha(argb);
            r = GetRed(argb);
            g = GetGreen(argb);
            b = GetBlue(argb);
        }

        public static void UnpackRgb(int argb,
                                     out int r,
                                     out int g,
                                     out int b)
        {
            r = GetRed(argb);
            g = GetGreen(argb);
            b = GetBlue(argb);
        }

        /// <summary>
        /// Alpha is kept as is. An opacity of 0 returns the input untouched, skipping the HSL round
        /// trip and its rounding. Other values are clamped to [-1, 1].
        /// </summary>
        public static int AdjustLightness(int argb,
                                          double opacity)
        {
            if (opacity == 0)
                return argb;

            int a, r, g, b;
            UnpackArgb(argb, out a, out r, out g, out b);

            opacity = Math.Max(-1, Math.Min(1, opacity));
            AdjustLightness(ref r, ref g, ref b, opacity);

            return PackArgb(a, r, g, b);
        }

        private static void AdjustLightness(ref int r,
                                            ref int g,
                                            ref int b,
                                            double opacity)
        {
            double h, s, l;
            RgbToHsl(ByteToUnit(r), ByteToUnit(g), ByteToUnit(b), out h, out s, out l);

            // Negative opacity scales lightness toward 0 and positive moves it toward 1. With l =
            // 0.4, opacity 0.5 gives 0.4*0.5 + 0.5 = 0.7, and -0.5 gives 0.2.
            l = opacity < 0 ? l * (1 + opacity) : l * (1 - opacity) + opacity;

            double nr, ng, nb;
            HslToRgb(h, s, l, out nr, out ng, out nb);

            r = ToByte(nr);
            g = ToByte(ng);
            b = ToByte(nb);
        }

        /// <summary>
        /// This is the sRGB decoding curve. Inputs of 0 or less, including NaN because of the
        /// negated test, give 0, and inputs of 1 or more give 1.
        /// </summary>
        public static double SrgbToLinear(double value) => !(value > 0)
            ? 0
            : value <= 0.04045
                ? value / 12.92
                : value < 1
                    ? Math.Pow((value + 0.055) / 1.055, 2.4)
                    : 1;

        /// <summary>
        /// This is the inverse sRGB curve with the same clamping. NaN fails value &gt; 0 and yields
        /// 0.
        /// </summary>
        public static double LinearToSrgb(double value) =>
            value > 0 ? value <= 0.0031308 ? value * 12.92 : value < 1 ? 1.055 * Math.Pow(value, 1 / 2.4) - 0.055 : 1 : 0;

        /// <summary>
        /// h is a fraction of a full turn in [0, 1), scaled to six sextants. c is the chroma, and
        /// m shifts all channels so the result has lightness l. For example, h = 0, s = 1, l =
        /// 0.5 gives c = 1, x = 0 and red (1, 0, 0).
        /// </summary>
        public static void HslToRgb(double h,
                                    double s,
                                    double l,
                                    out double r,
                                    out double g,
                                    out double b)
        {
            h *= 6.0;
            double c = s * (1 - Math.Abs(2 * l - 1));
            
            double m = l - c / 2;
            double x = c * (1 - Math.Abs((h % 2) - 1));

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

        public static void HslToLinearRgb(double h,
                                          double s,
                                          double l,
                                          out double r,
                                          out double g,
                                          out double b)
        {
            HslToRgb(h, s, l, out r, out g, out b);
            r = SrgbToLinear(r);
            g = SrgbToLinear(g);
            b = SrgbToLinear(b);
        }

        /// <summary>
        /// Inputs are channel fractions in [0, 1]. Grays get hue 0, which also avoids dividing by a
        /// zero delta.
        /// </summary>
        public static void RgbToHsl(double r,
                                    double g,
                                    double b,
                                    out double h,
                                    out double s,
                                    out double l)
        {
            double max = r;
            double min = r;
            if (g > max)
                max = g;
            if (b > max)
                max = b;
            if (g < min)
                min = g;
            if (b < min)
                min = b;

            double delta = max - min;
            double sum = max + min;

            // compute hue by applying piecewise formula
            if (r == g && g == b)
                h = 0;
            else if (r == max)
                h = (g - b) / delta;
            else if (g == max)
                h = (b - r) / delta + 2;
            else
                h = (r - g) / delta + 4;

            // Hue becomes a fraction of a turn. When red is the max and blue exceeds green it is
            // negative and is wrapped below. For example, (1, 0, 0.5) gives -0.5/6 ≈ -0.083, which
            // wraps to ≈ 0.917.
            h = h / 6;

            if (h < 0)
                h = h + 1;

            l = sum / 2;
            // Saturation is forced to 0 at pure black or white, where the denominator 1 - |sum -
            // 1| would be 0.
            s = l == 0 || l == 1 ? 0 : delta / (1 - Math.Abs(sum - 1));
        }

        public static void LinearRgbToHsl(double lr,
                                          double lg,
                                          double lb,
                                          out double h,
                                          out double s,
                                          out double l)
        {
            double r = LinearToSrgb(lr);
            double g = LinearToSrgb(lg);
            double b = LinearToSrgb(lb);
            RgbToHsl(r, g, b, out h, out s, out l);
        }

        /// <summary>
        /// Rounds half up for non-negative input, e.g. 0.5 becomes 128. No clamping is done here.
        /// </summary>
        public static int ToByte(double value) => (int) (255 * value + 0.5);

        public static double ByteToUnit(int value) => value / 255.0;
    }
}
