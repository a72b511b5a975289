/*
 * Builds and manages the appearance streams of a toggle button widget, such as a check box or a
 * radio button. Its public properties read and write border, background, font and mark style
 * settings through base-class helpers. Set rebuilds four forms, on and off for each of the Down
 * and Normal triggers, and stores them under the widget's current on-state name and under Off.
 * Radio buttons with style "u" are drawn as circles with a filled dot. Every other case uses the
 * check-mark background and border helpers, with either a stroked cross or a text mark.
 * GetValueAppearanceState and SetValueAppearanceState let the field read and rename the on-state
 * name that Set keeps.
 */
namespace GemBox.Pdf.Forms;

using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PdfFonts = GemBox.Pdf.Content.PdfFonts;

/// <summary>
/// Represents a form field appearance of <see cref="PdfToggleButtonField"/>.<br/>
/// Specifies a graphic that represents the field's down, rolling, and off states.
/// </summary>
/// <remarks><see cref="PdfFieldAppearance"/> is a base class for all field appearance classes.</remarks>
public sealed class PdfToggleButtonAppearance : PdfFieldAppearance
{
    /// <summary>
    /// Appearance state named Off. It is the key for the off forms in both triggers, and
    /// GetValueAppearanceState skips it when it looks for the on state.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfAppearanceState OffState = new PdfAppearanceState(PdfName.Create("Off"));

    /// <summary>
    /// Placeholder on-state name that Set uses when the widget has no on state yet, so the on forms
    /// still get a key distinct from Off. SetValueAppearanceState can later rename it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    static readonly PdfAppearanceState UndefState = new PdfAppearanceState(PdfName.Create("_GBP_Appearance_First_Form_"));

    internal PdfToggleButtonAppearance(PdfToggleButtonField field)
        : base(field)
    {
    }

    /// <summary>
    /// Standard ZapfDingbats face. CreateMarkAppearanceState falls back to it whenever the field's
    /// own face is not ZapfDingbats, so mark characters such as "4" or "l" are drawn from that
    /// font.
    /// </summary>
    internal override PdfFontFace InternalFontFace => PdfFonts.GetStandardFont("ZapfDingbats");

    /// <summary>
    /// Gets or sets the field border width.<br/>
    /// If the value is 0 or less, the border is not drawn.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The value is negative or non-finite.
    /// </exception>
    public double BorderWidth
    {
        get => this.GetBorderWidth();
        set => this.SetBorderWidth(value);
    }

    /// <summary>
    /// Gets or sets the style of the field border.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// The value specifies unsupported line dash pattern.
    /// </exception>
    public PdfBorderStyle BorderStyle
    {
        get => this.GetBorderStyle();
        set => this.SetBorderStyle(value);
    }

    /// <summary>
    /// Gets or sets the field border dash pattern.
    /// </summary>
    /// <exception cref="PdfException">
    /// The value specifies unsupported line dash pattern offset.<br/>
    /// Only supported value is <c>0</c>.
    /// </exception>
    /// <remarks>If <see cref="BorderStyle"/> is not <see cref="PdfBorderStyle.Dashed"/> the value is ignored.</remarks>
    public PdfLineDashPattern BorderDashPattern
    {
        get => this.GetBorderDashPattern();
        set => this.SetBorderDashPattern(value);
    }

    /// <summary>
    /// Gets or sets the field border color.<br/>
    /// If the value is <see langword="null"/>, the border is not drawn.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The red, green, blue or cyan, magenta, yellow and key value is non-finite or not between 0.0 and 1.0.
    /// </exception>
    public PdfColor? BorderColor
    {
        get => this.GetBorderColor();
        set => this.SetBorderColor(value);
    }

    /// <summary>
    /// Gets or sets the color which is used to fill the field background.<br/>
    /// If the value is <see langword="null"/>, the background is not filled.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The red, green, blue or cyan, magenta, yellow and key value is non-finite or not between 0.0 and 1.0.
    /// </exception>
    public PdfColor? BackgroundColor
    {
        get => this.GetBackgroundColor();
        set => this.SetBackgroundColor(value);
    }

    /// <summary>
    /// Gets or sets the field font text color.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The red, green, blue or cyan, magenta, yellow and key value is non-finite or not between 0.0 and 1.0.
    /// </exception>
    public new PdfColor FontColor
    {
        get => this.GetFontColor();
        set => this.SetFontColor(value);
    }

    /// <summary>
    /// Gets or sets the size, in unscaled text space units, of the field font.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">
    /// The value is negative or non-finite.
    /// </exception>
    /// <remarks><para>If the value is 0, the resultant size is auto-sized.</para></remarks>
    public double FontSize
    {
        get => this.GetFontSize();
        set => this.SetFontSize(value);
    }

    internal PdfFontFace? AcroFontFace()
    {
        return this.GetFontFace();
    }

    void AcroFontFace(PdfFontFace? value)
    {
        this.SetFontFace(value);
    }

    /// <summary>
    /// Gets or sets the check mark style for the widget annotation's appearance stream.
    /// </summary>
    /// <remarks>
    /// Recommended values for non-<see cref="PdfRadioButtonField"/> widget annotations are: <c>"4"</c>, <c>"8"</c> and <c>"n"</c>.<br/>
    /// Recommended values for <see cref="PdfRadioButtonField"/> widget annotations are: <c>"l"</c> and <c>"u"</c>.
    /// </remarks>
    public string? Style
    {
        get
        {
            // Only the Normal trigger's raw style is read. When none is stored, a default is
            // chosen by field type: "4" for check boxes, "u" for radio buttons, and null
            // otherwise.
            var raw = this.GetRawStyle(PdfAppearanceTrigger.Normal);
            if (raw is null)
            {
                switch (this.Field.FieldType)
                {
                    case PdfFieldType.CheckBox:
                        return "4";
                    case PdfFieldType.RadioButton:
                        return "u";
                    default:
                        return null;
                }
            }

            // Stored bytes are decoded as Ansi, the same encoding the setter prefers.
            return Text.PdfEncodingExtensions.GetString(Text.PdfEncodingExtensions.Ansi, raw.Bytes);
        }
        set
        {
            // Null is rejected here, so this setter can change a style but never clear it.
            Argument.EnsureNotNull(value, nameof(value));
            var encoding = Text.PdfEncodingExtensions.Ansi;
            // Text that the Ansi encoding can represent is stored as literal bytes. Anything else
            // goes through PdfString.Create, so non-Ansi characters are still kept. The value is
            // written to the Normal trigger only.
            var raw = encoding.IsEncodable(value.AsSpan())
                ? PdfString.FromBytes(PdfStringForm.Literal, encoding.GetBytes(value.AsSpan()))
                : PdfString.Create(value);
            this.SetRawStyle(PdfAppearanceTrigger.Normal, raw);
        }
    }

    /// <summary>
    /// Returns the first Normal-trigger state whose key is not Off, and takes it as the widget's on
    /// state. If the Normal entries hold only Off or nothing, AsOff is returned. With keys Off and
    /// Yes the result is Yes, whichever order they are enumerated in.
    /// </summary>
    internal PdfAppearanceState GetValueAppearanceState()
    {
        using var enumerator = this.Get(PdfAppearanceTrigger.Normal).GetEnumerator();
        while (enumerator.MoveNext())
        {
            var state = enumerator.Current.Key;
            if (state != OffState)
                return state;
        }

        return PdfAppearanceState.AsOff;
    }

    /// <summary>
    /// Passes the current on state and the new name to RenameState. When GetValueAppearanceState
    /// finds no on state, the call does nothing, so it never adds one.
    /// </summary>
    internal void SetValueAppearanceState(PdfAppearanceState state)
    {
        var original = this.GetValueAppearanceState();
        if (!original.ResetsState())
            this.RenameState(original, state);
    }

    private protected override void Set()
    {
        // The current on-state name is read before the forms are rebuilt, so the new appearance
        // keeps the same name that the field's GetOptAcroValue reads. A resetting name is replaced
        // by UndefState, because Off is already the key for the off forms.
        var originalState = this.GetValueAppearanceState();
        if (originalState.ResetsState())
            originalState = UndefState;

        this.SetAppearanceCreationState();

        var document = this.Document;
        var widgetBounds = this.GetWidgetAnnotation().Bounds;
        // The widget orientation becomes a rotation angle, and the form size is derived from the
        // widget bounds size under that rotation. The same rotation is later applied back as each
        // form's Transform.
        var rotation = PdfMatrix.Orientation(this.Orientation);
        var formSize = PdfSize.From(widgetBounds.GetSize(), rotation, 1);

        // Every setting is read once here and passed to all four form builders, so the four forms
        // share identical styling.
        var backgroundColor = this.BackgroundColor;
        var borderColor = this.BorderColor;
        var borderWidth = this.BorderWidth;
        var backgroundOpacity = this.GetBackgroundOpacity();
        var borderOpacity = this.GetBorderOpacity();
        var borderStyle = this.BorderStyle;
        var borderDashPattern = this.BorderDashPattern;
        var fontColor = this.FontColor;

        // Center and radius describe the largest circle that fits the form. For a 20 by 14 form
        // the center is (10, 7) and the radius is 7.
        var center = new PdfPoint(formSize.Width / 2, formSize.Height / 2);
        var radius = Math.Min(center.X, center.Y);

        PdfForm onOnActive, onOnRollover, onOffActive, onOffRollover;
        var style = this.Style;
        // Only style "u" on a radio button selects the circle-and-dot drawing. Any other
        // combination, including "u" on a check box, uses the mark-based drawing.
        if (style == "u" && this.Field.FieldType == PdfFieldType.RadioButton)
        {
            // The active flag is true for the forms later stored under the Down trigger and false
            // for the Normal ones. The on flag decides whether the dot is drawn.
            onOnActive = CreateToggleButtonRadioButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, active: true, on: true);
            onOnRollover = CreateToggleButtonRadioButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, active: false, on: true);

            onOffActive = CreateToggleButtonRadioButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, active: true, on: false);
            onOffRollover = CreateToggleButtonRadioButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, active: false, on: false);
        }
        else
        {
            var fontSize = this.FontSize;
            var fontAutoSize = this.GetFontAutoSize(false);
            // styleText is null for styles that CreateMarkAppearanceState does not render as text,
            // and then the builder draws a stroked cross instead. The using statement disposes it
            // only after all four forms are built.
            using var styleText = this.CreateMarkAppearanceState(style);

            // Only the Down-trigger on form of a beveled check box gets the shade, which also
            // shifts the mark by the border width.
            onOnActive = CreateToggleButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, fontSize, fontAutoSize, styleText, active: true, on: true, borderStyle == PdfBorderStyle.Beveled && this.Field.FieldType == PdfFieldType.CheckBox);
            onOnRollover = CreateToggleButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, fontSize, fontAutoSize, styleText, active: false, on: true, shade: false);
            onOffActive = CreateToggleButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, fontSize, fontAutoSize, styleText, active: true, on: false, shade: false);
            onOffRollover = CreateToggleButtonOnStateForm(document, formSize, center, radius, backgroundColor, backgroundOpacity, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, fontColor, fontSize, fontAutoSize, styleText, active: false, on: false, shade: false);
        }

        // With a nonzero rotation, each form gets the same orientation matrix built from the
        // widget bounds, which maps the rotated form space back onto the widget.
        if (rotation != 0)
        {
            var matrix = PdfMatrix.Orientation(rotation, widgetBounds);
            onOnActive.Transform = matrix;
            onOnRollover.Transform = matrix;
            onOffActive.Transform = matrix;
            onOffRollover.Transform = matrix;
        }

        // Down holds the active forms and Normal holds the rollover ones. Each is keyed by the
        // kept on-state name and by Off.
        this.Set(PdfAppearanceTrigger.Down, new KeyValuePair<PdfAppearanceState, PdfForm>[]
        {
            new(originalState, onOnActive),
            new(OffState, onOffActive),
        });

        this.Set(PdfAppearanceTrigger.Normal, new KeyValuePair<PdfAppearanceState, PdfForm>[]
        {
            new(originalState, onOnRollover),
            new(OffState, onOffRollover),
        });
    }

    /// <summary>
    /// Returns null for radio style "u", for "i" and for null or empty, which makes
    /// CreateToggleButtonOnStateForm draw a cross. Otherwise it builds a text holding the style
    /// characters, formatted with the field's text formatting.
    /// </summary>
    PdfFormattedText? CreateMarkAppearanceState(string? style)
    {
        if (style == "u" && this.Field.FieldType == PdfFieldType.RadioButton || style == "i" || string.IsNullOrEmpty(style))
            return null;

        var markText = new PdfFormattedText();
        this.GetTextFormatting().Apply(markText);

        // Any face other than ZapfDingbats is swapped for the internal ZapfDingbats face, so the style
        // characters always come from that one standard font.
        if (this.GetFontFace()?.DeviceFontName != "ZapfDingbats")
            markText.FontFace = this.InternalFontFace;

        markText.Append(style);
        return markText;
    }

    /// <summary>
    /// Builds one toggle form: the background, then the border, then, only when on, either a cross
    /// of two stroked diagonals or the mark text. Darkening is requested only for active forms
    /// whose border is neither beveled nor underlined. The border helper receives the background
    /// color, or white when none is set.
    /// </summary>
    static PdfForm CreateToggleButtonOnStateForm(PdfDocument document, PdfSize size, PdfPoint center, double radius,
        PdfColor? backgroundColor, double backgroundOpacity, PdfColor? borderColor, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern borderDashPattern, double borderOpacity,
        PdfColor fontColor, double fontSize, PdfVisibility fontAutoSize, PdfFormattedText? styleText, bool active, bool on, bool shade)
    {
        var form = new PdfForm(document, size);
        var content = form.Content;

        content.BeginEdit();
        PdfAppearance.AddCheckMarkBackAppearance(content, size, backgroundColor, backgroundOpacity, active && borderStyle != PdfBorderStyle.Beveled && borderStyle != PdfBorderStyle.Underlined);
        PdfAppearance.AddCheckMarkBorderAppearance(content, size, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, backgroundColor ?? PdfColors.White, active);

        if (on)
        {
            if (styleText is null)
            {
                if (shade)
                {
                    PdfAppearance.AddCheckMarkShadeAppearance(content, size, fontAutoSize);
                    // The shade moves the cross down and to the right by one border width.
                    center = new PdfPoint(center.X + borderWidth, center.Y - borderWidth);
                }

                // Half the cross size is the radius less one border width (two for beveled and
                // inset borders), less one more unit, and never below zero. For a 20 by 20 form
                // with a solid 1-point border, radius 10 gives 8, so the diagonals run from (2, 2)
                // to (18, 18).
                var unitSize = Math.Max(radius - borderWidth * (borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset ? 2 : 1) - 1, 0);
                var path = content.Elements.AddPath(new List<PdfSubpath>(2)
                {
                    new(new(center.X - unitSize, center.Y - unitSize), new(center.X + unitSize, center.Y + unitSize)),
                    new(new(center.X + unitSize, center.Y - unitSize), new(center.X - unitSize, center.Y + unitSize)),
                }, PdfPathMode.Stroke);
                path.StrokeColor = fontColor;
                path.LineWidth = 1;
            }
            else
            {
                // A nonzero font size keeps the mark unscaled, while size 0 means auto-size, so
                // the mark is always scaled. When shaded, the mark is offset by (borderWidth,
                // -borderWidth), matching the shift of the cross.
                var scaleCondition = fontSize != 0 ? PdfScaleCondition.Never : PdfScaleCondition.Always;
                PdfAppearance.AddCheckMarkOnAppearance(content, size, styleText, null, PdfTextPlacement.TextOnly, double.NaN, fontAutoSize, false, default, scaleCondition, true,
                    PdfPoints.Default, PdfPoints.Default, shade ? new PdfPoint(borderWidth, -borderWidth) : default, default, PdfScaleCondition.Always, false, default, default, default);
            }
        }

        content.EndEdit(false);
        return form;
    }

    /// <summary>
    /// Builds one circular radio form: a filled background circle, the border, and, when on, a dot
    /// filled with the font color.
    /// </summary>
    static PdfForm CreateToggleButtonRadioButtonOnStateForm(PdfDocument document, PdfSize size, PdfPoint point, double maxRadius,
        PdfColor? backgroundColor, double backgroundOpacity, PdfColor? borderColor, double borderWidth, PdfBorderStyle borderStyle, PdfLineDashPattern borderDashPattern, double borderOpacity,
        PdfColor fontColor, bool active, bool on)
    {
        var form = new PdfForm(document, size);
        var content = form.Content;

        content.BeginEdit();
        AddRadioButtonBackAppearance(content, point, maxRadius, backgroundColor, backgroundOpacity, active && borderStyle != PdfBorderStyle.Beveled);
        AddRadioButtonBorderAppearance(content, point, maxRadius, borderColor, borderWidth, borderStyle, borderDashPattern, borderOpacity, backgroundColor ?? PdfColors.White, active);

        if (on)
        {
            // The dot radius is half of what remains inside the border, with beveled and inset
            // borders counted twice, and never below zero. A radius of 10 with a solid 1-point
            // border gives (10 - 1) / 2 = 4.5.
            var innerRadius = Math.Max((maxRadius - borderWidth * (borderStyle == PdfBorderStyle.Beveled || borderStyle == PdfBorderStyle.Inset ? 2 : 1)) / 2, 0);
            var dotPath = content.Elements.AddPath(null);
            dotPath.AddEllipse(point, new PdfSize(innerRadius, innerRadius));
            dotPath.Fill = true;
            dotPath.FillColor = fontColor;
        }

        content.EndEdit(false);
        return form;
    }

    /// <summary>
    /// Fills a circle of the full radius, and draws nothing at all when there is no background
    /// color. When darken is set, the color's inverted RGB components go through
    /// PdfColorHelper.Blend with 0.25. A color without RGB components is treated as white, so its
    /// inverted components are 0.
    /// </summary>
    static void AddRadioButtonBackAppearance(PdfContentGroup group, PdfPoint center, double radius, PdfColor? backgroundColor, double opacity, bool darken)
    {
        if (!backgroundColor.HasValue)
            return;

        var path = group.Elements.AddPath(null);
        path.AddEllipse(center, new PdfSize(radius, radius));
        path.Fill = true;
        if (darken)
        {
            if (!backgroundColor.GetValueOrDefault().TryGetRgb(out var red, out var green, out var blue))
                red = green = blue = 1;

            PdfColorHelper.Blend(1 - red, 1 - green, 1 - blue, 0.25, out red, out green, out blue);
            path.FillColor = PdfColor.FromRgb(red, green, blue);
        }
        else
        {
            path.FillColor = backgroundColor.GetValueOrDefault();
        }

        path.FillOpacity = opacity;
    }

    /// <summary>
    /// Draws nothing when the width is zero or less, even if a border color is set. Inset and
    /// beveled styles first draw two arcs for the 3D edge, and any border color is then stroked as
    /// a full circle over them.
    /// </summary>
    static void AddRadioButtonBorderAppearance(PdfContentGroup group, PdfPoint center, double radius, PdfColor? borderColor, double borderWidth,
        PdfBorderStyle borderStyle, PdfLineDashPattern borderDashPattern, double opacity, PdfColor backColor, bool active)
    {
        if (borderWidth <= 0)
            return;

        if (borderStyle == PdfBorderStyle.Inset || borderStyle == PdfBorderStyle.Beveled)
        {
            // The arcs sit 1.5 widths inside the radius. Their endpoints lie at 45 degrees
            // below-left and above-right of the center, a full arc radius away, so the endpoints
            // are opposite each other. Each arc therefore covers half the circle, and the first
            // flag picks which half. For radius 10 and width 2, the arc radius is 7 and the offset
            // about 4.95.
            var arcRadius = Math.Max(radius - borderWidth * 1.5, 0);
            var arcOffset = arcRadius / Math.Sqrt(2);
            var start = new PdfPoint(center.X - arcOffset, center.Y - arcOffset);
            var end = new PdfPoint(center.X + arcOffset, center.Y + arcOffset);
            var arcSize = new PdfSize(arcRadius, arcRadius);

            var upperArc = group.Elements.AddPath(null).BeginSubpath(start).ArcTo(arcSize, end, true, false, 0);
            upperArc.Stroke = true;
            upperArc.LineWidth = borderWidth;
            upperArc.StrokeOpacity = opacity;

            var lowerArc = group.Elements.AddPath(null).BeginSubpath(start).ArcTo(arcSize, end, false, false, 0);
            lowerArc.Stroke = true;
            lowerArc.LineWidth = borderWidth;
            lowerArc.StrokeOpacity = opacity;

            // Inset uses fixed colors: black and white when active, and grays 0.5 and 0.75
            // otherwise.
            if (borderStyle == PdfBorderStyle.Inset)
            {
                if (active)
                {
                    upperArc.StrokeColor = PdfColors.Black;
                    lowerArc.StrokeColor = PdfColors.White;
                }
                else
                {
                    upperArc.StrokeColor = PdfColor.FromGray(0.5);
                    lowerArc.StrokeColor = PdfColor.FromGray(0.75);
                }
            }
            else
            {
                // Beveled derives its shade from the background color the same way
                // AddRadioButtonBackAppearance darkens it. Active and inactive forms swap which
                // half gets white and which gets the shade.
                if (!backColor.TryGetRgb(out var red, out var green, out var blue))
                    red = green = blue = 1;

                PdfColorHelper.Blend(1 - red, 1 - green, 1 - blue, 0.25, out red, out green, out blue);
                backColor = PdfColor.FromRgb(red, green, blue);
                if (active)
                {
                    lowerArc.StrokeColor = PdfColors.White;
                    upperArc.StrokeColor = backColor;
                }
                else
                {
                    upperArc.StrokeColor = PdfColors.White;
                    lowerArc.StrokeColor = backColor;
                }
            }
        }

        if (borderColor.HasValue)
        {
            // Stroking at the radius minus half the width keeps the whole stroke inside the given
            // radius. The dash pattern is applied only for the dashed style.
            var borderRadius = Math.Max(radius - borderWidth / 2, 0);
            var borderPath = group.Elements.AddPath(null);
            borderPath.AddEllipse(center, new PdfSize(borderRadius, borderRadius));
            borderPath.Stroke = true;
            borderPath.StrokeColor = borderColor.GetValueOrDefault();
            borderPath.LineWidth = borderWidth;
            if (borderStyle == PdfBorderStyle.Dashed)
                borderPath.DashPattern = borderDashPattern;
            borderPath.StrokeOpacity = opacity;
        }
    }
}
