/*
 * Converts internal geometry, color, fill-rule, dash and rendering-intent values into their public
 * PDF types, and converts back for fill rules and intents. Most methods copy fields across
 * directly. The color methods read the brush's color space kind and take as many components as
 * that space uses.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

static class PdfConversionExtensions
{
    /// <summary>
    /// Indexed by the numeric value of ColorSpaceKind2. Slot 1 holds null, slots 4 and 5 both hold
    /// Pattern, and a kind above 5 throws IndexOutOfRangeException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfColorSpace[] ColorSpaces =
    {
        PdfColorSpace.DeviceGray,
        null,
        PdfColorSpace.DeviceRGB,
        PdfColorSpace.DeviceCMYK,
        PdfColorSpace.Pattern,
        PdfColorSpace.Pattern,
    };

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static FillRule2 ToNativeFillRule(this PdfFillRule a)
    {
        // Maps 0 to 1 and 1 to 0, so the two enums must number their rules in opposite order for
        // this to hold.
        return (FillRule2)(1 - (int)a);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfPoint ToPdfPoint(this Vector2 a)
    {
        return new PdfPoint(a.X, a.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfSize ToPdfSize(this DoubleSize a)
    {
        return new PdfSize(a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfRect ToPdfRect(this PreciseRect a)
    {
        return new PdfRect(a.GetLeft(), a.GetTop(), a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfRect ToPdfRectAt(this PreciseRect a, PdfPoint b)
    {
        // Moves to a bottom-up y axis placed at b: the new bottom is b.Y minus the rect's lower
        // edge. For example, y 10, height 20 and b.Y 100 give 100 - 30 = 70, and x is shifted by
        // b.X.
        return new PdfRect(a.GetX() + b.X, b.Y - (a.GetY() + a.GetHeight()), a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfMatrix ToPdfMatrix(this in Matrix3x2 a)
    {
        return new PdfMatrix(a.M11, a.M12, a.M21, a.M22, a.M31, a.M32);
    }

    internal static PdfFillRule ToPdfFillRule(this FillRule2 a)
    {
        // Any value other than NonZero becomes EvenOdd.
        return a == FillRule2.NonZero ? PdfFillRule.NonzeroWindingNumber : PdfFillRule.EvenOdd;
    }

    internal static List<PdfSubpath> ToSubpaths(this PathGeometry4 a)
    {
        var subpaths = new List<PdfSubpath>();
        // The collection built with an unsupported graphics state serves only as a sink that the
        // writer fills.
        new PdfSubpathCollection(PdfSubpathCollection.UnsupportedGraphicsState.Instance, subpaths).CreateWriter().afva(a.afrx()).afvk(a);
        // Each subpath's owner link is cleared so the returned subpaths no longer point at the
        // temporary collection.
        subpaths.ForEach(subpath => subpath.ownerCollection = null);

        return subpaths;
    }

    internal static PdfObjectKey ToRenderingIntent(this ColorKeyValue a)
    {
        switch (a)
        {
            case ColorKeyValue.Perceptual:
                return new PdfObjectKey(el.Perceptual);
            case ColorKeyValue.RelativeColorimetric:
                return new PdfObjectKey(el.RelativeColorimetric);
            case ColorKeyValue.Saturation:
                return new PdfObjectKey(el.Saturation);
            case ColorKeyValue.AbsoluteColorimetric:
                return new PdfObjectKey(el.AbsoluteColorimetric);
            default:
                // An unknown intent returns the default key.
                return default;
        }
    }

    internal static ColorKeyValue? ToNullableIntent(this PdfObjectKey? a)
    {
        // A null key and an unrecognized name both return null.
        if (a == null)
            return null;

        switch (a.Value.aljc())
        {
            case el.AbsoluteColorimetric:
                return ColorKeyValue.AbsoluteColorimetric;

            case el.RelativeColorimetric:
                return ColorKeyValue.RelativeColorimetric;

            case el.Saturation:
                return ColorKeyValue.Saturation;

            case el.Perceptual:
                return ColorKeyValue.Perceptual;

            default:
                return null;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PdfColorSpace ToColorSpace(this ColorSpaceKind2 a) => ColorSpaces[(int)a];

    internal static ColorValue4 CreateColorValue(this Brush4 a)
    {
        // Kinds other than gray, RGB and CMYK return null; the brush must hold at least as many
        // components as its kind reads.
        switch (a.jeq().__nd12025a39b8577326df9b010())
        {
            case ColorSpaceKind2.Gray:
                return new UnitValue(a[0]);

            case ColorSpaceKind2.Rgb:
                return new DoubleVector3(a[0], a[1], a[2]);

            case ColorSpaceKind2.Cmyk:
                return new CmykColorValues(a[0], a[1], a[2], a[3]);

            default:
                return null;
        }
    }

    internal static PdfColor ToPdfColor(this Brush4 a, out PdfBasicObject b)
    {
        // When the brush carries its own color value, any dictionary in that value's extra data
        // goes out through b. In that case the value is cast to WrappedPaint and its inner value
        // is used; otherwise b is SoftMask.abeg.
        if (a.jex(out ColorValue4 c))
        {
            b = c.ExtraData?.GetDictionary() ?? SoftMask.abeg;

            if (!ReferenceEquals(b, SoftMask.abeg))
                c = ((WrappedPaint)c).GetInner();

            return new PdfColor(a.jeq().__nd12025a39b8577326df9b010().ToColorSpace(), c);
        }

        // Without a stored color value, b is always SoftMask.abeg and the color is rebuilt from
        // the brush's components.
        b = SoftMask.abeg;

        switch (a.jeq().__nd12025a39b8577326df9b010())
        {
            case ColorSpaceKind2.Gray:
                return PdfColor.FromGray(a[0]);

            case ColorSpaceKind2.Rgb:
                return PdfColor.FromRgb(a[0], a[1], a[2]);

            case ColorSpaceKind2.Cmyk:
                return PdfColor.FromCmyk(a[0], a[1], a[2], a[3]);

            default:
                // An unknown kind returns a default PdfColor.
                return new PdfColor();
        }
    }

    internal static PdfLineDashPattern ToDashPattern(this DashPattern a, double b)
    {
        // When axkk reports true, the result is the solid pattern and no array is built.
        if (a.axkk())
            return PdfLineDashPatterns.Solid;

        var lineDashArray = new double[a.axki()];

        // Each dash entry and the value from axkh are scaled by b; for example, entries 2 and 1
        // with b 0.5 become 1 and 0.5.
        for (int i = 0; i < lineDashArray.Length; i++)
            lineDashArray[i] = a[i] * b;

        return new PdfLineDashPattern(lineDashArray, a.axkh() * b);
    }
}
