using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class DrawingComparer
{
    private RgbColor referenceColor;

    private bool hasReferenceColor;

    private readonly Queue<Drawing> pendingDrawings = new Queue<Drawing>();

    public bool MatchesLowerBound(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesLowerBoundChannel);
    }

    public bool MatchesUpperBound(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesUpperBoundChannel);
    }

    /// <summary>
    /// The reference starts at black and is raised, channel by channel, to the maximum of every
    /// colour in the second drawing. Every colour in the first drawing must then be at least that
    /// maximum on all three channels.
    /// </summary>
    public bool MatchesBlackBound(Drawing first, Drawing second)
    {
        referenceColor = new RgbColor(0, 0, 0);
        return VisitColors(second, MaximizeReference) && VisitColors(first, IsAtLeastReference);
    }

    /// <summary>
    /// The reference starts at white and is lowered to the channel-wise minimum of the second
    /// drawing's colours. Every colour in the first drawing must then be at most that minimum.
    /// </summary>
    public bool MatchesWhiteBound(Drawing first, Drawing second)
    {
        referenceColor = new RgbColor(255, 255, 255);
        return VisitColors(second, MinimizeReference) && VisitColors(first, (RgbColor color) => color <= referenceColor);
    }

    public bool MatchesScreenBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesScreenChannel);
    }

    public bool MatchesSoftLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesSoftLightChannel);
    }

    public bool MatchesHardLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesHardLightChannel);
    }

    public bool MatchesVividLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesVividLightChannel);
    }

    public bool MatchesReverseHardLightBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesReverseHardLightChannel);
    }

    public bool MatchesHalfBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesHalfChannel);
    }

    public bool MatchesNoneBlend(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.MatchesAll(other, MatchesNoneChannel);
    }

    public bool IsSameChromaAndLuma(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetChroma() == other.GetChroma() && color.GetLuma() == other.GetLuma();
    }

    public bool IsSameHueChromaAndLuma(Drawing first, Drawing second)
    {
        // A grey second colour, with chroma 0, has no defined hue, so only luma is compared.
        // Otherwise the first colour must have nonzero chroma before GetHue is called, because
        // GetHue divides by chroma.
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && ((other.GetChroma() == 0) ? (color.GetLuma() == other.GetLuma()) : (color.GetChroma() > 0 && color.GetHue() == other.GetHue() && color.GetLuma() == other.GetLuma()));
    }

    public bool IsSameLuma(Drawing first, Drawing second)
    {
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetLuma() == other.GetLuma();
    }

    public bool IsSameChromaAndHue(Drawing first, Drawing second)
    {
        // The chroma-0 test short-circuits before GetHue, which would otherwise divide by zero for
        // a grey.
        return TryGetUniformColor(first, out RgbColor color) && TryGetUniformColor(second, out RgbColor other) && color.GetChroma() == other.GetChroma() && (color.GetChroma() == 0 || color.GetHue() == other.GetHue());
    }

    private static bool MatchesLowerBoundChannel(byte value, byte other)
    {
        return value == byte.MaxValue || other == 0;
    }

    private static bool MatchesUpperBoundChannel(byte value, byte other)
    {
        return value == 0 || other == byte.MaxValue;
    }

    private static bool MatchesScreenChannel(byte value, byte other)
    {
        // A zero channel only pairs with zero. Otherwise other must be 255, and then value >= 0
        // always holds.
        return value != 0 ? (value >= 255 - other && other == byte.MaxValue) : (other == 0);
    }

    private static bool MatchesSoftLightChannel(byte value, byte other)
    {
        if (value == byte.MaxValue)
        {
            return other == byte.MaxValue;
        }
        // Reaching the lines below requires other to be greater than 255-value. For example, value
        // 230 needs other above 25.
        if (255 - value >= other)
        {
            return other == 0;
        }
        // Below 191 the expression under the square root is not positive, so such values are
        // rejected before Math.Sqrt is reached.
        if (value < 191)
        {
            return false;
        }
        // Both roots are accepted. For value 230: 4*230/255-3 = 0.608, whose square root is 0.780;
        // (1-0.780)/2*255 rounds to 28 and (1+0.780)/2*255 rounds to 227.
        double num = Math.Sqrt(4.0 * (value / 255.0) - 3.0);
        return other == (byte)((1.0 - num) / 2.0 * 255.0 + 0.5) || other == (byte)((1.0 + num) / 2.0 * 255.0 + 0.5);
    }

    private static bool MatchesHardLightChannel(byte value, byte other)
    {
        // The lower half doubles other, so other 100 is checked as 200. The upper half maps
        // 129..255 onto 3..255 through 2*other-255.
        return (other <= 128) ? MatchesLowerBoundChannel(value, (byte)(2 * other)) : MatchesUpperBoundChannel(value, (byte)(2 * other - 255));
    }

    private static bool MatchesVividLightChannel(byte value, byte other)
    {
        if (other <= 128)
        {
            if (value <= 128)
            {
                double num = value / 255.0;
                double num2 = num * num;
                return other == (byte)(num2 / (2.0 * num2 - 2.0 * num + 1.0) + 0.5);
            }
        }
        else if (value > 128)
        {
            double num3 = value / 255.0;
            double num4 = 0.0 - Math.Sqrt(num3);
            double num5 = 2.0 * num3;
            return other == (byte)((num4 + num5) / (2.0 * num4 + num5 + 1.0) + 0.5);
        }
        return false;
    }

    private static bool MatchesReverseHardLightChannel(byte value, byte other)
    {
        // The same rule as hard light, with the two channels swapped.
        return MatchesHardLightChannel(other, value);
    }

    private static bool MatchesHalfChannel(byte value, byte other)
    {
        if (value < other)
        {
            return value == 0;
        }
        // The doubling is done in int, so for other 128 and above it exceeds every byte value and
        // never matches.
        return value == 2 * other;
    }

    private static bool MatchesNoneChannel(byte value, byte other)
    {
        return value == 0 || other == 128;
    }

    /// <summary>
    /// The first accepted colour becomes the reference, and every later colour must equal it.
    /// Because referenceColor and the queue are instance state, one comparer must not be used from
    /// two threads at once.
    /// </summary>
    private bool TryGetUniformColor(Drawing drawing, out RgbColor color)
    {
        hasReferenceColor = false;
        if (VisitColors(drawing, MatchesReferenceColor))
        {
            color = referenceColor;
            return true;
        }
        color = default(RgbColor);
        return false;
    }

    private bool VisitColors(Drawing drawing, Predicate<RgbColor> accept)
    {
        pendingDrawings.Enqueue(drawing);
        bool result = VisitColors(accept);
        // Any drawings still queued after an early rejection are cleared, so they cannot leak into
        // the next walk on this instance.
        pendingDrawings.Clear();
        return result;
    }

    /// <summary>
    /// Walks the queue breadth-first with a budget of 16384 drawings. A tree larger than that, or
    /// one that loops back on itself through brushes, counts as not matching rather than running
    /// on.
    /// </summary>
    private bool VisitColors(Predicate<RgbColor> accept)
    {
        int remaining = 16384;
        while (pendingDrawings.Count > 0)
        {
            if (--remaining < 0 || RejectsDrawing(pendingDrawings.Dequeue(), accept))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A DrawingGroup is passed only at full opacity with no mask or bitmap effect, since any of
    /// those alters the colours drawn. Its children are queued rather than recursed into, so
    /// nesting depth never grows the call stack.
    /// </summary>
    private bool RejectsDrawing(Drawing drawing, Predicate<RgbColor> accept)
    {
        Pen pen;
        if (drawing is DrawingGroup drawingGroup)
        {
            if (drawingGroup.Opacity == 1.0 && drawingGroup.OpacityMask == null && drawingGroup.BitmapEffect == null && drawingGroup.BitmapEffectInput == null)
            {
                DrawingCollection children = drawingGroup.Children;
                for (int i = 0; i < children.Count; i++)
                {
                    Drawing item = children[i];
                    pendingDrawings.Enqueue(item);
                }
                return false;
            }
            return true;
        }
        if (!(drawing is GeometryDrawing geometryDrawing))
        {
            if (drawing is GlyphRunDrawing glyphRunDrawing)
            {
                return glyphRunDrawing.GlyphRun != null && RejectsBrush(glyphRunDrawing.ForegroundBrush, accept);
            }
            if (drawing is ImageDrawing imageDrawing)
            {
                return !imageDrawing.Rect.IsEmpty && RejectsImageSource(imageDrawing.ImageSource, accept);
            }
            if (drawing is VideoDrawing videoDrawing)
            {
                return videoDrawing.Player != null && !videoDrawing.Rect.IsEmpty;
            }
            // A Drawing subtype not listed here throws instead of being treated as matching.
            throw new NotSupportedException();
        }
        if (geometryDrawing.Geometry == null)
        {
            return false;
        }
        // A pen with zero or negative thickness draws nothing, so its brush is ignored. A geometry
        // with no Geometry contributes no colour and is skipped.
        return ((pen = geometryDrawing.Pen) != null && pen.Thickness > 0.0 && RejectsBrush(pen.Brush, accept)) || RejectsBrush(geometryDrawing.Brush, accept);
    }

    private bool RejectsBrush(Brush brush, Predicate<RgbColor> accept)
    {
        if (brush == null)
        {
            return false;
        }
        // Any partial brush opacity blends with what lies below, so the brush cannot give a single
        // solid colour.
        if (brush.Opacity != 1.0)
        {
            return true;
        }
        // Every gradient stop must pass on its own, so a gradient whose stops all share one colour
        // is still accepted.
        if (brush is GradientBrush gradientBrush)
        {
            foreach (GradientStop stop in gradientBrush.GradientStops)
            {
                if (!AcceptsColor(stop.Color, accept))
                {
                    return true;
                }
            }
            return false;
        }
        if (!(brush is TileBrush tileBrush))
        {
            switch (brush)
            {
                case SolidColorBrush solidColorBrush:
                    return !AcceptsColor(solidColorBrush.Color, accept);
                case BitmapCacheBrush _:
                    return true;
                default:
                    throw new NotSupportedException();
            }
        }
        if (!(tileBrush is DrawingBrush drawingBrush))
        {
            if (!(tileBrush is ImageBrush imageBrush))
            {
                if (!(tileBrush is VisualBrush visualBrush))
                {
                    throw new NotSupportedException();
                }
                return visualBrush.Visual != null;
            }
            return RejectsImageSource(imageBrush.ImageSource, accept);
        }
        // Drawing brushes and DrawingImages are not inspected here. Their content is queued and
        // checked by the same walk.
        Drawing drawing = drawingBrush.Drawing;
        if (drawing != null)
        {
            pendingDrawings.Enqueue(drawing);
        }
        return false;
    }

    private bool RejectsImageSource(ImageSource imageSource, Predicate<RgbColor> accept)
    {
        if (imageSource == null)
        {
            return false;
        }
        // Bitmap pixels are never inspected, so any raster source rejects.
        if (imageSource is BitmapSource || imageSource is System.Windows.Interop.D3DImage)
        {
            return true;
        }
        if (imageSource is DrawingImage drawingImage)
        {
            Drawing drawing = drawingImage.Drawing;
            if (drawing != null)
            {
                pendingDrawings.Enqueue(drawing);
            }
            return false;
        }
        throw new NotSupportedException();
    }

    private static bool AcceptsColor(Color color, Predicate<RgbColor> accept)
    {
        // Only fully opaque colours can pass; any alpha below 255 rejects.
        return color.A == byte.MaxValue && accept(new RgbColor(color.R, color.G, color.B));
    }

    private bool MatchesReferenceColor(RgbColor color)
    {
        if (hasReferenceColor)
        {
            return referenceColor == color;
        }
        hasReferenceColor = true;
        referenceColor = color;
        return true;
    }

    private bool MinimizeReference(RgbColor color)
    {
        referenceColor.MinimizeWith(color);
        return true;
    }

    private bool MaximizeReference(RgbColor color)
    {
        referenceColor.MaximizeWith(color);
        return true;
    }

    private bool IsAtLeastReference(RgbColor color)
    {
        return color >= referenceColor;
    }

    private struct RgbColor : IEquatable<RgbColor>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Red;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Green;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Blue;

        public RgbColor(byte red, byte green, byte blue)
        {
            Red = red;
            Green = green;
            Blue = blue;
        }

        public bool MatchesAll(RgbColor other, Func<byte, byte, bool> match)
        {
            return match(Red, other.Red) && match(Green, other.Green) && match(Blue, other.Blue);
        }

        public void MinimizeWith(RgbColor other)
        {
            Red = Math.Min(Red, other.Red);
            Green = Math.Min(Green, other.Green);
            Blue = Math.Min(Blue, other.Blue);
        }

        public void MaximizeWith(RgbColor other)
        {
            Red = Math.Max(Red, other.Red);
            Green = Math.Max(Green, other.Green);
            Blue = Math.Max(Blue, other.Blue);
        }

        /// <summary>
        /// Precondition: chroma must be nonzero. For a grey, num4 is 0 and the result is NaN or
        /// infinite. The result lies in degrees from 0 up to 360; for example, pure green (0,255,0)
        /// gives (0-0)/1+2 = 2, times 60 = 120.
        /// </summary>
        public double GetHue()
        {
            double num = Red / 255.0;
            double num2 = Green / 255.0;
            double num3 = Blue / 255.0;
            double num4 = GetChroma() / 255.0;
            double num5 = Math.Max(Math.Max(Red, Green), Blue);
            double num6;
            if (num5 == Red)
            {
                num6 = (num2 - num3) / num4;
            }
            else if (num5 == Green)
            {
                num6 = (num3 - num) / num4 + 2.0;
            }
            else
            {
                num6 = (num - num2) / num4 + 4.0;
            }
            num6 *= 60.0;
            if (num6 < 0.0)
            {
                num6 += 360.0;
            }
            return num6;
        }

        public byte GetLuma()
        {
            // The weights sum to 1.0, so the result stays within a byte, and the +0.5 rounds. Pure
            // red (255,0,0) gives 76.5+0.5, which truncates to 77.
            return (byte)(0.3 * Red + 0.59 * Green + 0.11 * Blue + 0.5);
        }

        public byte GetChroma()
        {
            return (byte)((double)Math.Max(Math.Max(Red, Green), Blue) - Math.Min(Math.Min(Red, Green), Blue));
        }

        public bool Equals(RgbColor other)
        {
            return Red == other.Red && Green == other.Green && Blue == other.Blue;
        }

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            if (obj is RgbColor)
            {
                RgbColor other = (RgbColor)obj;
                return Equals(other);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Packs the three bytes into the low 24 bits, so distinct colours always get distinct
            // hashes.
            return (Red << 16) | (Green << 8) | Blue;
        }

        public override string ToString()
        {
            return $"{StringResources.GetString(1104258321)}{Red}{StringResources.GetString(1104258330)}{Green}{StringResources.GetString(1104258313)}{Blue}";
        }

        public static bool operator==(RgbColor left, RgbColor right)
        {
            return left.Red == right.Red && left.Green == right.Green && left.Blue == right.Blue;
        }

        public static bool operator!=(RgbColor left, RgbColor right)
        {
            if (left.Red == right.Red && left.Green == right.Green)
            {
                return left.Blue != right.Blue;
            }
            return true;
        }

        /// <summary>
        /// A channel-wise partial order, not a total one. (10,0,0) and (0,10,0) are neither &lt;=
        /// nor &gt;= each other.
        /// </summary>
        public static bool operator <=(RgbColor left, RgbColor right)
        {
            if (left.Red <= right.Red && left.Green <= right.Green)
            {
                return left.Blue <= right.Blue;
            }
            return false;
        }

        public static bool operator >=(RgbColor left, RgbColor right)
        {
            if (left.Red >= right.Red && left.Green >= right.Green)
            {
                return left.Blue >= right.Blue;
            }
            return false;
        }
    }
}
