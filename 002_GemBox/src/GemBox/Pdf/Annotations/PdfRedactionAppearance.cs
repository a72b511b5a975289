/*
 * Exposes the styling of a redaction annotation and builds its appearance forms. Mark colors live
 * in the annotation's OC and AFC arrays and overlay text and repetition in its own entries, while
 * the other settings go through the base class. Setters that change repetition, font color or mark
 * colors call apvo. A build sizes the annotation from its quads and stores a mark form (outline
 * and fill of the quads) with the single-argument Set. It also stores a redacted-area form (area
 * fill plus overlay text) for rollover and down, and hands that form to the annotation for Apply.
 * Overlay text is laid out per quad inside a clip, at the set font size or scaled by
 * FitTextToBounds, and can repeat across and down the quad.
 */
namespace GemBox.Pdf.Annotations;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Colors;
using GemBox.Pdf.Objects;

/// <summary>
/// Defines the redaction annotation appearance.
/// </summary>
public sealed class PdfRedactionAppearance : PdfAppearance
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfRedactionAnnotation annotation;

    internal PdfRedactionAppearance(PdfRedactionAnnotation annotation) : base(annotation.__n2384c7f37da8120dde579bc3())
    {
        this.annotation = annotation;
    }

    /// <summary>
    /// Gets or sets the fill color of the redacted area.
    /// Only colors in the 'DeviceRGB' color space are supported.
    /// The default is <see langword="null"/>.
    /// </summary>
    public PdfColor? RedactedAreaFillColor
    {
        get => this.apud();
        set
        {
            // Null is accepted; any color outside DeviceRGB throws before anything is stored.
            if (value.HasValue && value.GetValueOrDefault().Space.Family != PdfColorSpaceFamily.DeviceRGB)
                throw new ArgumentException($"Only 'DeviceRGB' color space is supported.");

            this.aptw(value);
        }
    }

    /// <summary>
    /// Gets or sets the overlay text that is displayed over the redacted area.
    /// </summary>
    public string? OverlayText
    {
        // Null when apyv() yields no string.
        get => this.annotation.apyv()?.ToString();
        set
        {
            // Setting the text also clears the stored DA array.
            this.annotation.SetFontColorArray(null);
            this.annotation.SetOverlayText(PdfString.ataz(value));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the overlay text should be repeated
    /// to fill the redacted area. The default is <see langword="false"/>.
    /// </summary>
    public bool RepeatOverlayText
    {
        // A missing Repeat value reads as false.
        get => (this.annotation.apyw() ?? PdfBoolean.False).Value;
        set
        {
            // Writes and calls apvo only on an actual change; the same guard is used by both mark
            // color setters below.
            if (value != this.RepeatOverlayText)
            {
                this.annotation.SetRepeatOverlayText(PdfBoolean.astv(value));
                this.apvo();
            }
        }
    }

    /// <summary>
    /// Gets or sets the font color of the overlay text. The default is <see cref="PdfColors.Black"/>.
    /// </summary>
    public PdfColor FontColor
    {
        get => this.aptx().kiv();
        set
        {
            // apvo runs only when kiv(value) returns true.
            if (this.aptx().kiv(value))
                this.apvo();
        }
    }

    /// <summary>
    /// Gets or sets the font size of the marking text.
    /// A value of <c>0 <![CDATA[<]]> FontSize <![CDATA[<=]]> 96</c>
    /// specifies the font size in points. Otherwise, font size is auto-calculated
    /// to fit the annotation bounds.
    /// The default is <c>0</c>.
    /// </summary>
    public double FontSize
    {
        get => this.apvf();
        set => this.apvg(value);
    }

    /// <summary>
    /// Gets or sets the font face of the marking text.
    /// </summary>
    public PdfFontFace FontFace
    {
        get => this.apvh();
        set => this.aptt(value);
    }

    /// <summary>
    /// Gets or sets the horizontal text alignment of the marking text.
    /// The default is <see cref="PdfTextAlignment.Left"/>.
    /// </summary>
    public PdfTextAlignment TextAlignment
    {
        get => this.apvj();
        set => this.aptt(value);
    }

    /// <summary>
    /// Gets or sets the outline color of the redaction mark.
    /// The default is <see langword="null"/>, which means that no outline is displayed.
    /// </summary>
    public PdfColor? RedactionMarkOutlineColor
    {
        get => PdfColor.aqmf(this.annotation.GetOutlineColorArray());
        set
        {
            if (value != this.RedactionMarkOutlineColor)
            {
                // Null stores a null array; otherwise the color is converted by aqmg.
                this.annotation.SetOutlineColorArray(value?.aqmg());
                this.apvo();
            }
        }
    }

    /// <summary>
    /// Gets or sets the fill color of the redaction mark.
    /// The default is <see langword="null"/>, which means that no fill is displayed.
    /// </summary>
    public PdfColor? RedactionMarkFillColor
    {
        get => PdfColor.aqmf(this.annotation.GetInteriorColorArray());
        set
        {
            if (value != this.RedactionMarkFillColor)
            {
                this.annotation.SetInteriorColorArray(value?.aqmg());
                this.apvo();
            }
        }
    }

    /// <summary>
    /// Gets or sets the the redaction mark opacity (from <c>0.0</c> to <c>1.0</c>).
    /// The default is <c>1.0</c>.
    /// </summary>
    public double RedactionMarkOpacity
    {
        get => this.apuf();
        set
        {
            this.aptw(value);
            this.aptt(value);
        }
    }

    private protected override void __n5840be94f1b220ca02066f28()
    {
        bool useOutline = this.RedactionMarkOutlineColor.HasValue;

        // Having quads means complete: the annotation bounds are then derived from the quads. With
        // none, the default quad comes from the current bounds.
        bool isAnnotationComplete = this.annotation.Quads.Count > 0;
        PdfRect quadBounds;
        IList<PdfQuad> quads;

        if (isAnnotationComplete)
        {
            quadBounds = this.annotation.GetQuadsBounds();

            this.BeginInit();

            // Only a copy is inflated, by 1.5 with an outline and 0.75 without. quadBounds stays
            // tight because each Create method below inflates its own by-value copy by the same
            // margin, so both forms' boxes match the annotation bounds.
            PdfRect bounds = quadBounds;
            bounds.Inflate(useOutline ? 1.5 : 0.75);
            this.annotation.Bounds = bounds;
            this.aput(false);

            quads = this.annotation.Quads;
        }
        else
        {
            quads = new[] { this.annotation.GetDefaultQuad(isAnnotationComplete, useOutline, out quadBounds) };
        }

        PdfDocument document = this.ausl;
        // With no outline a default color is passed, but DrawRedactionMark never uses it because
        // useOutline is false.
        this.Set(this.CreateMarkAppearance(document, quadBounds, useOutline, this.RedactionMarkOutlineColor!.GetValueOrDefault(), quads));

        PdfForm appearance = this.CreateRedactedAppearance(document, quadBounds, useOutline, quads);
        // Rollover and Down share the redacted-area form, and the annotation keeps it for drawing
        // into page content when Apply runs.
        this.Set(PdfAppearanceTrigger.Rollover, default, appearance);
        this.Set(PdfAppearanceTrigger.Down, default, appearance);
        this.annotation.SetOverlayTextAppearance(appearance);
    }

    private PdfForm CreateMarkAppearance(
        PdfDocument document,
        PdfRect quadBounds,
        bool useOutline,
        PdfColor outlineColor,
        IList<PdfQuad> quads)
    {
        quadBounds.Inflate(useOutline ? 1.5 : 0.75);

        // The form's box is the inflated bounds; its transform shifts page-space quads so the
        // box's lower-left corner becomes the form origin.
        PdfForm appearance = new(document, quadBounds)
        {
            Transform = PdfMatrix.CreateTranslation(-quadBounds.Left, -quadBounds.Bottom),
        };

        PdfContent content = appearance.Content;
        content.BeginEdit();

        this.DrawRedactionMark(content, quads, useOutline, outlineColor);

        content.EndEdit(false);
        return appearance;
    }

    private PdfForm CreateRedactedAppearance(
        PdfDocument document,
        PdfRect quadBounds,
        bool useOutline,
        IList<PdfQuad> quads)
    {
        quadBounds.Inflate(useOutline ? 1.5 : 0.75);

        PdfForm appearance = new(document, quadBounds)
        {
            Transform = PdfMatrix.CreateTranslation(-quadBounds.Left, -quadBounds.Bottom),
        };

        PdfContent content = appearance.Content;
        content.BeginEdit();

        this.DrawRedactedArea(content, quads);

        content.EndEdit(false);
        return appearance;
    }

    private void DrawRedactionMark(
        PdfContentGroup contentGroup,
        IList<PdfQuad> quads,
        bool useOutline,
        PdfColor outlineColor)
    {
        PdfColor? fillColor = this.RedactionMarkFillColor;
        bool useFill = fillColor.HasValue;

        // Nothing is drawn when neither outline nor fill is set. Otherwise a single path over all
        // quads starts with cih.None, and the calls below enable stroke and fill on it.
        if (useOutline || useFill)
        {
            PdfPathContent path = contentGroup.aqqy(quads, cih.None);

            if (useOutline)
            {
                path.__n1eae646b7efd88266591d521(true);
                path.__n1eae646b7efd88266591d521(outlineColor);
                // The outline is stroked 1.5 wide, the same value as the bounds margin used when
                // an outline exists.
                path.__nc1869ba6d80e92440e926a33(1.5);
            }

            if (useFill)
            {
                path.__necbe55948e1227c77c0e1ab3(true);
                path.__necbe55948e1227c77c0e1ab3(fillColor!.GetValueOrDefault());
                // RedactionMarkOpacity is passed only through the fill calls; the outline calls
                // set no opacity.
                path.__necbe55948e1227c77c0e1ab3(this.RedactionMarkOpacity);
            }
        }
    }

    private void DrawRedactedArea(PdfContent content, IList<PdfQuad> quads)
    {
        PdfColor? color = this.RedactedAreaFillColor;

        // The area fill is drawn only when a color is set, and always before the overlay text, so
        // the text stays on top.
        if (color.HasValue)
            content.aqqy(quads, cih.Fill).__necbe55948e1227c77c0e1ab3(color.GetValueOrDefault());

        this.DrawOverlayText(content, quads);
    }

    private void DrawOverlayText(PdfContentGroup contentGroup, IList<PdfQuad> quads)
    {
        string? text = this.OverlayText;

        if (string.IsNullOrEmpty(text))
            return;

        using PdfFormattedText formattedText = new();
        // aptx().kiu configures formattedText before its color and text are set.
        this.aptx().kiu(formattedText);

        formattedText.Color = this.FontColor;
        formattedText.Append(text);

        int i;
        double textWidth = formattedText.Width;
        bool repeatOverlayText;
        double textHeight = formattedText.Height;
        // lineWidth adds the first line's abkv() value to the text width and serves as the step
        // when counting horizontal repeats.
        double lineWidth = textWidth + formattedText.aqyz().aqzf(0).abkv();
        // Only a FontSize of exactly 0 selects auto sizing here.
        bool autoSize = this.FontSize == 0;
        repeatOverlayText = this.RepeatOverlayText;
        PdfTextAlignment textAlignment = this.TextAlignment;

        if (repeatOverlayText)
        {
            // With repetition every quad gets its own text; without it only quads[0] does. quads
            // always holds at least one entry here, because the build either found quads or made a
            // default quad.
            for (i = 0; i < quads.Count; i++)
            {
                DrawOverlayTextInQuad(
                    contentGroup,
                    quads[i],
                    formattedText,
                    textWidth,
                    textHeight,
                    lineWidth,
                    text,
                    autoSize,
                    repeatOverlayText,
                    textAlignment);
            }
        }
        else
        {
            DrawOverlayTextInQuad(
                contentGroup,
                quads[0],
                formattedText,
                textWidth,
                textHeight,
                lineWidth,
                text,
                autoSize,
                repeatOverlayText,
                textAlignment);
        }
    }

    private static void DrawOverlayTextInQuad(
        PdfContentGroup contentGroup,
        PdfQuad quad,
        PdfFormattedText text,
        double width,
        double height,
        double lineWidth,
        string textContent,
        bool autoSize,
        bool repeatOverlayText,
        PdfTextAlignment textAlignment)
    {
        // Each quad draws into its own new group, so the clip on the next line and any scaling
        // added by FitTextToBounds stay limited to that quad.
        contentGroup = contentGroup.Elements.aqot();

        contentGroup.aqqy(quad, cih.Clip);

        PdfRect quadBounds = quad.ardb();

        double currentY;
        int repeatX, repeatY, lineCount;

        // FitTextToBounds may swap contentGroup for a scaled child group and rewrite quadBounds in
        // that group's unscaled coordinates.
        if (autoSize)
        {
            FitTextToBounds(
                lineWidth,
                height,
                repeatOverlayText,
                ref contentGroup,
                ref quadBounds,
                out repeatX,
                out lineCount);
        }
        else if (width > quadBounds.width)
        {
            // Text wider than the quad is wrapped to the quad width in one column. When repeating,
            // it gets as many rows as fit vertically, at least one.
            repeatX = 1;

            if (text.MaxTextWidth != quadBounds.width)
                text.MaxTextWidth = quadBounds.width;

            if (repeatOverlayText)
                text.Clear().Append(textContent);

            width = text.Width;
            height = text.Height;

            lineCount = repeatOverlayText ?
                Math.Max((int)(quadBounds.height / height), 1) :
                1;
        }
        else
        {
            if (text.MaxTextWidth != 0)
                text.MaxTextWidth = 0;

            if (repeatOverlayText)
                text.Clear().Append(textContent);

            if (repeatOverlayText)
            {
                // Text that fits is left unwrapped; with repetition the counts are how many
                // lineWidth steps and text heights fit. For example, a 200×40 quad with lineWidth
                // 60 and height 12 gives repeatX 3 and lineCount 3.
                repeatX = Math.Max((int)(quadBounds.width / lineWidth), 1);
                lineCount = Math.Max((int)(quadBounds.height / height), 1);
            }
            else
            {
                repeatX = 1;
                lineCount = 1;
            }
        }

        // Several copies across are concatenated into one unwrapped line, and its width is
        // measured again for alignment.
        if (repeatX != 1)
        {
            text.MaxTextWidth = 0;
            text.Clear();

            for (int i = 0; i < repeatX; i++)
                text.Append(textContent);

            width = text.Width;
        }
        else if (repeatOverlayText && autoSize)
        {
            text.Clear().Append(textContent);
        }

        double textX = GetTextX(textAlignment, quadBounds, width);
        // Rows start at the quad's top edge; each draw first lowers currentY by a row height, so
        // rows stack downward.
        currentY = quadBounds.bottom + quadBounds.height;
        var lines = text.aqyz();

        for (repeatY = 0; repeatY < lineCount; repeatY++)
        {
            // A single line is drawn as a whole; wrapped text is drawn line by line, each with its
            // own height and aligned x.
            if (lines.aqzf() == 1)
            {
                currentY -= height;
                contentGroup.DrawText(text, new PdfPoint(textX, currentY));
            }
            else
            {
                for (int i = 0; i < lines.aqzf(); i++)
                {
                    var line = new PdfFormattedTextLine(lines.aqzf(i));

                    currentY -= line.Height;
                    contentGroup.DrawText(line, new PdfPoint(GetTextX(textAlignment, quadBounds, line.Width), currentY));
                }
            }
        }
    }

    /// <summary>
    /// On out parameter maxRepeatCount calculate how many times can the x2 fit in both horizontal
    /// and vertical to more precisely calculate the FontSize.
    /// </summary>
    private static void FitTextToBounds(
        double defaultWidth,
        double defaultHeight,
        bool repeatOverlayText,
        ref PdfContentGroup contentGroup,
        ref PdfRect quadBounds,
        out int maxRepeatCount,
        out int lineCount)
    {
        // The smaller ratio decides the scale so one copy fits both ways, and spare room in the
        // other direction is filled by repeats when enabled. For example, a 300×30 quad with width
        // 100 and height 15 gives ratios 3 and 2, scale 2, and (int)(300 / 200) = 1 copy across.
        double horizontalRatio = quadBounds.width / defaultWidth;
        double verticalRatio = quadBounds.height / defaultHeight;
        double scaleBy;

        if (horizontalRatio < verticalRatio)
        {
            scaleBy = horizontalRatio;

            maxRepeatCount = 1;

            // Width is the limit, so extra rows may fit below. For example, a quad at left 10,
            // bottom 20, size 100×60, with width 50 and height 10, gives scale 2 and (int)(60 /
            // 20) = 3 rows.
            lineCount = repeatOverlayText ?
                Math.Max((int)(quadBounds.height / (scaleBy * defaultHeight)), 1) :
                1;
        }
        else if (verticalRatio < horizontalRatio)
        {
            scaleBy = verticalRatio;

            maxRepeatCount = repeatOverlayText ?
                Math.Max((int)(quadBounds.width / (scaleBy * defaultWidth)), 1) :
                1;

            lineCount = 1;
        }
        else
        {
            // Equal ratios leave no room in either direction, so there is one copy on one line.
            scaleBy = horizontalRatio;

            maxRepeatCount = 1;
            lineCount = 1;
        }

        // A scale of 1 needs no transform, and 0, from a quad with no width or height, is skipped.
        if (scaleBy != 1 && scaleBy != 0)
        {
            contentGroup = contentGroup.Elements.aqot();

            // Scales about the quad's left edge and places the block of lineCount rows flush with
            // the quad's top. With the 100×60 example above, the y offset is 20 + 60 − 2 × 10 × 3
            // = 20.
            contentGroup.ariu = new PdfMatrix(
                scaleBy,
                0,
                0,
                scaleBy,
                quadBounds.left,
                quadBounds.bottom + quadBounds.height - (scaleBy * defaultHeight * lineCount));

            // quadBounds now describes the scaled group's local space: origin at zero, width
            // divided by the scale and height equal to the unscaled block. In that example, width
            // 100 becomes 50 and height becomes 30.
            quadBounds.left = 0;
            quadBounds.bottom = 0;

            quadBounds.width = quadBounds.width / scaleBy;
            quadBounds.height = defaultHeight * lineCount;
        }
    }

    private static double GetTextX(
        PdfTextAlignment textAlignment,
        in PdfRect quadBounds,
        double lineWidth)
    {
        double textX;
        switch (textAlignment)
        {
            case PdfTextAlignment.Right:
                {
                    textX = quadBounds.left + quadBounds.width - lineWidth;
                    break;
                }
            case PdfTextAlignment.Center:
                {
                    double x = quadBounds.left;
                    textX = x + (quadBounds.width - lineWidth) / 2;
                    break;
                }
            // Left and any other alignment value start at the box's left edge.
            default:
                {
                    textX = quadBounds.left;
                    break;
                }
        }

        return textX;
    }
}
