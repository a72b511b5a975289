using System;
using System.Collections.Generic;
using System.Text;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;

/// <summary>
///     Provides glyph rectangles and overline and underline quads for text drawn with a <see cref="TextState" />.
/// </summary>
internal abstract class TextGlyphBox {
    private readonly TextState textState;
    protected readonly double FontScale;
    private readonly bool isVertical;
    private readonly double advance;

    /// <summary>
    ///     Initializes a new instance of the <see cref="TextGlyphBox" /> class.
    /// </summary>
    /// <param name="content">Text state whose font is measured.</param>
    protected TextGlyphBox(TextState content) {
        textState = content;
        if (content.GetFont() == null)
            return;
        FontScale = content.GetFont().GetGlyphScale();
        isVertical = content.GetFont().HasVerticalMetrics();
        // The default advance is computed once here in text space: font units times the glyph
        // scale times the font size, so later font-size changes on the state are not reflected.
        advance = GetAdvanceUnits(content.GetFont())*FontScale*content.GetFontSize();
    }

    /// <summary>
    ///     Gets value indicating whether text is written vertically.
    /// </summary>
    public bool IsVertical() => isVertical;

    /// <summary>
    ///     Gets the default glyph advance scaled by the font size.
    /// </summary>
    public double GetAdvance() => advance;

    /// <summary>
    ///     Gets the bounding-box rectangle of the glyph for the specified character code.
    /// </summary>
    protected abstract PdfRect GetGlyphRect(int charCode);

    /// <summary>
    /// Fallback order for the default advance in font units: the vertical default, then average
    /// width, ascent, maximum width and bounding-box width, taking the first nonzero value.
    /// </summary>
    private double GetAdvanceUnits(PdfBasicFont basicFont) {
        // Vertical metrics are assumed to come only from a Type0 font; the cast throws for any
        // other font type.
        if (IsVertical())
            return ((PdfType0Font)basicFont).GetEncoding2().GetDefaultAdvance();

        var descriptor = basicFont.GetFontDescriptor();
        // Without a descriptor, 1/scale gives an advance of exactly one text-space unit once
        // multiplied back by the glyph scale.
        if (descriptor == null)
            return 1.0/basicFont.GetGlyphScale();

        double multiplier;
        if ((multiplier = descriptor.GetAverageWidth()) != 0)
            return multiplier;

        if ((multiplier = descriptor.GetAscent() ?? 0) != 0)
            return multiplier;

        if ((multiplier = descriptor.GetMaxWidth()) != 0)
            return multiplier;

        if ((multiplier = descriptor.FontBoundingBox?.Width ?? 0) != 0)
            return multiplier;

        // Type3 fonts.
        return 1.0/basicFont.GetGlyphScale();
    }

    /// <summary>
    ///     Gets the glyph quad for horizontal writing.
    /// </summary>
    /// <param name="rect">Glyph bounding-box rectangle.</param>
    /// <param name="matrix">Current text matrix and current transformation matrix combined.</param>
    /// <param name="overlineQuad">Start point of the line through the glyph origin.</param>
    /// <param name="underlineQuad">End point of the line through the glyph origin.</param>
    /// <returns>
    ///     Returns the transformed glyph quad.
    /// </returns>
    internal PdfQuad GetHorizontalQuad(PdfRect rect, PdfMatrix matrix, out PdfPoint overlineQuad, out PdfPoint underlineQuad) {
        // The font size serves as both the horizontal and vertical scale of the line matrix, and
        // the rise shifts it vertically.
        var lineThickness = textState.GetFontSize();
        var lineThicknessWidth = lineThickness;
        // Only the horizontal factor uses the absolute value, so a negative font size still flips
        // the quad vertically while its left-to-right extent is kept.
        lineThicknessWidth = Math.Abs(lineThicknessWidth);

        var lineTrm = new PdfMatrix(
            lineThickness, 0,
            0, lineThickness,
            0, textState.GetRise());
        return GetQuad(lineTrm, matrix,
            rect.Left*lineThicknessWidth,
            rect.Bottom*lineThickness,
            rect.Width*lineThicknessWidth,
            rect.Height*lineThickness,
            out overlineQuad, out underlineQuad);
    }

    /// <summary>
    ///     Gets the glyph quad for vertical writing.
    /// </summary>
    /// <param name="rect">Glyph bounding-box rectangle.</param>
    /// <param name="matrix">
    ///     Current text matrix and current transformation matrix combined.
    /// </param>
    /// <param name="overlineQuad">Start point of the line through the glyph origin.</param>
    /// <param name="underlineQuad">End point of the line through the glyph origin.</param>
    /// <returns>
    ///     Returns the transformed glyph quad.
    /// </returns>
    internal PdfQuad GetVerticalQuad(PdfRect rect, PdfMatrix matrix, out PdfPoint overlineQuad, out PdfPoint underlineQuad) {
        var lineThickness = textState.GetFontSize();
        // Unlike the horizontal case, the glyph rectangle here is in font units, so it is scaled
        // by the font size times the glyph scale.
        var hScale = lineThickness*FontScale;
        var hScaleWidth = Math.Abs(hScale);
        var descriptor = textState.GetFont().GetFontDescriptor();
        // The glyph is centred on its origin using half the font's maximum width, or the
        // bounding-box width, or 1000 units when both are missing; e.g. a maximum width of 1000
        // gives the span -500 to 500.
        var halfWidth = descriptor.GetMaxWidth();
        if (halfWidth == 0) halfWidth = descriptor.FontBoundingBox?.Width ?? 1000;
        halfWidth /= 2.0;
        rect = new PdfRect(-halfWidth,
            rect.Bottom, halfWidth*2,
            rect.Height);
        var lineTrm = new PdfMatrix(
            lineThickness, 0,
            0, lineThickness,
            0, textState.GetRise());
        return GetQuad(lineTrm, matrix,
            rect.Left*hScaleWidth,
            rect.Bottom*hScale - lineThickness,
            rect.Width*hScaleWidth,
            rect.Height*hScale,
            out overlineQuad, out underlineQuad);
    }

    private static PdfQuad GetQuad(PdfMatrix lineTrm, PdfMatrix matrix, double x, double y, double width, double height,
        out PdfPoint overlineQuad, out PdfPoint underlineQuad) {
        var quad = new PdfQuad {
            Corner0 = TransformPoint(lineTrm, matrix, new PdfPoint(x, y)),
            Corner1 = TransformPoint(lineTrm, matrix, new PdfPoint(x + width, y)),
            Corner2 = TransformPoint(lineTrm, matrix, new PdfPoint(x + width, y + height)),
            Corner3 = TransformPoint(lineTrm, matrix, new PdfPoint(x, y + height))
        };
        // Both line end points lie on the baseline (y = 0) at the left and right edges of the
        // quad, not at its top or bottom.
        overlineQuad = TransformPoint(lineTrm, matrix, new PdfPoint(x, 0));
        underlineQuad = TransformPoint(lineTrm, matrix, new PdfPoint(x + width, 0));
        return quad;
    }

    private static PdfPoint TransformPoint(PdfMatrix lineTrm, PdfMatrix matrix, PdfPoint point) {
        // matrix and lineTrm are passed by value, so each call starts from the caller's unchanged
        // matrices: translate to the point, combine, then read the resulting offset.
        matrix.TranslateBy(point);
        lineTrm.Prepend(in matrix);
        return lineTrm.GetOffset();
    }

    public static TextGlyphBox Create(TextState content, bool useTextMeasurer) {
        var font = content.GetFont();

        // Without a font or a measurer every glyph rectangle is empty, but the advance is still
        // computed from the font, when there is one, in the base constructor.
        if (font == null || !useTextMeasurer)
            return new NullGlyphBox(content);

        if (!font.IsSingleByte())
            return new CidGlyphBox((PdfType0Font)font, content);

        return new SimpleGlyphBox((PdfFontBase)font, content);
    }

    public PdfQuad GetQuad(PdfRect rect, PdfMatrix matrix) => !IsVertical()
        ? GetHorizontalQuad(rect, matrix, out _, out _)
        : GetVerticalQuad(rect, matrix, out _, out _);

    public PdfQuad GetQuad(PdfRect rect, PdfMatrix matrix, out PdfPoint overlinePoint, out PdfPoint underlinePoint) =>
        !IsVertical()
            ? GetHorizontalQuad(rect, matrix, out overlinePoint, out underlinePoint)
            : GetVerticalQuad(rect, matrix, out overlinePoint, out underlinePoint);

    public PdfRect GetCachedGlyphRect(int charCode, Dictionary<int, PdfRect> cache) {
        // A null cache disables caching; the rectangle is computed on every call.
        if (cache?.TryGetValue(charCode, out var rect) == true)
            return rect;
        rect = GetGlyphRect(charCode);
        if (cache != null) cache[charCode] = rect;
        return rect;
    }

    private sealed class CidGlyphBox : TextGlyphBox {
        private readonly PdfType0Font font;
        private readonly double top;
        private readonly double bottom;

        public CidGlyphBox(PdfType0Font basicFont, TextState content) : base(content) {
            font = basicFont;
            var descriptor = font.GetFontDescriptor();
            var fontBBox = descriptor.FontBoundingBox;
            // Bounding-box extents take precedence over ascent and descent; with neither present
            // the glyph has zero height at the baseline.
            top = (fontBBox?.Top ?? descriptor.GetAscent() ?? 0)*FontScale;
            bottom = (fontBBox?.Bottom ?? descriptor.GetDescent() ?? 0)*FontScale;
        }

        protected override PdfRect GetGlyphRect(int charCode) {
            // A negative width from the metrics is clamped to zero so the rectangle never extends
            // left of the origin.
            var width = Math.Max(0, font.GetMetrics().GetValue(charCode)*FontScale);

            if (IsVertical()) {
                var height = font.GetCharacterMap().GetValue(charCode);
                // The vertical extent is negated so the box runs downward from the origin,
                // matching the downward direction of vertical writing.
                return new PdfRect(0, 0, width, -height.GetWeight());
            }

            return new PdfRect(0, bottom, width, top - bottom);
        }
    }

    private sealed class SimpleGlyphBox : TextGlyphBox {
        private readonly PdfFontBase font;
        private readonly double top;
        private readonly double bottom;
        private readonly double missingWidth;

        public SimpleGlyphBox(PdfFontBase type3Font, TextState content) : base(content) {
            font = type3Font;
            var descriptor = font.GetFontDescriptor();
            // Without a descriptor, the bounding box is taken from the font object itself if it is
            // one.
            var fontBBox = descriptor != null ? descriptor.FontBoundingBox : (font as FontObject)?.GetBoundingBox();
            // For accurate annot glyph bbox.
            top = ChooseExtent(descriptor?.GetAscent(),
                fontBBox?.Top,
                0.8/FontScale)*FontScale;
            // For accurate underline position.
            bottom = ChooseExtent(descriptor?.GetDescent(),
                fontBBox?.Bottom,
                -0.2/FontScale)*FontScale;
            // The descriptor value, or the fallback 500, is scaled here like the other widths.
            missingWidth = (font.GetFontDescriptor()?.GetMissingWidth() ?? 500)*FontScale;
        }

        private static double ChooseExtent(double? pdfTop, double? pdfBottom, double fallback) {
            if (pdfTop == null && pdfBottom == null)
                return fallback;

            if (pdfTop == null)
                return pdfBottom.Value;

            if (pdfBottom == null)
                return pdfTop.Value;

            var top = pdfTop.Value;
            var bottom = pdfBottom.Value;

            // A zero first value is treated as missing and the second one is used.
            if (top == 0)
                return bottom;

            var topAbs = Math.Abs(top);
            var bottomAbs = Math.Abs(bottom);

            // Workaround for obviously broken fonts (e.g., top=3, bottom=-220, magnitudes differing over 2x)
            if (bottomAbs > topAbs*2)
                return top;

            return bottom;
        }

        protected override PdfRect GetGlyphRect(int charCode) {
            byte simpleCode;

            // Codes above 0xFF are treated as a two-byte big-endian UTF-16 unit and converted to
            // ASCII; characters outside ASCII become the replacement character from the ASCII
            // encoding.
            if (charCode <= 0xFF)
                simpleCode = (byte)charCode;
            else {
                var bytes = Encoding.Convert(Encoding.Unicode, Encoding.ASCII,
                    new[] {
                        (byte)(charCode >> 8),
                        (byte)charCode
                    });
                simpleCode = (byte)Encoding.ASCII.GetString(bytes)[0];
            }

            // A font with no widths array gives NaN, which selects the missing-width rectangle
            // with zero height.
            var width = font.GetWidths()?[simpleCode]*FontScale ?? double.NaN;
            if (double.IsNaN(width))
                return new PdfRect(0, 0, missingWidth, 0);
            return new PdfRect(0, bottom, width, top - bottom);
        }
    }

    private sealed class NullGlyphBox : TextGlyphBox {
        public NullGlyphBox(TextState content) : base(content) {
        }

        protected override PdfRect GetGlyphRect(int charCode) => default;
    }
}
