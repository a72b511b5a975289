/*
 * Decides whether two WPF drawings stand in a per-channel color relation for a set of blend modes,
 * or share chroma, hue or luma. Each check reduces a drawing to colors by walking its tree
 * breadth-first through a shared queue of groups, geometry, glyph runs, images and brushes.
 * Translucency, masks, effects, bitmaps, video or visual content abort the walk as a failure. Most
 * checks need a drawing to carry exactly one opaque color, while the max and min checks fold the
 * second drawing's colors into a bound and test the first against it. The queue and the two color
 * fields hold per-call state, so an instance runs one check at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class DrawingBlendChecker
{
    /// <summary>
    /// The working color: either the single color found by TryGetColorFromDrawing, or the running
    /// per-channel maximum or minimum in the max and min checks.
    /// </summary>
    private RgbColor _defaultColor;
    /// <summary>
    /// Becomes true once TryGetColorFromColor has stored the first color, so later colors are
    /// compared with it instead of replacing it.
    /// </summary>
    private bool _isRuntimeDefaultColorSet;
    /// <summary>
    /// Drawings still to visit in the current walk; brushes and image sources add nested drawings
    /// here instead of recursing.
    /// </summary>
    private readonly Queue<Drawing> _queue = new Queue<Drawing>();

    public bool IsSourceOverCompatible(Drawing drawing1, Drawing drawing2)
    {
        // Both drawings must reduce to one opaque color; color1 is copied out before the second
        // walk overwrites _defaultColor.
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            // Each channel needs 255 in drawing1 or 0 in drawing2; e.g. (255,10,0) against (3,0,0)
            // passes, since red is 255 in the first and green and blue are 0 in the second.
            return color1.AllChannelsMatch(color2, DarkenColor);
        }

        return false;
    }

    public bool IsDestinationOverCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            // Mirror of the check above: each channel needs 0 in drawing1 or 255 in drawing2.
            return color1.AllChannelsMatch(color2, LightenColor);
        }

        return false;
    }

    public bool IsMaxCompatible(Drawing drawing1, Drawing drawing2)
    {
        // Starts from black so the fold below yields drawing2's per-channel maximum; if drawing2
        // has no opaque colors the bound stays black and any color of drawing1 passes the
        // comparison.
        _defaultColor = new RgbColor(0, 0, 0);

        return EnumerateColors(drawing2, color =>
            {
                // Mutates the field in place; the lambda accepts everything, so only non-opaque or
                // unsupported content, or the visit limit, can fail this walk.
                _defaultColor.TakeMaximum(color);
                return true;
            }) &&
            EnumerateColors(drawing1, color => color >= _defaultColor);
    }

    public bool IsMinCompatible(Drawing drawing1, Drawing drawing2)
    {
        // Same scheme with white as the start: drawing2's colors fold into a per-channel minimum
        // and no drawing1 color may exceed it in any channel.
        _defaultColor = new RgbColor(255, 255, 255);

        return EnumerateColors(drawing2, TakeMinimumColor) &&
            EnumerateColors(drawing1, IsNotAboveDefaultColor);
    }

    public bool IsMultiplyCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, MultiplyMatches);
        }

        return false;
    }

    public bool IsSoftLightCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, SoftLightMatches);
        }

        return false;
    }

    public bool IsOverlayCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, OverlayMatches);
        }

        return false;
    }

    public bool IsSoftCompositeCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, SoftCompositeMatches);
        }

        return false;
    }

    public bool IsHardLightCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, HardLightMatches);
        }

        return false;
    }

    public bool IsSubtractCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, SubtractMatches);
        }

        return false;
    }

    public bool IsAverageCompatible(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            return color1.AllChannelsMatch(color2, AverageMatches);
        }

        return false;
    }

    public bool HasSameChromaAndLuma(Drawing drawing1, Drawing drawing2) =>
        TryGetColorFromDrawing(drawing1, out var color1) &&
        TryGetColorFromDrawing(drawing2, out var color2) &&
        color1.GetChroma() == color2.GetChroma() &&
        color1.GetLuma() == color2.GetLuma();

    public bool MatchesHueAndLuma(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            // Hue is only meaningful when chroma is nonzero, because GetHue divides by chroma; a
            // grey color2 needs only equal luma, a chromatic one also needs a chromatic color1
            // with an identical hue.
            if (color2.GetChroma() != 0)
                return color1.GetChroma() > 0 && color1.GetHue() == color2.GetHue() && color1.GetLuma() == color2.GetLuma();

            return color1.GetLuma() == color2.GetLuma();
        }

        return false;
    }

    public bool HasSameLuma(Drawing drawing1, Drawing drawing2) =>
        TryGetColorFromDrawing(drawing1, out var color1) &&
        TryGetColorFromDrawing(drawing2, out var color2) &&
        color1.GetLuma() == color2.GetLuma();

    public bool HasSameChromaAndHue(Drawing drawing1, Drawing drawing2)
    {
        if (TryGetColorFromDrawing(drawing1, out var color1) &&
            TryGetColorFromDrawing(drawing2, out var color2))
        {
            var chroma = color1.GetChroma();

            // Two greys with chroma 0 match without comparing hue, which would divide by zero.
            if (chroma == color2.GetChroma())
                return chroma == 0 || color1.GetHue() == color2.GetHue();
        }

        return false;
    }

    private static bool DarkenColor(byte color1, byte color2) =>
        color1 == 255 || color2 == 0;

    private static bool LightenColor(byte color1, byte color2) =>
        color1 == 0 || color2 == 255;

    private static bool MultiplyMatches(byte x, byte y)
    {
        // A zero channel in drawing1 needs zero in drawing2; otherwise y must be 255, and then the
        // inverse is 0, so x 10 with y 255 passes while y 254 fails.
        if (x == 0)
            return y == 0;

        var inverse = 255 - y;

        return x >= inverse && y == 255;
    }

    private static bool SoftLightMatches(byte x, byte y)
    {
        if (x == 255)
            return y == 255;

        // When y is at most 255 - x only y 0 matches; e.g. x 100 accepts y 0 and rejects y 50.
        if (255 - x >= y)
            return y == 0;

        // Below 191 the root argument 4*x/255 - 3 is negative. Example: x 204 gives a root of
        // about 0.447, so the two rounded candidates are 70 and 185.
        if (x < 191)
            return false;

        var square = Math.Sqrt(4 * (x / 255d) - 3);
        var expected = (byte)((1 - square) / 2 * 255 + 0.5);
        var expected2 = (byte)((1 + square) / 2 * 255 + 0.5);

        return y == expected || y == expected2;
    }

    private static bool OverlayMatches(byte x, byte y)
    {
        // For y = 128, 2 * y is 256, which is clamped to 255.
        if (y <= 128)
            return DarkenColor(x, (byte)Math.Min(2 * y, 255));

        // Above 128 the channel maps to 2*y - 255 for LightenColor: y 200 maps to 145, so x must
        // be 0, and y 255 maps to 255, so any x passes. Below, y 100 doubles to 200 for
        // DarkenColor and needs x 255.
        return LightenColor(x, (byte)(2 * y - 255));
    }

    private static bool SoftCompositeMatches(byte x, byte y)
    {
        // Both channels must lie on the same side of 128. Example: x 128 gives d2 0.252 over a
        // denominator of 0.5, and adding 0.5 rounds to an expected 1; x 0 gives 0.
        if (y <= 128)
        {
            if (x <= 128)
            {
                var d1 = x / 255d;
                var d2 = d1 * d1;
                var expected = (byte)(d2 / (2 * d2 - 2 * d1 + 1) + 0.5);

                return y == expected;
            }

            return false;
        }
        else
        {
            if (x > 128)
            {
                var d1 = x / 255d;
                var d2 = -Math.Sqrt(d1);
                var d3 = 2 * d1;
                // Example: x 255 gives d2 -1 and d3 2, so the quotient is 1/1 and expected rounds
                // to 1.
                var expected = (byte)((d2 + d3) / (2 * d2 + d3 + 1) + 0.5);

                return y == expected;
            }

            return false;
        }
    }

    /// <summary>
    /// Overlay with the two channels' roles swapped.
    /// </summary>
    private static bool HardLightMatches(byte x, byte y) =>
        OverlayMatches(y, x);

    private static bool SubtractMatches(byte x, byte y)
    {
        // Below y only x 0 matches; otherwise x must be exactly twice y, so 100 and 50 pass, 100
        // and 49 fail, and 0 and 0 pass.
        if (x < y)
            return x == 0;

        return x == 2 * y;
    }

    private static bool AverageMatches(byte x, byte y) =>
        x == 0 || y == 128;

    private bool TryGetColorFromDrawing(Drawing drawing, out RgbColor actualColor)
    {
        // Reset so the first color met is stored; a drawing with no opaque color, such as an empty
        // group, leaves the flag false and fails.
        _isRuntimeDefaultColorSet = false;

        if (EnumerateColors(drawing, TryGetColorFromColor) && _isRuntimeDefaultColorSet)
        {
            actualColor = _defaultColor;

            return true;
        }

        actualColor = default;

        return false;
    }

    private bool EnumerateColors(Drawing drawing, Predicate<RgbColor> predicate)
    {
        _queue.Enqueue(drawing);

        var result = EnumerateColors(predicate);

        // A failed walk returns early with drawings still queued, and they would otherwise be
        // visited by the next walk.
        _queue.Clear();

        return result;
    }

    private bool EnumerateColors(Predicate<RgbColor> predicate)
    {
        // Bounds the walk to 16384 visited drawings; past that the walk reports failure just as
        // unsupported content does.
        var timeout = 16384;

        while (_queue.Count > 0)
        {
            // A true result from a single drawing aborts the walk, so the walk succeeds only when
            // the queue drains within the limit.
            if (--timeout < 0 || TryEnumerateColorsFromDrawing(_queue.Dequeue(), predicate))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true when the drawing can't be reduced to plain colors or the predicate rejected
    /// one; false means go on, with any children or nested drawings already queued.
    /// </summary>
    private bool TryEnumerateColorsFromDrawing(Drawing drawing, Predicate<RgbColor> predicate)
    {
        switch (drawing)
        {
            case DrawingGroup group:

                // Group opacity, masks and effects change the children's colors, so the walk stops
                // here.
                if (group.Opacity != 1 || group.OpacityMask is not null ||
                    group.BitmapEffect is not null || group.BitmapEffectInput is not null)
                    return true;

                foreach (var item in group.Children)
                    _queue.Enqueue(item);

                break;

            case GeometryDrawing geometry:

                // A geometry, glyph or image drawing with no content, or a video without a player,
                // draws nothing and is skipped.
                if (geometry.Geometry is null)
                    break;

                var pen = geometry.Pen;

                // A stroked pen is checked first, and if it aborts the fill is not read; a
                // zero-thickness pen is ignored, and a null brush adds nothing.
                return pen is not null && pen.Thickness > 0 && TryEnumerateColorsFromBrush(pen.Brush, predicate) ||
                    TryEnumerateColorsFromBrush(geometry.Brush, predicate);

            case GlyphRunDrawing glyphRun:

                if (glyphRun.GlyphRun is null)
                    break;

                return TryEnumerateColorsFromBrush(glyphRun.ForegroundBrush, predicate);

            case ImageDrawing image:

                if (image.Rect.IsEmpty)
                    break;

                return TryEnumerateColorsFromImageSource(image.ImageSource, predicate);

            case VideoDrawing video:

                if (video.Player is null)
                    break;

                // Video has no fixed color, so a visible video aborts the walk.
                return !video.Rect.IsEmpty;

            default:
                throw new NotSupportedException();
        }

        return false;
    }

    private bool TryEnumerateColorsFromBrush(Brush brush, Predicate<RgbColor> predicate)
    {
        if (brush is null)
            return false;

        // Non-opaque brush opacity changes the colors, so the walk stops.
        if (brush.Opacity != 1)
            return true;

        switch (brush)
        {
            case SolidColorBrush solid:

                // Aborts when the color isn't fully opaque or the predicate rejects it.
                return !TryEnumerateColorFromColor(solid.Color, predicate);

            case GradientBrush gradient:

                // Every stop must be opaque and accepted; under the single-color test, stops that
                // repeat one color pass and two different colors fail.
                foreach (var stop in gradient.GradientStops)
                {
                    if (!TryEnumerateColorFromColor(stop.Color, predicate))
                        return true;
                }

                return false;

            case TileBrush tile:

                switch (tile)
                {
                    case DrawingBrush drawing:

                        var texture = drawing.Drawing;
                        if (texture is not null)
                            _queue.Enqueue(texture);

                        break;

                    case ImageBrush image:

                        return TryEnumerateColorsFromImageSource(image.ImageSource, predicate);

                    case VisualBrush visual:

                        // A visual brush with content has no fixed color and aborts.
                        return visual.Visual is not null;

                    default:

                        throw new NotSupportedException();
                }

                break;

            case BitmapCacheBrush:

                return true;

            default:
                throw new NotSupportedException();
        }

        return false;
    }

    private bool TryEnumerateColorsFromImageSource(ImageSource source, Predicate<RgbColor> predicate)
    {
        switch (source)
        {
            case null:

                break;

            // Bitmaps and Direct3D surfaces hold per-pixel colors and abort; only drawing images
            // are followed into their drawing.
            case BitmapSource:
            case D3DImage:

                return true;

            case DrawingImage:

                var drawingSource = source as DrawingImage;
                var drawing = drawingSource!.Drawing;

                if (drawing is not null)
                    _queue.Enqueue(drawing);

                break;

            default:
                throw new NotSupportedException();
        }

        return false;
    }

    /// <summary>
    /// Any alpha below 255 yields false, which the brush code turns into an abort.
    /// </summary>
    private static bool TryEnumerateColorFromColor(Color color, Predicate<RgbColor> predicate) =>
        color.A == 255 && predicate(new RgbColor(color.R, color.G, color.B));

    /// <summary>
    /// The first color is stored and each later one must equal it, so two different opaque colors
    /// fail the single-color test.
    /// </summary>
    private bool TryGetColorFromColor(RgbColor actualColor)
    {
        if (_isRuntimeDefaultColorSet)
            return _defaultColor == actualColor;

        _isRuntimeDefaultColorSet = true;

        _defaultColor = actualColor;

        return true;
    }

    private bool TakeMinimumColor(RgbColor actualColor)
    {
        _defaultColor.TakeMinimum(actualColor);

        return true;
    }

    private bool IsNotAboveDefaultColor(RgbColor actualColor) =>
        actualColor <= _defaultColor;

    /// <summary>
    /// RGB triple without alpha; TakeMinimum and TakeMaximum change it in place, which works on the
    /// _defaultColor field because that field isn't readonly.
    /// </summary>
    private struct RgbColor : IEquatable<RgbColor>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Red;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Green;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public byte Blue;

        public RgbColor(byte r, byte g, byte b)
        {
            Red = r;
            Green = g;
            Blue = b;
        }

        /// <summary>
        /// This color's channel is passed first and the other's second; the check stops at the
        /// first channel that fails.
        /// </summary>
        public bool AllChannelsMatch(in RgbColor color, Func<byte, byte, bool> predicate) =>
            predicate(Red, color.Red) && predicate(Green, color.Green) && predicate(Blue, color.Blue);

        public void TakeMinimum(in RgbColor color)
        {
            Red = Math.Min(Red, color.Red);
            Green = Math.Min(Green, color.Green);
            Blue = Math.Min(Blue, color.Blue);
        }

        public void TakeMaximum(in RgbColor color)
        {
            Red = Math.Max(Red, color.Red);
            Green = Math.Max(Green, color.Green);
            Blue = Math.Max(Blue, color.Blue);
        }

        /// <summary>
        /// Hue in degrees from 0 up to 360; e.g. (255,128,0) has red as maximum and a delta of 1,
        /// giving about 0.502 * 60 = 30.1. Callers check chroma first, since a delta of 0 divides
        /// by zero.
        /// </summary>
        public double GetHue()
        {
            double r = Red / 255d, g = Green / 255d, b = Blue / 255d;
            double delta = GetChroma() / 255d, hue;

            var max = Math.Max(Math.Max(Red, Green), Blue);

            if (max == Red)
                hue = (g - b) / delta;
            else if (max == Green)
                hue = (b - r) / delta + 2;
            else
                hue = (r - g) / delta + 4;

            hue *= 60;

            if (hue < 0)
                hue += 360;

            return hue;
        }

        /// <summary>
        /// Weighted sum, rounded; e.g. pure red gives 76.5 + 0.5, stored as 77.
        /// </summary>
        public byte GetLuma() => (byte)(0.3 * Red + 0.59 * Green + 0.11 * Blue + 0.5);

        /// <summary>
        /// Largest channel minus smallest; e.g. (200,50,0) gives 200.
        /// </summary>
        public byte GetChroma() => (byte)(Math.Max(Math.Max(Red, Green), Blue) - Math.Min(Math.Min(Red, Green), Blue));

        public bool Equals(RgbColor other) => Red == other.Red && Green == other.Green && Blue == other.Blue;

        public override bool Equals([NotNullWhen(true)] object? obj)
        {
            if (obj is RgbColor)
            {
                var other = (RgbColor)obj;

                return Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Packs the three channels into 24 bits, so distinct colors get distinct hashes.
        /// </summary>
        public override int GetHashCode() => Red << 16 | Green << 8 | Blue;

        public override string ToString() => $"R={Red},G={Green},B={Blue}";

        public static bool operator ==(RgbColor left, RgbColor right) =>
            left.Red == right.Red && left.Green == right.Green && left.Blue == right.Blue;

        public static bool operator !=(RgbColor left, RgbColor right) =>
            left.Red != right.Red || left.Green != right.Green || left.Blue != right.Blue;

        /// <summary>
        /// The comparison runs per channel, so (255,0,0) and (0,255,0) are neither &lt;= nor &gt;=
        /// each other.
        /// </summary>
        public static bool operator <=(RgbColor left, RgbColor right) =>
            left.Red <= right.Red && left.Green <= right.Green && left.Blue <= right.Blue;

        public static bool operator >=(RgbColor left, RgbColor right) =>
            left.Red >= right.Red && left.Green >= right.Green && left.Blue >= right.Blue;
    }
}
