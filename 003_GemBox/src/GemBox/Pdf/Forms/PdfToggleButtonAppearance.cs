/*
 * Builds the appearance forms for check box and radio button fields: one form for each mix of on
 * or off and pressed or not pressed, stored under the Down and Normal triggers with the on-state
 * name and "Off" as keys. The marker glyph is kept as normal-trigger text, encoded in ZapfDingbats
 * where possible, and is exposed through Style. UpdateCore reads Style to choose between a round
 * dot drawing and a rectangular box that shows the glyph or a stroked cross. Border, background,
 * opacity and font settings flow from the base Core properties into the static drawing helpers,
 * which add paths to each form's content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GemBox.Drawing;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Content.Text;
using GemBox.Pdf.Objects;
using GemBox.Pdf.Text;

namespace GemBox.Pdf.Forms;

internal sealed class PdfToggleButtonAppearance : PdfFieldAppearance
{
    /// <summary>
    /// Fallback on-state name used by UpdateCore when no entry other than "Off" exists in the
    /// normal appearance.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfAppearanceState DefaultOnState = new(PdfName.Intern("On"));

    /// <summary>
    /// Off-state key. OnState treats every other normal-appearance key as the on state.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfAppearanceState DefaultOffState = new(PdfName.Intern("Off"));

    internal PdfToggleButtonAppearance(PdfToggleButtonField field) : base(field)
    {
    }

    /// <summary>
    /// The marker glyphs are ZapfDingbats codes, so this standard font face is the default.
    /// </summary>
    internal override PdfFontFace DefaultFontFace => PdfFonts.GetStandardFontFace("ZapfDingbats")!;

    public double BorderWidth { get => BorderWidthCore; set => BorderWidthCore = value; }

    public PdfBorderStyle BorderStyle { get => BorderStyleCore; set => BorderStyleCore = value; }

    public PdfLineDashPattern BorderDashPattern { get => BorderDashPatternCore; set => BorderDashPatternCore = value; }

    public PdfColor? BorderColor { get => BorderColorCore; set => BorderColorCore = value; }

    public PdfColor? BackgroundColor { get => BackgroundColorCore; set => BackgroundColorCore = value; }

    public PdfColor FontColor { get => FontColorCore; set => FontColorCore = value; }

    public double FontSize { get => FontSizeCore; set => FontSizeCore = value; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal new PdfFontFace? FontFace { get => FontFaceCore; private set => FontFaceCore = value; }

    /// <summary>
    /// Returns the stored normal text decoded as ZapfDingbats. When no text is stored, a radio
    /// button gets "●", a check box gets "✔", and any other field type gets null.
    /// </summary>
    public string? Style
    {
        get
        {
            var text = GetTextCore(PdfAppearanceTrigger.Normal);
            // The decoded form of an unset style is also what UpdateCore compares against "●" to
            // choose the circle drawing.
            return text is null ? Field.FieldType switch
            {
                PdfFieldType.RadioButton => "●",
                PdfFieldType.CheckBox => "✔",
                _ => null,
            } : PdfSimpleFontEncodings.ZapfDingbats.GetString(text.Value);
        }
        set
        {
            if (value is null) throw new ArgumentNullException(nameof(value));

            var encoding = PdfSimpleFontEncodings.ZapfDingbats;
            // If ZapfDingbats can encode the string, its bytes are stored as a literal so the
            // getter decodes them back. Otherwise the string is stored through the general
            // PdfString.Create overload.
            var text = encoding.CanEncode(value) ?
                PdfString.Create(PdfStringForm.Literal, encoding.GetBytes(value)) :
                PdfString.Create(value);
            SetTextCore(PdfAppearanceTrigger.Normal, text);
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PdfAppearanceState OnState
    {
        get
        {
            // Returns the first normal-appearance key that is not "Off". Empty is returned when
            // the dictionary has only "Off" or is empty.
            foreach (var (key, _) in Get(PdfAppearanceTrigger.Normal))
                if (DefaultOffState != key)
                    return key;
            return PdfAppearanceState.Empty;
        }
        set
        {
            var onState = OnState;
            // Renames the existing on entry to the new key. When no on entry exists, the
            // assignment does nothing.
            if (!onState.IsEmpty)
                Move(onState, value);
        }
    }

    private protected override void UpdateCore()
    {
        // The on-state name is read before Clear, from the entries present on entry. An empty
        // result falls back to "On".
        var onState = OnState;
        if (onState.IsEmpty)
            onState = DefaultOnState;

        Clear();

        var document = Document;
        var bounds = Annotation.Bounds;
        var orientation = PdfMatrix.GetNormalizedRotate(Orientation);
        // Size is the bounds size after the normalized rotation, and the drawing works in this
        // rotated frame. For example, a size of 20×10 gives a center of (10,5) and a radius of 5.
        var size = PdfSize.GetTransformedSize(bounds.Size, orientation, 1);
        var center = new PdfPoint(size.Width / 2, size.Height / 2);
        var radius = Math.Min(center.X, center.Y);

        PdfForm onDown, onNormal, offDown, offNormal;

        // The circle drawing is used only when a radio button shows "●", which is also its default
        // style. Every other case draws a rectangle.
        if (Style == "●" && Field.FieldType == PdfFieldType.RadioButton)
        {
            onDown = CreateCircleForm(document, size, center, radius, BackgroundColor, FillOpacityCore, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, StrokeOpacityCore, FontColor, isOn: true, down: true);
            onNormal = CreateCircleForm(document, size, center, radius, BackgroundColor, FillOpacityCore, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, StrokeOpacityCore, FontColor, isOn: false, down: true);
            offDown = CreateCircleForm(document, size, center, radius, BackgroundColor, FillOpacityCore, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, StrokeOpacityCore, FontColor, isOn: true);
            offNormal = CreateCircleForm(document, size, center, radius, BackgroundColor, FillOpacityCore, BorderColor, BorderWidth, BorderStyle, BorderDashPattern, StrokeOpacityCore, FontColor, isOn: false);
        }
        else
        {
            var backgroundColor = BackgroundColor;
            var borderColor = BorderColor!;
            var borderWidth = BorderWidth;
            var fillOpacity = FillOpacityCore;
            var strokeOpacity = StrokeOpacityCore;
            var borderStyle = BorderStyle;
            var borderDashPattern = BorderDashPattern;
            var fontColor = FontColor;
            var style = Style;

            var fontSize = FontSize;
            var borderPadding = GetBorderPadding(false);

            // The result is null for "✘", an empty style, or a radio "●". With null,
            // CreateRectangleForm strokes a cross instead of drawing text.
            using var styleText = CreateStyleText(style)!;
            // By its flags this form is on and pressed. The pressed offset applies only to beveled
            // check boxes and only to this form. The next three forms are off and pressed, on and
            // not pressed, and off and not pressed.
            onDown = CreateRectangleForm(document, size, center, radius, backgroundColor, fillOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity, fontColor, fontSize, borderPadding, styleText, isOn: true, down: true,
                onDownOffset: borderStyle == PdfBorderStyle.Beveled && Field.FieldType == PdfFieldType.CheckBox);
            onNormal = CreateRectangleForm(document, size, center, radius, backgroundColor, fillOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity, fontColor, fontSize, borderPadding, styleText, isOn: false, down: true);
            offDown = CreateRectangleForm(document, size, center, radius, backgroundColor, fillOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity, fontColor, fontSize, borderPadding, styleText, isOn: true);
            offNormal = CreateRectangleForm(document, size, center, radius, backgroundColor, fillOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity, fontColor, fontSize, borderPadding, styleText, isOn: false);
        }

        // All four forms share one counterclockwise rotation built from the orientation and the
        // bounds. This maps the rotated drawing frame back onto the annotation rectangle.
        if (orientation != 0)
        {
            var transform = PdfMatrix.GetCounterclockwiseRotateTransform(orientation, bounds);
            onDown.Transform = transform;
            onNormal.Transform = transform;
            offDown.Transform = transform;
            offNormal.Transform = transform;
        }

        // The Down trigger receives the two pressed forms, and the Normal trigger receives the two
        // unpressed forms. Each trigger is keyed by the on-state name and "Off".
        Set(PdfAppearanceTrigger.Down, new[] { new KeyValuePair<PdfAppearanceState, PdfForm>(onState, onDown), new KeyValuePair<PdfAppearanceState, PdfForm>(DefaultOffState, onNormal) });
        Set(PdfAppearanceTrigger.Normal, new[] { new KeyValuePair<PdfAppearanceState, PdfForm>(onState, offDown), new KeyValuePair<PdfAppearanceState, PdfForm>(DefaultOffState, offNormal) });
    }

    private PdfFormattedText? CreateStyleText(string? style)
    {
        if ((style == "●" && Field.FieldType == PdfFieldType.RadioButton) ||
            style is "✘" || string.IsNullOrEmpty(style)) return null;

        var text = new PdfFormattedText();
        Text.InitializeFormattedText(text);
        // The style bytes were decoded as ZapfDingbats, so any other font face is replaced with
        // the ZapfDingbats face before appending.
        if (FontFaceCore?.DeviceFontName != "ZapfDingbats")
            text.FontFace = DefaultFontFace;
        text.Append(style);
        return text;
    }

    private static PdfForm CreateRectangleForm(PdfDocument document, PdfSize size, PdfPoint center, double radius,
        PdfColor? backgroundColor, double fillOpacity, PdfColor? borderColor, double borderWidth,
        PdfBorderStyle borderStyle, PdfLineDashPattern? borderDashPattern, double strokeOpacity, PdfColor fontColor, double fontSize,
        Thickness borderPadding, PdfFormattedText? styleText, bool isOn, bool down = false, bool onDownOffset = false)
    {
        var form = new PdfForm(document, size);
        var content = form.Content;

        content.BeginEdit();

        // The pressed-shading flag passed to DrawBackground is set only for pressed forms whose
        // border is neither beveled nor underlined.
        PdfAppearance.DrawBackground(content, size, backgroundColor, fillOpacity,
            down && borderStyle != PdfBorderStyle.Beveled && borderStyle != PdfBorderStyle.Underlined);
        PdfAppearance.DrawBorder(content, size, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity,
            backgroundColor ?? PdfColors.White, down);

        if (isOn)
        {
            if (styleText is null)
            {
                // For the pressed beveled check box, drawing is clipped to the padded rectangle.
                // The cross center moves right and down by the border width, giving a pushed-in
                // look.
                if (onDownOffset)
                {
                    PdfAppearance.DrawClipRectangle(content, size, borderPadding);
                    center = new(center.X + borderWidth, center.Y - borderWidth);
                }

                // The half-length of the cross arms is the radius minus the border, counted twice
                // for beveled or inset styles, minus 1, and never below 0. With radius 5 and width
                // 1, this gives 3 for a solid border and 2 for a beveled one.
                var lineLength = Math.Max(radius - borderWidth * (borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset ? 2 : 1) - 1, 0);

                // Two diagonals through the center form an X. Each diagonal is a separate subpath,
                // stroked 1 unit wide in the font color.
                var path = content.Elements.AddPath([
                    new PdfSubpath(new(center.X - lineLength, center.Y - lineLength), new(center.X + lineLength, center.Y + lineLength)),
                    new PdfSubpath(new(center.X + lineLength, center.Y - lineLength), new(center.X - lineLength, center.Y + lineLength))
                ], PdfRenderingModes.Stroke);

                path.StrokeColor = fontColor;
                path.StrokeWidth = 1;
            }
            else
            {
                // A font size of 0 lets the text scale both up and down to fit the padded box. Any
                // other size uses the default scale condition. The pressed offset moves the glyph
                // like the cross.
                PdfAppearance.DrawTextAndIcon(content, size, styleText,
                    textPlacement: PdfTextPlacement.Center,
                    textPadding: borderPadding,
                    scaleCondition: fontSize == 0 ? PdfScaleCondition.TooBig | PdfScaleCondition.TooSmall : default,
                    scaleTextWidth: true,
                    iconAlignment: PdfIconFit.CenterAlignment,
                    textAlignment: PdfIconFit.CenterAlignment,
                    textOffset: onDownOffset ? new PdfPoint(borderWidth, -borderWidth) : default);
            }
        }

        content.EndEdit(discardGraphicsState: false);

        return form;
    }

    private static PdfForm CreateCircleForm(PdfDocument document, PdfSize size, PdfPoint center, double radius,
        PdfColor? backgroundColor, double fillOpacity, PdfColor? borderColor, double borderWidth,
        PdfBorderStyle borderStyle, PdfLineDashPattern? borderDashPattern, double strokeOpacity, PdfColor fontColor,
        bool isOn, bool down = false)
    {
        var form = new PdfForm(document, size);
        var content = form.Content;

        content.BeginEdit();
        DrawCircleBackground(content, center, radius, backgroundColor, fillOpacity,
            down && borderStyle != PdfBorderStyle.Beveled);
        DrawCircleBorder(content, center, radius, borderColor, borderWidth, borderStyle, borderDashPattern, strokeOpacity,
            backgroundColor ?? PdfColors.White, down);
        if (isOn)
        {
            // The dot radius is half of what is left inside the border, with the border counted
            // twice for beveled or inset styles. With radius 10 and width 1, this gives 4.5 for a
            // solid border and 4 for a beveled one.
            var innerRadius = Math.Max((radius - borderWidth * (borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset ? 2 : 1)) / 2, 0);
            var path = content.Elements.AddPath();
            path.AddEllipse(center, new(innerRadius, innerRadius));
            path.FillIsApplied = true;
            path.FillColor = fontColor;
        }
        content.EndEdit(discardGraphicsState: false);

        return form;
    }

    private static void DrawCircleBackground(
        PdfContentGroup content,
        PdfPoint center, double radius, PdfColor? color, double opacity, bool down = false)
    {
        // A null background draws nothing. Transparent fields rely on this.
        if (color is not null)
        {
            var path = content.Elements.AddPath();
            path.AddEllipse(center, new PdfSize(radius, radius));
            path.FillIsApplied = true;
            if (down)
            {
                // Colors with no RGB form count as white. The RGB components are complemented into
                // CMY and converted back as CMYK with 0.25 black, which gives the pressed shade.
                if (!color.Value.TryGetRgb(out var red, out var green, out var blue))
                    (red, green, blue) = (1, 1, 1);

                PdfDeviceCMYKColorSpace.ConvertToRgb(1 - red, 1 - green, 1 - blue, 0.25, out red, out green, out blue);

                path.FillColor = PdfColor.FromRgb(red, green, blue);
            }
            else path.FillColor = color.Value;
            path.FillOpacity = opacity;
        }
    }

    private static void DrawCircleBorder(
        PdfContentGroup content,
        PdfPoint center, double radius, PdfColor? color, double width,
        PdfBorderStyle style, PdfLineDashPattern? dashPattern, double opacity,
        PdfColor backgroundColor, bool down = false)
    {
        // A width of zero or less skips the whole border, including the colored ring.
        if (width > 0)
        {
            if (style == PdfBorderStyle.Inset || style == PdfBorderStyle.Beveled)
            {
                // The shading arcs sit 1.5 widths inside the radius. With radius 10 and width 2,
                // the arc radius is 7, so its stroke covers 6 to 8, just inside the outer ring's 8
                // to 10.
                var arcRadius = Math.Max(radius - (width * 1.5), 0);

                // Dividing by √2 puts the endpoints on the arc circle at the lower-left and
                // upper-right diagonals. With an arc radius of 7, the offset is about 4.95.
                var xOctantOffset = arcRadius / Math.Sqrt(2);
                var arcStart = new PdfPoint(center.X - xOctantOffset, center.Y - xOctantOffset);
                var arcEnd = new PdfPoint(center.X + xOctantOffset, center.Y + xOctantOffset);
                var arcSize = new PdfSize(arcRadius, arcRadius);

                // Two arcs join the same diagonal endpoints, one drawn with largeArc set and one
                // without. Each is stroked separately so the two halves can take different colors.
                var clockwisePath = content.Elements.AddPath().BeginSubpath(arcStart).ArcTo(arcSize, arcEnd, largeArc: true);
                clockwisePath.StrokeIsApplied = true;
                clockwisePath.StrokeWidth = width;
                clockwisePath.StrokeOpacity = opacity;

                var counterclockwisePath = content.Elements.AddPath().BeginSubpath(arcStart).ArcTo(arcSize, arcEnd, largeArc: false);
                counterclockwisePath.StrokeIsApplied = true;
                counterclockwisePath.StrokeWidth = width;
                counterclockwisePath.StrokeOpacity = opacity;

                // Inset uses fixed colors. Pressed forms are black and white, and unpressed forms
                // are 0.5 and 0.75 gray.
                if (style == PdfBorderStyle.Inset)
                {
                    if (down)
                    {
                        clockwisePath.StrokeColor = PdfColors.Black;
                        counterclockwisePath.StrokeColor = PdfColors.White;
                    }
                    else
                    {
                        clockwisePath.StrokeColor = PdfColor.FromGray(0.5);
                        counterclockwisePath.StrokeColor = PdfColor.FromGray(0.75);
                    }
                }
                else
                {
                    // Beveled pairs white with the same darkened background shade used for pressed
                    // fills. Pressing swaps which arc gets white.
                    if (!backgroundColor.TryGetRgb(out var red, out var green, out var blue))
                        (red, green, blue) = (1, 1, 1);

                    PdfDeviceCMYKColorSpace.ConvertToRgb(1 - red, 1 - green, 1 - blue, 0.25, out red, out green, out blue);

                    backgroundColor = PdfColor.FromRgb(red, green, blue);

                    if (down)
                    {
                        counterclockwisePath.StrokeColor = PdfColors.White;
                        clockwisePath.StrokeColor = backgroundColor;
                    }
                    else
                    {
                        clockwisePath.StrokeColor = PdfColors.White;
                        counterclockwisePath.StrokeColor = backgroundColor;
                    }
                }
            }

            if (color is not null)
            {
                // The ring is stroked on a circle half a width inside the radius, so the stroke
                // ends at the radius. With radius 10 and width 2, the stroke covers 8 to 10.
                var innerRadius = Math.Max(radius - (width / 2), 0);

                var path = content.Elements.AddPath();
                path.AddEllipse(center, new PdfSize(innerRadius, innerRadius));
                path.StrokeIsApplied = true;
                path.StrokeColor = color.Value;
                path.StrokeWidth = width;

                // The dash pattern is applied only for the Dashed style. Every other style strokes
                // the ring solid.
                if (style == PdfBorderStyle.Dashed)
                    path.StrokeDashPattern = dashPattern;

                path.StrokeOpacity = opacity;
            }
        }
    }
}
