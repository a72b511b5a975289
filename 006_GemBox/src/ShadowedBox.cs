/*
 * Draws one glyph box, keeping its glyph outline data alongside the metrics held by DrawableBase,
 * and can copy itself with a different paint. Drawing scales origin and offset by the node's
 * scale, computes the bounds and path state, and brackets glyph and decoration drawing between the
 * context's BeginDraw and EndDraw.
 */
using System;
using System.Numerics;

internal sealed class ShadowedBox : DrawableBase {
    private GlyphData glyphData;
    internal ShadowedBox(Canvas4 canvas, ushort glyphIndex, FontMetrics2 font, GlyphData glyphData, BoundingBox5 boundingBox, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort flags, GuideBounds guides, FillMode4 fillMode, ColorFontMode colorMode = ColorFontMode.Standard, System.Nullable<ColorEntry> colorEntry = default) : base(canvas, glyphIndex, font, boundingBox, advanceWidth, advanceHeight, leftBearing, topBearing, flags, guides, fillMode, colorMode, colorEntry) {
        this.glyphData = glyphData;
    }
    /// <summary>
    /// WithPaint uses this constructor, which takes explicit offset, size and paint instead of
    /// guide bounds and fill mode.
    /// </summary>
    internal ShadowedBox(Canvas4 canvas, ushort glyphIndex, FontMetrics2 font, GlyphData glyphData, BoundingBox5 boundingBox, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort flags, System.Numerics.Vector2 offset, System.Numerics.Vector2 size, Brush5 paint, ColorFontMode colorMode = ColorFontMode.Standard, System.Nullable<ColorEntry> colorEntry = default) : base(canvas, glyphIndex, font, boundingBox, advanceWidth, advanceHeight, leftBearing, topBearing, flags, offset, size, paint, colorMode, colorEntry) {
        this.glyphData = glyphData;
    }
    internal override DrawableBase WithPaint(Brush5 paint) {
        // Returns a new box that reuses this one's glyph data and metrics with only the paint
        // replaced; this instance is not modified.
        return new ShadowedBox(GetCanvas(), GetGlyphIndex(), GetFont(), glyphData, GetBoundingBox(), GetAdvanceWidth(), GetAdvanceHeight(), GetLeftBearing(), GetTopBearing(), GetFlags(), GetOffset(), GetSize(), paint, GetColorMode(), GetColorEntry());
    }
    internal override void DrawWithShadow(DrawingContext2 context, System.Numerics.Vector2 origin, System.Numerics.Vector2 offset, TextDirection2 direction, ItemNodeBase node) {
        // Blank fonts return before BeginDraw, so EndDraw is not called for them either.
        if (DrawableBase.IsBlank(GetFont())) {
            return;
        }

        // The brush's pen width is used when a pen is present; otherwise the node's default pen
        // supplies it.
        float lineWidth = GetBrush().GetPen()?.GetWidth() ?? node.GetDefaultPen().GetWidth();
        float scale = node.GetScale();
        origin *= scale;
        offset *= scale;
        // For example, scale 2, origin (10, 5) and offset (3, 0) give position (26, 10).
        Vector2 position = origin + offset;
        float fontScale = ComputeFontScale(lineWidth, scale);
        Matrix3x2 transform = DrawableBase.GetTransform(direction);
        RectF bounds = ComputeRect(direction, position, fontScale);
        var pathState = new PathState(this, GetBrush(), lineWidth, scale, direction);
        if (context.BeginDraw(in bounds, in pathState))
        {
            if (!DrawableBase.SkipsGlyph(GetFont()))
            {
                if (GetColorEntry().HasValue)
                {
                    var colorTarget = context as IColorTarget;
                    // Only contexts that implement IColorTarget receive the color entry; others
                    // draw without it.
                    colorTarget?.SetColorEntry(GetColorEntry().Value);
                }
                // Glyph units are mapped by dividing the font scale by the box size per axis. For
                // example, fontScale 12 and size (1000, 2000) give (0.012, 0.006), and an offset
                // of (50, 100) becomes (0.6, 0.6).
                var glyphScale = new Vector2(fontScale) / GetSize();
                var glyphOffset = GetOffset() * glyphScale;
                glyphData.Draw(context, position, glyphScale, glyphOffset, transform);
            }
            // Decorations are drawn even when the glyph is skipped, and they use the scaled origin
            // without the offset.
            DrawDecorations(context, origin, direction, transform, fontScale);
        }
        // EndDraw runs whether or not BeginDraw returned true.
        context.EndDraw();
    }
}
