/*
 * Glyph entry that keeps its outline data and draws it into a path builder at a scaled position.
 * Draw turns the font size and request scale into an em size and asks the builder whether the
 * glyph's bounds should be drawn. If so, it draws the outline and then the decorations. CloneWith
 * rebuilds the entry with another font handle while sharing the same glyph data.
 */
using System.Numerics;

internal sealed class ShapeNode : AnnotationEntry
{
    private FontGlyphData _glyphData;

    internal ShapeNode(FontFace font, ushort glyphId, CodePoint codePoint, FontGlyphData glyphData, BoundingBox bounds, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort unitsPerEm, FontVariant3 variant, DecorationKind3 decoration, FontStretch stretch = FontStretch.Standard, ColorSource? color = default)
        : base(font, glyphId, codePoint, bounds, advanceWidth, advanceHeight, leftBearing, topBearing, unitsPerEm, variant, decoration, stretch, color)
    {
        _glyphData = glyphData;
    }

    internal ShapeNode(FontFace font, ushort glyphId, CodePoint codePoint, FontGlyphData glyphData, BoundingBox bounds, ushort advanceWidth, ushort advanceHeight, short leftBearing, short topBearing, ushort unitsPerEm, Vector2 origin, Vector2 designSize, FontHandle fontHandle, FontStretch stretch = FontStretch.Standard, ColorSource? color = default)
        : base(font, glyphId, codePoint, bounds, advanceWidth, advanceHeight, leftBearing, topBearing, unitsPerEm, origin, designSize, fontHandle, stretch, color)
    {
        _glyphData = glyphData;
    }

    internal override AnnotationEntry CloneWith(FontHandle fontHandle)
    {
        // Uses the origin and design-size constructor, so the clone receives this entry's origin
        // and design size.
        return new ShapeNode(GetFont(), GetGlyphId(), GetCodePoint(), _glyphData, GetBounds(), GetAdvanceWidth(), GetAdvanceHeight(), GetLeftBearing(), GetTopBearing(), GetUnitsPerEm(), GetOrigin(), GetDesignSize(), fontHandle, GetStretch(), GetColor());
    }

    internal override void Draw(IPathBuilder builder, Vector2 position, Vector2 offset, BaselineKind baseline, LayoutRequest2 request)
    {
        if (AnnotationEntry.IsIgnorable(GetCodePoint()))
        {
            // Ignorable code points return at once, without calling EndPath.
            return;
        }

        // The font's own size wins; the request's default size is used only when the font info has
        // none.
        float fontSize = GetFontInfo().GetSizeInfo()?.GetValue() ?? request.GetDefaultSize().GetValue();
        float scale = request.GetScale();
        position *= scale;
        offset *= scale;
        Vector2 origin = position + offset;
        float emSize = ComputeEmSize(fontSize, scale);
        Matrix3x2 transform = AnnotationEntry.CreateTransform(baseline);
        Rect2 bounds = ComputeBounds(baseline, origin, emSize);
        var paint = new Paint(this, GetFontInfo(), fontSize, scale, baseline);

        if (builder.TryGetBounds(in bounds, in paint))
        {
            // Invisible code points skip the outline but still get their decorations.
            if (!AnnotationEntry.IsInvisible(GetCodePoint()))
            {
                if (GetColor().HasValue && builder is IDrawableElement drawable)
                {
                    drawable.Apply(GetColor().Value);
                }

                // Per-axis scale from design units to output: an em size of 12 with a design size
                // of 1000 by 1000 gives 0.012 on each axis.
                Vector2 glyphScale = new Vector2(emSize) / GetDesignSize();
                Vector2 glyphOffset = GetOrigin() * glyphScale;
                _glyphData.Draw(builder, origin, glyphScale, glyphOffset, transform);
            }

            DrawDecorations(builder, position, baseline, transform, emSize);
        }

        // Called whether or not the bounds check passed.
        builder.EndPath();
    }
}
