/*
 * Rewrites 32-bit pixels in place by running each pixel through a chain of color and alpha
 * operations. The constructor reads a BitmapEffects value and an optional color key. It adds one
 * operation object for each effect whose setting differs from its neutral value, in a fixed order
 * that is also the order in which they run. Convert walks the buffer four bytes at a time and
 * turns each byte into a 0–1 double. It passes the four channels by reference through every
 * operation in the array, then writes them back rounded. The operations are small private classes
 * sharing IPixelOperation: some hold precomputed constants, and the stateless ones are shared
 * singletons.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Imaging;

/// <summary>
/// A <see cref="PixelConverter"/> that implements color-transforming.
/// </summary>
internal sealed class BitmapEffectFilter : PixelConverter
{
    /// <summary>
    /// Built once in the constructor and only read by Convert. Its order is the order the effects
    /// run in, so each operation sees the output of the ones before it. It is empty when no effect
    /// differs from its neutral value.
    /// </summary>
    private readonly IPixelOperation[] operations;

    /// <summary>
    /// Initializes a new <see cref="BitmapEffectFilter"/> instance with the given effects and color key.
    /// </summary>
    public BitmapEffectFilter(BitmapEffects effects, int? colorKey)
    {
        // Capacity 8 is only a starting size; the list grows if more effects are present. Each
        // check below reads a null setting as its neutral value through GetValueOrDefault, so an
        // operation is added only when a setting differs from that value. A ColorReplaceOperation,
        // for example, is skipped only when both colors are zero or absent.
        var list = new List<IPixelOperation>(8);

        // Color replacement is added first, so it compares against the decoded source pixel before
        // anything else has changed it.
        if (effects.ClrReplColor1.GetValueOrDefault() != 0 || effects.ClrReplColor2.GetValueOrDefault() != 0)
            list.Add(new ColorReplaceOperation(effects.ClrReplColor1.GetValueOrDefault(), effects.ClrReplColor2.GetValueOrDefault()));

        if (effects.ClrChangeBrightness.GetValueOrDefault() != 0 || effects.ClrChangeContrast.GetValueOrDefault() != 0)
            list.Add(new BrightnessContrastOperation(effects.ClrChangeBrightness.GetValueOrDefault(), effects.ClrChangeContrast.GetValueOrDefault()));

        if (effects.HslHue.GetValueOrDefault() != 0 || effects.HslSaturation.GetValueOrDefault() != 0 || effects.HslLuminance.GetValueOrDefault() != 0)
            list.Add(new HslOperation(effects.HslHue.GetValueOrDefault(), effects.HslSaturation.GetValueOrDefault(), effects.HslLuminance.GetValueOrDefault()));

        if (effects.TintHue.GetValueOrDefault() != 0 || effects.TintSaturation.GetValueOrDefault() != 0)
            list.Add(new HueTint(effects.TintHue.GetValueOrDefault(), effects.TintSaturation.GetValueOrDefault()));

        if (effects.LumContrast.GetValueOrDefault() != 0 || effects.LumBrightness.GetValueOrDefault() != 0)
            list.Add(new LumContrastOperation(effects.LumBrightness.GetValueOrDefault(), effects.LumContrast.GetValueOrDefault()));

        // Grayscl is a flag, so the shared instance is added only when it is true.
        if (effects.Grayscl.GetValueOrDefault())
            list.Add(GrayscaleOperation.Instance);

        if (effects.DuotoneColor1.GetValueOrDefault() != 0 || effects.DuotoneColor2.GetValueOrDefault() != 0)
            list.Add(new DuotoneOperation(effects.DuotoneColor1.GetValueOrDefault(), effects.DuotoneColor2.GetValueOrDefault()));

        // The neutral threshold here is 128 rather than zero, so a missing value and an explicit
        // 128 both leave bi-level off.
        if (effects.BiLevelThreshold.GetValueOrDefault((byte)128) != 128)
            list.Add(new BiLevelOperation(effects.BiLevelThreshold.GetValueOrDefault((byte)128)));

        if (effects.FillOverlayColor.GetValueOrDefault() != 0)
            list.Add(new FillOverlay(effects.FillOverlayColor.GetValueOrDefault()));

        // For the alpha factors the neutral value is 1. AlphaMod 0.5, for example, adds an
        // AlphaScale that halves every alpha.
        if (effects.AlphaMod.GetValueOrDefault(1) != 1)
            list.Add(new AlphaScale(effects.AlphaMod.GetValueOrDefault(1)));

        if (effects.AlphaRepl.GetValueOrDefault(1) != 1)
            list.Add(new AlphaReplaceOperation(effects.AlphaRepl.GetValueOrDefault(1)));

        if (effects.AlphaCeiling.GetValueOrDefault())
            list.Add(AlphaCeilingOperation.Instance);

        if (effects.AlphaFloor.GetValueOrDefault())
            list.Add(AlphaFloorOperation.Instance);

        if (effects.AlphaInv.GetValueOrDefault())
            list.Add(AlphaInvertOperation.Instance);

        // A zero threshold counts as unset, so the Value read on the next line only runs when the
        // nullable holds a nonzero byte.
        if (effects.AlphaBiLevelThreshold.GetValueOrDefault() != 0)
            list.Add(new AlphaBiLevel(effects.AlphaBiLevelThreshold!.Value));

        if (effects.AlphaModFix.GetValueOrDefault(1) != 1)
            list.Add(new AlphaScaleFixed(effects.AlphaModFix.GetValueOrDefault(1)));

        // The color key is added last, so it is matched against the pixel after every other effect
        // has changed it.
        if (colorKey != null)
            list.Add(new ColorKeyOperation(colorKey!.Value));

        operations = list.ToArray();
    }

    /// <summary>
    /// Convert writes blue, green, red and alpha at byte offsets 0 to 3, which is the layout
    /// reported here along with the 32 bits per pixel below.
    /// </summary>
    public override PixelFormat2 OutputFormat()
    {
        return PixelFormat2.Bgra32;
    }

    protected override int GetBitsPerPixel()
    {
        return 32;
    }

    /// <summary>
    /// Expects width times height pixels of four bytes each, starting at offset with no row
    /// padding, because offset simply advances by 4 per pixel. A zero or negative width or height
    /// leaves the buffer untouched.
    /// </summary>
    public override void Convert(byte[] buffer, int offset, int width, int height)
    {
        int i, pixel;
        int count = operations.Length;

        pixel = 0;
        int total = width * height;

        while (pixel < total)
        {
            // Each byte becomes a fraction in [0, 1]; 128, for example, becomes about 0.502.
            double blue = buffer[offset + 0] / 255.0;
            double green = buffer[offset + 1] / 255.0;
            double red = buffer[offset + 2] / 255.0;
            double alpha = buffer[offset + 3] / 255.0;

            // The channels are passed by reference, so every operation edits the same four locals
            // in turn.
            for (i = 0; i < count; i++)
                operations[i].Apply(ref blue, ref green, ref red, ref alpha);

            // Adding 0.5 before the int cast rounds to nearest for non-negative values: 128/255 ×
            // 255 + 0.5 gives 128. Operations may leave a channel outside [0, 1], and the int
            // passes through ahc.mqu.mqy before the byte cast.
            buffer[offset + 0] = (byte)ahc.mqu.mqy((int)(blue * 255 + 0.5));
            buffer[offset + 1] = (byte)ahc.mqu.mqy((int)(green * 255 + 0.5));
            buffer[offset + 2] = (byte)ahc.mqu.mqy((int)(red * 255 + 0.5));
            buffer[offset + 3] = (byte)ahc.mqu.mqy((int)(alpha * 255 + 0.5));

            pixel++;
            offset += 4;
        }
    }

    /// <summary>
    /// Contract shared by every effect: read and overwrite any of the four channels, each held as a
    /// double that starts in [0, 1].
    /// </summary>
    private interface IPixelOperation
    {
        void Apply(ref double blue, ref double green, ref double red, ref double alpha);
    }

    /// <summary>
    /// Blends the pixel toward one fixed color, alpha channel included, using that color's own
    /// alpha as the weight.
    /// </summary>
    private sealed class FillOverlay : IPixelOperation
    {
        private readonly double blue;
        private readonly double green;
        private readonly double red;
        private readonly double alpha;
        private readonly double amount;
        private readonly double remaining;

        /// <summary>
        /// The packed int holds blue in the low byte, then green and red, with alpha in the high
        /// byte. An alpha of 0x80 gives amount 128/255 ≈ 0.502, so a channel of 1.0 under a black
        /// overlay ends near 0.498.
        /// </summary>
        public FillOverlay(int color)
        {
            blue = (color & 0xFF) / 255.0;
            green = ((color >> 8) & 0xFF) / 255.0;
            red = ((color >> 16) & 0xFF) / 255.0;
            alpha = ((color >> 24) & 0xFF) / 255.0;
            amount = alpha;
            remaining = 1 - amount;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            blue = blue * remaining + this.blue * amount;
            green = green * remaining + this.green * amount;
            red = red * remaining + this.red * amount;
            alpha = alpha * remaining + this.alpha * amount;
        }
    }

    /// <summary>
    /// Multiplies alpha by the AlphaMod factor; the colors are untouched and the product is not
    /// clamped here.
    /// </summary>
    private sealed class AlphaScale : IPixelOperation
    {
        private readonly double factor;

        public AlphaScale(double factor)
        {
            this.factor = factor;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            alpha = alpha * factor;
        }
    }

    /// <summary>
    /// Performs the same multiplication as AlphaScale, but is fed from AlphaModFix and runs later
    /// in the chain.
    /// </summary>
    private sealed class AlphaScaleFixed : IPixelOperation
    {
        private readonly double factor;

        public AlphaScaleFixed(double factor)
        {
            this.factor = factor;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            alpha = alpha * factor;
        }
    }

    /// <summary>
    /// Snaps alpha to fully opaque or fully transparent.
    /// </summary>
    private sealed class AlphaBiLevel : IPixelOperation
    {
        private readonly double threshold;

        public AlphaBiLevel(byte threshold)
        {
            this.threshold = threshold / 255.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            // The test is strictly greater. With threshold byte 128 the cutoff is 128/255, so a
            // source alpha of exactly 128 becomes 0 and 129 becomes 1.
            alpha = alpha > threshold ? 1 : 0;
        }
    }

    /// <summary>
    /// Shifts hue and scales saturation while keeping lightness, by converting to HSL with hue in
    /// degrees and back again.
    /// </summary>
    private sealed class HueTint : IPixelOperation
    {
        private readonly double hueShift;
        private readonly double saturationScale;

        public HueTint(double hue, double saturation)
        {
            // Hue is a fraction of a full turn, so 0.25 shifts by 90 degrees. Saturation 0.5 makes
            // the scale 1.5, and −1 makes it 0, which leaves every pixel gray.
            hueShift = hue * 360;
            saturationScale = 1 + saturation;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            double hue, saturation, lightness;

            RgbToHsl(red, green, blue, out hue, out saturation, out lightness);
            hue += hueShift;

            // A single wrap brings the shifted hue back into [0, 360) as long as the shift stays
            // within one turn either way.
            if (hue < 0) hue += 360;
            if (hue >= 360) hue -= 360;

            // Clamped because the scale can push saturation above 1 or below 0.
            saturation = Math.Max(0, Math.Min(1, saturation * saturationScale));

            HslToRgb(hue, saturation, lightness, out red, out green, out blue);
        }

        /// <summary>
        /// Standard RGB to HSL: lightness is the midpoint of the extreme channels, and hue is
        /// measured from whichever channel is largest. Pure red (1, 0, 0) gives delta 1, lightness
        /// 0.5, saturation 1 and hue 0. Pure green gives (0 − 0) / 1 + 2 = 2, which becomes 2 / 6 ×
        /// 360 = 120 degrees.
        /// </summary>
        private static void RgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness)
        {
            double max = Math.Max(red, Math.Max(green, blue));
            double min = Math.Min(red, Math.Min(green, blue));
            double delta = max - min;

            lightness = (max + min) / 2;

            // Equal channels are a gray, so hue and saturation are zero and a hue shift has no
            // visible effect.
            if (delta == 0)
            {
                hue = 0;
                saturation = 0;
            }
            else
            {
                saturation = lightness > 0.5 ? (delta / (2 - max - min)) : (delta / (max + min));

                if (max == red)
                {
                    // The +6 keeps the red sector non-negative when blue exceeds green: (1, 0,
                    // 0.5) gives −0.5 + 6 = 5.5, which is 330 degrees.
                    hue = (green - blue) / delta + (green < blue ? 6 : 0);
                }
                else if (max == green)
                {
                    hue = (blue - red) / delta + 2;
                }
                else
                {
                    hue = (red - green) / delta + 4;
                }

                hue = hue / 6;
                hue = hue * 360;
            }
        }

        /// <summary>
        /// Inverse of RgbToHsl: q and p are the highest and lowest channel values for this
        /// lightness and saturation, and each channel samples HueToChannel 120 degrees apart. Hue
        /// 0, saturation 1 and lightness 0.5 give q 1 and p 0. Red then reads 120 and gets q = 1,
        /// green reads 0 and gets p = 0, and blue reads −120, wrapped to 240, and gets p = 0.
        /// </summary>
        private static void HslToRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue)
        {
            if (saturation == 0)
            {
                red = green = blue = lightness;
            }
            else
            {
                double q = (lightness < 0.5) ? (lightness * (1 + saturation)) : (lightness + saturation - lightness * saturation);
                double p = 2 * lightness - q;

                red = HueToChannel(p, q, hue + 120);
                green = HueToChannel(p, q, hue);
                blue = HueToChannel(p, q, hue - 120);
            }
        }

        /// <summary>
        /// Piecewise profile over one turn: it rises from p to q across 0–60, stays at q up to 180,
        /// falls back to p across 180–240, and is p for the rest.
        /// </summary>
        private static double HueToChannel(double p, double q, double hue)
        {
            if (hue < 0) hue += 360;
            if (hue >= 360) hue -= 360;

            if (hue < 60)
                return p + (q - p) * hue / 60;
            if (hue < 180)
                return q;
            if (hue < 240)
                return p + (q - p) * (240 - hue) / 60;

            return p;
        }
    }

    /// <summary>
    /// Maps each pixel's luminance onto a gradient between two packed colors. Black lands on the
    /// first color and white on the second, and alpha is replaced by the same mix.
    /// </summary>
    private sealed class DuotoneOperation : IPixelOperation
    {
        private readonly double firstBlue;
        private readonly double firstGreen;
        private readonly double firstRed;
        private readonly double firstAlpha;
        private readonly double secondBlue;
        private readonly double secondGreen;
        private readonly double secondRed;
        private readonly double secondAlpha;

        public DuotoneOperation(int first, int second)
        {
            firstBlue = (first & 0xFF) / 255.0;
            firstGreen = ((first >> 8) & 0xFF) / 255.0;
            firstRed = ((first >> 16) & 0xFF) / 255.0;
            firstAlpha = ((first >> 24) & 0xFF) / 255.0;

            secondBlue = (second & 0xFF) / 255.0;
            secondGreen = ((second >> 8) & 0xFF) / 255.0;
            secondRed = ((second >> 16) & 0xFF) / 255.0;
            secondAlpha = ((second >> 24) & 0xFF) / 255.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            // The weights 0.299, 0.587 and 0.114 are the Rec. 601 luma coefficients and sum to 1.
            // A gray of 0.5 therefore gives luminance 0.5 and an even mix of both colors.
            double luminance = red * 0.299 + green * 0.587 + blue * 0.114;
            double inverse = 1 - luminance;

            blue = firstBlue * inverse + secondBlue * luminance;
            green = firstGreen * inverse + secondGreen * luminance;
            red = firstRed * inverse + secondRed * luminance;
            alpha = firstAlpha * inverse + secondAlpha * luminance;
        }
    }

    /// <summary>
    /// Works like HueTint, but takes integer inputs and also changes lightness by adding an offset.
    /// </summary>
    private sealed class HslOperation : IPixelOperation
    {
        private readonly double hueShift;
        private readonly double saturationScale;
        private readonly double luminanceOffset;

        public HslOperation(int hue, int saturation, int luminance)
        {
            // Hue arrives in 60000ths of a degree and the other inputs in 100000ths. Hue 5400000
            // shifts by 90 degrees, saturation 50000 scales by 1.5, and luminance −25000 lowers
            // lightness by 0.25.
            hueShift = hue / 60000.0;
            saturationScale = 1 + saturation / 100000.0;
            luminanceOffset = luminance / 100000.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            double hue, saturation, lightness;

            RgbToHsl(red, green, blue, out hue, out saturation, out lightness);
            hue += hueShift;

            if (hue < 0) hue += 360;
            if (hue >= 360) hue -= 360;

            saturation = Math.Max(0, Math.Min(1, saturation * saturationScale));
            // Lightness is shifted rather than scaled, then clamped to [0, 1]. An offset of +1
            // therefore turns every pixel white, since q and p both become 1.
            lightness = Math.Max(0, Math.Min(1, lightness + luminanceOffset));

            HslToRgb(hue, saturation, lightness, out red, out green, out blue);
        }

        /// <summary>
        /// Same conversion as the copy in HueTint.
        /// </summary>
        private static void RgbToHsl(double red, double green, double blue, out double hue, out double saturation, out double lightness)
        {
            double max = Math.Max(red, Math.Max(green, blue));
            double min = Math.Min(red, Math.Min(green, blue));
            double delta = max - min;

            lightness = (max + min) / 2;

            if (delta == 0)
            {
                hue = 0;
                saturation = 0;
            }
            else
            {
                saturation = lightness > 0.5 ? (delta / (2 - max - min)) : (delta / (max + min));

                if (max == red)
                {
                    hue = (green - blue) / delta + (green < blue ? 6 : 0);
                }
                else if (max == green)
                {
                    hue = (blue - red) / delta + 2;
                }
                else
                {
                    hue = (red - green) / delta + 4;
                }

                hue = hue / 6;
                hue = hue * 360;
            }
        }

        /// <summary>
        /// Same conversion as the copy in HueTint.
        /// </summary>
        private static void HslToRgb(double hue, double saturation, double lightness, out double red, out double green, out double blue)
        {
            if (saturation == 0)
            {
                red = green = blue = lightness;
            }
            else
            {
                double q = (lightness < 0.5) ? (lightness * (1 + saturation)) : (lightness + saturation - lightness * saturation);
                double p = 2 * lightness - q;

                red = HueToChannel(p, q, hue + 120);
                green = HueToChannel(p, q, hue);
                blue = HueToChannel(p, q, hue - 120);
            }
        }

        /// <summary>
        /// Same profile as the copy in HueTint.
        /// </summary>
        private static double HueToChannel(double p, double q, double hue)
        {
            if (hue < 0) hue += 360;
            if (hue >= 360) hue -= 360;

            if (hue < 60)
                return p + (q - p) * hue / 60;
            if (hue < 180)
                return q;
            if (hue < 240)
                return p + (q - p) * (240 - hue) / 60;

            return p;
        }
    }

    /// <summary>
    /// Replaces the color channels with their luminance and leaves alpha as it is. One shared
    /// instance serves every filter because it holds no state.
    /// </summary>
    private sealed class GrayscaleOperation : IPixelOperation
    {
        private GrayscaleOperation()
        {
        }

        public static readonly GrayscaleOperation Instance = new GrayscaleOperation();

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            double luminance = red * 0.299 + green * 0.587 + blue * 0.114;

            blue = luminance;
            green = luminance;
            red = luminance;
        }
    }

    private sealed class BrightnessContrastOperation : IPixelOperation
    {
        private readonly double brightness;
        private readonly double contrast;

        /// <summary>
        /// Both inputs are in 100000ths. Brightness 20000 adds 0.2, and contrast 100000 doubles
        /// distances from 0.5, so a channel of 0.75 becomes 0.25 × 2 + 0.5 + 0.2 = 1.2, which is
        /// left unclamped here.
        /// </summary>
        public BrightnessContrastOperation(int brightness, int contrast)
        {
            this.brightness = brightness / 100000.0;
            this.contrast = 1 + contrast / 100000.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            blue = (blue - 0.5) * contrast + 0.5 + brightness;
            green = (green - 0.5) * contrast + 0.5 + brightness;
            red = (red - 0.5) * contrast + 0.5 + brightness;
        }
    }

    /// <summary>
    /// Swaps opacity and transparency: an alpha of 0.25 becomes 0.75.
    /// </summary>
    private sealed class AlphaInvertOperation : IPixelOperation
    {
        private AlphaInvertOperation()
        {
        }

        public static readonly AlphaInvertOperation Instance = new AlphaInvertOperation();

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            alpha = 1 - alpha;
        }
    }

    /// <summary>
    /// Any alpha above zero becomes fully opaque; zero stays zero.
    /// </summary>
    private sealed class AlphaCeilingOperation : IPixelOperation
    {
        private AlphaCeilingOperation()
        {
        }

        public static readonly AlphaCeilingOperation Instance = new AlphaCeilingOperation();

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            if (alpha > 0)
                alpha = 1;
        }
    }

    /// <summary>
    /// Turns the color channels pure black or white by comparing luminance with the threshold, and
    /// leaves alpha alone. With a threshold of 200, a gray of 0.5 becomes black, since 0.5 is not
    /// above 200/255 ≈ 0.784.
    /// </summary>
    private sealed class BiLevelOperation : IPixelOperation
    {
        private readonly double threshold;

        public BiLevelOperation(byte threshold)
        {
            this.threshold = threshold / 255.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            double level = red * 0.299 + green * 0.587 + blue * 0.114 > threshold ? 1 : 0;

            blue = level;
            green = level;
            red = level;
        }
    }

    /// <summary>
    /// Scales the colors around mid-gray, with brightness added as half-steps before and after the
    /// scaling.
    /// </summary>
    private sealed class LumContrastOperation : IPixelOperation
    {
        private readonly double scale;
        private readonly double offset;

        public LumContrastOperation(double brightness, double contrast)
        {
            double factor = contrast + 1;

            // Below a factor of 1 the scale shrinks linearly; at or above 1 it grows as 1 / (2 −
            // factor). Contrast 0.5 gives factor 1.5 and scale 2, while contrast −0.5 gives scale
            // 0.5.
            scale = factor < 1 ? factor : 1 / (2 - factor);
            offset = brightness / 2;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            // With brightness 0.2 the offset is 0.1. With the scale of 2 from above, a channel of
            // 0.5 becomes 2 × 0.1 + 0.5 + 0.1 = 0.8.
            blue = scale * (blue + offset - 0.5) + 0.5 + offset;
            green = scale * (green + offset - 0.5) + 0.5 + offset;
            red = scale * (red + offset - 0.5) + 0.5 + offset;
        }
    }

    /// <summary>
    /// Makes one exact color transparent. Alpha drops to 0 only when all four channels equal the
    /// key after the earlier effects, and the color channels are kept.
    /// </summary>
    private sealed class ColorKeyOperation : IPixelOperation
    {
        private readonly double blue;
        private readonly double green;
        private readonly double red;
        private readonly double alpha;

        public ColorKeyOperation(int color)
        {
            blue = (color & 0xFF) / 255.0;
            green = ((color >> 8) & 0xFF) / 255.0;
            red = ((color >> 16) & 0xFF) / 255.0;
            alpha = ((color >> 24) & 0xFF) / 255.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            if (blue == this.blue && green == this.green && red == this.red && alpha == this.alpha)
                alpha = 0;
        }
    }

    /// <summary>
    /// Anything short of fully opaque becomes fully transparent.
    /// </summary>
    private sealed class AlphaFloorOperation : IPixelOperation
    {
        private AlphaFloorOperation()
        {
        }

        public static readonly AlphaFloorOperation Instance = new AlphaFloorOperation();

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            if (alpha < 1)
                alpha = 0;
        }
    }

    /// <summary>
    /// Swaps one exact BGRA color for another, alpha included. Because it runs first, it compares
    /// against the decoded source bytes, and both sides are built by the same division by 255.
    /// </summary>
    private sealed class ColorReplaceOperation : IPixelOperation
    {
        private readonly double fromBlue;
        private readonly double fromGreen;
        private readonly double fromRed;
        private readonly double fromAlpha;
        private readonly double toBlue;
        private readonly double toGreen;
        private readonly double toRed;
        private readonly double toAlpha;

        public ColorReplaceOperation(int from, int to)
        {
            fromBlue = (from & 0xFF) / 255.0;
            fromGreen = ((from >> 8) & 0xFF) / 255.0;
            fromRed = ((from >> 16) & 0xFF) / 255.0;
            fromAlpha = ((from >> 24) & 0xFF) / 255.0;
            toBlue = (to & 0xFF) / 255.0;
            toGreen = ((to >> 8) & 0xFF) / 255.0;
            toRed = ((to >> 16) & 0xFF) / 255.0;
            toAlpha = ((to >> 24) & 0xFF) / 255.0;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            if (blue == fromBlue && green == fromGreen && red == fromRed && alpha == fromAlpha)
            {
                blue = toBlue;
                green = toGreen;
                red = toRed;
                alpha = toAlpha;
            }
        }
    }

    /// <summary>
    /// Sets every pixel's alpha to the AlphaRepl value, whatever it was before.
    /// </summary>
    private sealed class AlphaReplaceOperation : IPixelOperation
    {
        private readonly double value;

        public AlphaReplaceOperation(double value)
        {
            this.value = value;
        }

        public void Apply(ref double blue, ref double green, ref double red, ref double alpha)
        {
            alpha = value;
        }
    }
}
