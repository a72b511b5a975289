/*
 * Two groups of static helpers. TypeConversions holds extension methods that map between parallel
 * geometry, fill-rule, rendering-intent and color types; the color methods share the _colorSpaces
 * table indexed by ColorModel. DocumentLayoutHelpers turns border specs and a FrameStyle into
 * document objects: a resolved single border, an inline or floating layout, a rotation, and a
 * shape's fill and outline. The only shared state is the static table, so the methods can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Runtime.CompilerServices;
using GemBox.Document;
using GemBox.Document.Drawing;

internal static class TypeConversions
{
    /// <summary>
    /// Indexed by (int)ColorModel, so entry order must follow the enum values. Slot 1 is null, so a
    /// model with that value gets null back. A value of 6 or more throws IndexOutOfRangeException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly ColorSpace3[] _colorSpaces =
    [
        ColorSpace3.GetGray(),
        null,
        ColorSpace3.GetRgb(),
        ColorSpace3.GetCmyk(),
        ColorSpace3.GetDefault(),
        ColorSpace3.GetDefault(),
    ];

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static FillRule InvertFillRule(this FillMode a)
    {
        // Swaps 0 and 1, so it only maps two-valued enums; any other value lands outside that
        // pair.
        return (FillRule)(1 - (int)a);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Point2D ToPoint(this Vector2 a)
    {
        return new(a.X, a.Y);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static PageDimensions ToSize(this SizeD a)
    {
        return new(a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static DoubleRect ToBounds(this Bounds a)
    {
        return new(a.GetLeft(), a.GetTop(), a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static DoubleRect ToBoundsAt(this Bounds a, Point2D refPointOffset)
    {
        // Flips the vertical axis around the reference point. Left is x plus the offset's X, and
        // top is the offset's Y minus the box's far edge, y + height. For example, x 3, y 10 and
        // height 5 with offset (20, 100) give left 23 and top 85.
        return new(a.GetX() + refPointOffset.X(), refPointOffset.Y() - (a.GetY() + a.GetHeight()), a.GetWidth(), a.GetHeight());
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static Matrix ToMatrix(this in Matrix3x2 a)
    {
        return new(a.M11, a.M12, a.M21, a.M22, a.M31, a.M32);
    }

    internal static FillMode ToFillRule(this FillRule a)
    {
        return a != 0 ? FillMode.NonzeroWindingNumber : FillMode.EvenOdd;
    }

    internal static List<PathShape2> CollectTextRuns(this PathBuilder obj)
    {
        var elements = new List<PathShape2>();
        // The temporary PathList collects into elements each shape the sink converts from obj.
        // Each collected shape then has its owner cleared before the list is returned.
        new PathList(PathList.UnsupportedContext.Instance, elements).CreateSink().Set(obj.GetItem()).Convert(obj);
        elements.ForEach(static x => x.owner = null);
        return elements;
    }

    internal static RenderingIntentValue ToRenderingIntent(this RenderIntent a)
    {
        // An intent without a case yields default(RenderingIntentValue) instead of throwing.
        return a switch
        {
            RenderIntent.Perceptual => new(ColorRenderingIntent.Perceptual),
            RenderIntent.RelativeColorimetric => new(ColorRenderingIntent.RelativeColorimetric),
            RenderIntent.Saturation => new(ColorRenderingIntent.Saturation),
            RenderIntent.AbsoluteColorimetric => new(ColorRenderingIntent.AbsoluteColorimetric),
            _ => default,
        };
    }

    internal static RenderIntent? ToNullableRenderingIntent(this RenderingIntentValue? a)
    {
        // Null input gives null, and so does any intent not listed.
        return !a.HasValue ? null : a.Value.GetIntent() switch
        {
            ColorRenderingIntent.AbsoluteColorimetric => RenderIntent.AbsoluteColorimetric,
            ColorRenderingIntent.RelativeColorimetric => RenderIntent.RelativeColorimetric,
            ColorRenderingIntent.Saturation => RenderIntent.Saturation,
            ColorRenderingIntent.Perceptual => RenderIntent.Perceptual,
            _ => null,
        };
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ColorSpace3 GetColorSpaceConverter(this ColorModel a)
    {
        return _colorSpaces[(int)a];
    }

    internal static ColorComponents CreateColor(this ColorValue2 color)
    {
        // The indexer reads one, three or four channels to match the model; any other model
        // returns null.
        return color.GetColorSpace().GetColorModel() switch
        {
            ColorModel.Gray => new UnitNumber(color[0]),
            ColorModel.Rgb => new RgbComponents(color[0], color[1], color[2]),
            ColorModel.Cmyk => new CmykComponents(color[0], color[1], color[2], color[3]),
            _ => null,
        };
    }

    internal static ColorValue4 ToColorWithProfile(this ColorValue2 color, out Operand profile)
    {
        if (color.TryGet<ColorComponents>(out var components))
        {
            // LineFormat.Default marks "no profile" and is tested by reference. When a real ICC
            // profile is found, the components are unwrapped to the inner ones; this requires a
            // DelegatingFormat, or the cast throws InvalidCastException.
            profile = components.Metadata?.GetIccProfile() ?? LineFormat.Default;
            if (!ReferenceEquals(profile, LineFormat.Default))
            {
                components = ((DelegatingFormat)components).GetInner();
            }
            return new(color.GetColorSpace().GetColorModel().GetColorSpaceConverter(), components);
        }
        else
        {
            // Without stored components, the channels are read from the color itself and no
            // profile is reported. An unlisted model gives default.
            profile = LineFormat.Default;
            return color.GetColorSpace().GetColorModel() switch
            {
                ColorModel.Gray => ColorValue4.Gray(color[0]),
                ColorModel.Rgb => ColorValue4.Rgb(color[0], color[1], color[2]),
                ColorModel.Cmyk => ColorValue4.Cmyk(color[0], color[1], color[2], color[3]),
                _ => default,
            };
        }
    }

    internal static Weights Scale(this WeightedVector a, double colorUnit)
    {
        if (a.IsEmpty())
        {
            return DashKind.Empty;
        }
        var array = new double[a.GetDimension()];
        for (int i = 0; i < array.Length; i++)
        {
            // Every component and the scale are multiplied by the same unit. For example, [0.5, 1]
            // with scale 2 and unit 255 becomes [127.5, 255] with scale 510.
            array[i] = a[i] * colorUnit;
        }
        return new(array, a.GetScale() * colorUnit);
    }
}

internal static class DocumentLayoutHelpers
{
    private static SingleBorder? CreateSingleBorder(BorderSpec hwpBorder, BorderSpec preferedHwpBorder, BorderSpec2 lineStyleBorder, BorderSpec2 lineStyleFill, double? spacing, double? fallbackSpacing)
    {
        // Null comes back only when neither spec exists; both ApplyBorders overloads then leave
        // their target untouched.
        if (preferedHwpBorder is null && hwpBorder is null)
        {
            return null;
        }

        var styleBorder = (hwpBorder ?? preferedHwpBorder);

        BorderStyle borderStyle;

        // Style precedence: first lineStyleBorder paired with hwpBorder, then lineStyleFill paired
        // with preferedHwpBorder. Otherwise the chosen spec's own style is used, where hwpBorder
        // wins over preferedHwpBorder.
        if (lineStyleBorder != null && hwpBorder != null)
        {
            borderStyle = lineStyleBorder.ToBorderStyle(hwpBorder.GetWidth(), hwpBorder.GetMultipleTypes());
        }
        else if (lineStyleFill != null && preferedHwpBorder != null)
        {
            borderStyle = lineStyleFill.ToBorderStyle(preferedHwpBorder.GetWidth(), preferedHwpBorder.GetMultipleTypes());
        }
        else
        {
            borderStyle = styleBorder.GetStyle();
        }

        // Both missing gives 0, and the value is truncated to int when the border is built, so 2.9
        // becomes 2.
        double spacingValue = spacing ?? fallbackSpacing ?? 0.0;
        // When lineStyleBorder exists, only its bottom width is read and lineStyleFill is ignored.
        // Only a null result falls back to the spec's own width.
        double? bottomWidth = lineStyleBorder != null ? lineStyleBorder.GetBottomWidth() : lineStyleFill?.GetBottomWidth();
        double borderWidth = bottomWidth ?? styleBorder.GetWidth();
        // A zero or negative width hides the border whatever style was chosen above.
        if (borderWidth <= 0.0)
        {
            borderStyle = BorderStyle.None;
        }

        return new SingleBorder(borderStyle, styleBorder.GetColor(), borderWidth, (int)spacingValue, false, null, bottomWidth);
    }

    public static void ApplyBorders(MultipleBorders ss, MultipleBorderTypes type, BorderSpec hwpBorder, BorderSpec preferedHwpBorder, BorderSpec2 lineStyleBorder, BorderSpec2 lineStyleFill, double? spacing, double? fallbackSpacing)
    {
        var singleBorder = CreateSingleBorder(hwpBorder, preferedHwpBorder, lineStyleBorder, lineStyleFill, spacing, fallbackSpacing);
        if (singleBorder != null)
        {
            ss.Set(type, singleBorder.Value);
        }
    }

    public static void ApplyBorders(PageBorders ss, MultipleBorderTypes type, BorderSpec hwpBorder, BorderSpec preferedHwpBorder, BorderSpec2 lineStyleBorder, BorderSpec2 lineStyleFill, double? spacing, double? fallbackSpacing)
    {
        var singleBorder = CreateSingleBorder(hwpBorder, preferedHwpBorder, lineStyleBorder, lineStyleFill, spacing, fallbackSpacing);
        if (singleBorder != null)
        {
            ss.Set(type, singleBorder.Value);
        }
    }

    public static Layout CreateLayout(FrameStyle frameStyle, Size pictureSize, string? layout, double? horzOffset, double? vertOffset, int? zOrder)
    {
        // Inline when the given layout string matches the resource value, or the frame style's
        // description does if no string is given. Everything else becomes floating.
        if ((layout ?? frameStyle.GetDescription()) == ResourceStrings.GetString(-1864983448))
        {
            return new InlineLayout(pictureSize);
        }

        var hAlign = frameStyle.GetHorizontalAnchor() ?? HorizontalPositionAnchor.Column;
        // The style's alignment type is used only when the offset is exactly 0. A null offset
        // compares unequal to 0.0, so it gives Absolute at position 0; an offset of 12.5 gives
        // Absolute at 12.5.
        var horzType = (horzOffset == 0.0) ? frameStyle.GetHorizontalAlignment() ?? HorizontalPositionType.Absolute : HorizontalPositionType.Absolute;
        var vAlign = frameStyle.GetVerticalAnchor() ?? VerticalPositionAnchor.Paragraph;
        var vertType = (vertOffset == 0.0) ? frameStyle.GetVerticalAlignment() ?? VerticalPositionType.Absolute : VerticalPositionType.Absolute;
        var hwpLayout = new FloatingLayout(new HorizontalPosition(hAlign, horzOffset ?? 0.0, horzType), new VerticalPosition(vAlign, vertOffset ?? 0.0, vertType), pictureSize);
        hwpLayout.SetZOrder(zOrder);
        if (frameStyle.GetCulture() is { } textWrapSettings)
        {
            textWrapSettings.SplitToStyleAndType(out var out0, out var out1);
            hwpLayout.WrapText = out1;
            hwpLayout.WrappingStyle = out0;
        }
        return hwpLayout;
    }

    public static void ApplyRotation(Layout hwpLayout, string? rotation)
    {
        // A missing or unparsable argument leaves the transform unchanged.
        if (!DocumentExtensions6.TryParseFieldArgument<double>(rotation, ResourceStrings.GetString(-1865297309), static x => DocumentConverters.ParseDoubleOrDefault(x, 0.0), out double rotationValue))
        {
            return;
        }

        // Converts radians to degrees and reverses the direction, so π/2 becomes -90.
        hwpLayout.Transform.Rotation = -rotationValue / Math.PI * 180;
    }

    public static void ApplyShapeStyle(Shape hwpShape, FrameStyle frameStyle)
    {
        if (frameStyle == null || hwpShape == null)
        {
            return;
        }

        // Determine fill color.
        var fillColor = frameStyle.GetFontColor();
        var borderColor = frameStyle.GetBorderColor();
        if (borderColor != null && hwpShape is TextBox)
        {
            fillColor = frameStyle.GetBorderColor();
        }

        if (fillColor == null)
        {
            hwpShape.Fill.SetEmpty();
        }
        else
        {
            hwpShape.Fill.SetSolid(fillColor.Value);
        }

        var borderFill = frameStyle.GetShading();
        if (borderFill != null)
        {
            if (borderFill.GetStyle() == BorderStyle.None)
            {
                hwpShape.Outline.Fill.SetEmpty();
                hwpShape.Outline.Width = 0.0;
            }
            else
            {
                hwpShape.Outline.Fill.SetSolid(borderFill.GetColor());
                hwpShape.Outline.Width = borderFill.GetWidth();
            }

            // A shading entry fully determines the outline, so the line-type checks below are
            // skipped.
            return;
        }

        // Determine outline fill.
        var lineType = frameStyle.GetFooterName();
        // A null line type or the first resource value clears the outline. The second resource
        // value goes on to the colored outline. Any other value returns with the outline as it
        // was.
        if (lineType != ResourceStrings.GetString(-1865193199) && lineType != null)
        {
            if (!(lineType == ResourceStrings.GetString(-1865404965)))
            {
                return;
            }
        }
        else
        {
            hwpShape.Outline.Fill.SetEmpty();
            hwpShape.Outline.Width = 0.0;
            return;
        }

        var color = frameStyle.GetBackgroundColor() ?? Color.Empty;
        double num = frameStyle.GetWidth() ?? 1.0;
        // The width value doubles as opacity: it is scaled to 0–255 and cast to byte for the
        // alpha, so 0.5 gives 127 and the default 1.0 gives 255.
        double num2 = num * 255.0;
        color = new((byte)num2, color);
        hwpShape.Outline.Fill.SetSolid(color);

        // The outline width changes only when the style supplies a height.
        if (frameStyle.GetHeight() is { } lineWidth)
        {
            hwpShape.Outline.Width = lineWidth;
        }
    }
}
