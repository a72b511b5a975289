/*
 * Turns a shaped glyph run into SVG elements under a given group. DrawGlyphRun takes the
 * translation out of the transform and resolves any fill or stroke that depends on bounds. It then
 * splits the run by cluster into sub-runs, each tagged as text, standalone text, path, or path
 * with transparent text. Several sub-runs, or one that needs both a path and text, become a 'g'
 * with one child per sub-run, while a single sub-run becomes one element. The last single 'text'
 * element and its properties are kept between calls, so a later run with matching style, transform
 * and baseline extends that element instead of adding a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace External.Svg;

internal sealed class SvgGlyphRunRenderer
{
    /// <summary>
    /// Scratch list that PopulateGlyphRunDrawings fills and the draw methods read within one
    /// DrawGlyphRun call; that call clears it at its end.
    /// </summary>
    private readonly List<(GlyphRun4 glyphRun, GlyphRunDrawingType drawingType)> glyphRunDrawings = [];
    private readonly SvgDrawingRendererContext rendererContext;
    private readonly SvgDrawingDefinitionList definitions;
    private readonly ITextMeasurer textMetricsContext;

    /// <summary>
    /// Last 'text' element created on the single-element path, kept so the next run can be appended
    /// to it; it is null after ResetLastText.
    /// </summary>
    private SvgText lastText;
    /// <summary>
    /// Style and position of lastText when it was created; the whiteSpace slot stores whether that
    /// run had any vertical glyph offset.
    /// </summary>
    private (Brush4 color, Stroke pen, FaceSource typeface, double fontSize, BidiDirection direction, Matrix3x2 transform, double y, bool whiteSpace) lastTextProperties;

    public SvgGlyphRunRenderer(SvgDrawingRendererContext rendererContext, SvgDrawingDefinitionList definitions, ITextMeasurer textMetricsContext)
    {
        this.rendererContext = rendererContext;
        this.definitions = definitions;
        // Falls back to the shared default measurer when none is given, so bounds resolution
        // always has one.
        this.textMetricsContext = textMetricsContext ?? DefaultRenderContext.Instance;
    }

    public void DrawGlyphRun(SvgGroup currentGroup, in GlyphRun4 glyphRun, Matrix3x2 textTransform, Stroke pen)
    {
        var textProperties = glyphRun.Context;
        Brush4 color = textProperties.GetBrush();

        // When the brush has a default provider resolver and the pen draws nothing, neither
        // depends on the run's bounds, so the bounds adjustment is skipped.
        bool textTransformDoesntAffectColorAndPen = color.GetProviderResolver().IsDefault() && pen.IsInvisible();
        if (!textTransformDoesntAffectColorAndPen)
            AdjustColorAndPenIfNeeded(ref color, ref pen, in glyphRun, textTransform);

        // The translation is split off and passed as the origin, leaving only the linear part in
        // the matrix; for example, a translation of (100, 50) becomes origin (100, 50), and
        // positions are written from that point.
        var textOrigin = textTransform.Translation;
        textTransform.Translation = default;

        var fontData = textProperties.GetFont();
        var typeface = rendererContext.GetSystemTypeface(fontData.GetFontDescriptor(), out var isDefaultDrawingText, out _);

        // Plain text is the default only for a default drawing typeface on a contiguous run whose
        // transform is identity or cannot affect color and pen; otherwise each regular cluster is
        // drawn as a path with transparent text over it.
        var defaultGlyphRunDrawingType = isDefaultDrawingText && (textTransform.IsIdentity | textTransformDoesntAffectColorAndPen)
            && glyphRun.IsContiguous()
                ? GlyphRunDrawingType.Text
                : GlyphRunDrawingType.PathAndTransparentText;

        PopulateGlyphRunDrawings(glyphRun, defaultGlyphRunDrawingType, this.glyphRunDrawings, out int textCount, out int pathCount);

        // A PathAndTransparentText entry counts as both text and path, so even one such entry (1 +
        // 1 = 2) takes the group path.
        if (textCount + pathCount > 1)
            DrawGlyphRunAsGroup(currentGroup, in color, in pen, typeface, fontData.GetSize(), textProperties.GetStyle(), textTransform, textOrigin, textCount > 0, textTransformDoesntAffectColorAndPen);
        else
            DrawGlyphRunAsSingleElement(currentGroup, in color, in pen, typeface, fontData.GetSize(), textProperties.GetStyle(), in textTransform, textOrigin);

        this.glyphRunDrawings.Clear();
    }

    /*
     *  Resolves the fill and the stroke against the glyph run bounds when they depend on them.
     */
    private void AdjustColorAndPenIfNeeded(ref Brush4 color, ref Stroke pen, in GlyphRun4 glyphRun, in Matrix3x2 textTransform)
    {
        // Stays empty for pattern brushes, in which case the stroke is resolved with empty fill
        // bounds.
        var fillBounds = PreciseRect.Empty;

        if (!color.IsPattern())
        {
            var providerCtx = new DeferredGlyphRun(in glyphRun, in textTransform, this.textMetricsContext);
            BoundsExtensions.ApplyBounds(ref color, ref providerCtx, SvgDrawingContext.GetFillMappingMode(color.GetProviderResolver()));
            fillBounds = providerCtx.GetBaseBounds();
        }

        if (!pen.IsInvisible())
        {
            var strokeProviderCtx = new ShadowBrush(in glyphRun, in textTransform, this.textMetricsContext, pen.GetThickness(), fillBounds);
            // The stroke is always resolved in absolute coordinates, from the pen thickness and
            // the fill bounds found above.
            BoundsExtensions.ApplyBounds(ref pen, ref strokeProviderCtx, CoordinateMode2.Absolute);
        }
    }

    /*
     * Iterates all glyph clusters and finds a longest possible sequence of glyphs
     * that can be added as a 'text' element to the resulting text drawing.
     *
     * By inspecting glyph clusters, which are shaped strings, we can find glyph sequences that will be renderer correctly by a standalone text.
     * Otherwise, we need to transform such sequence to drawing paths and give them as path elements.
     */
    private static void PopulateGlyphRunDrawings(GlyphRun4 glyphRun, GlyphRunDrawingType defaultDrawingType, List<(GlyphRun4 glyphRun, GlyphRunDrawingType drawingType)> glyphRunDrawings, out int textCount, out int pathCount)
    {
        // charStartCount and glyphStartCount mark where the pending sequence begins;
        // regularClusterCount counts its one-char, one-glyph clusters, so it is also the
        // sequence's char and glyph length.
        int charStartCount = 0, glyphStartCount = 0, regularClusterCount = 0;
        bool isDefaultDrawingText = defaultDrawingType == GlyphRunDrawingType.Text;

        foreach (var cluster in glyphRun.GetClusterEnumerator())
        {
            // Check whether cluster is valid by checking its character values.

            bool isCharDefined = true;
            for (int i = 0; i < cluster.CharCount; i++)
            {
                // The pending regular clusters are not yet in charStartCount, so they are added
                // here to reach this cluster's first character; 0xFFFD is the Unicode replacement
                // character.
                if (glyphRun.GetText()[charStartCount + regularClusterCount + i] == 0xFFFD)
                {
                    isCharDefined = false;
                    break;
                }
            }

            if (IsGlyphRunClusterRegular(isCharDefined, cluster, isDefaultDrawingText, out var clusterDrawingType))
            {
                regularClusterCount++;
                continue;
            }

            // Flushes the pending regular sequence before the irregular cluster. Example: clusters
            // a, b, a two-char ligature and c give a default sub-run of chars 0-1 and glyphs 0-1,
            // then the ligature as chars 2-3 and glyph 2, then, after the loop, c as char 4 and
            // glyph 3.
            if (regularClusterCount > 0)
            {
                var subrun = glyphRun.Slice(charStartCount, regularClusterCount, glyphStartCount, regularClusterCount);
                glyphRunDrawings.Add((subrun, defaultDrawingType));

                charStartCount += regularClusterCount;
                glyphStartCount += regularClusterCount;
                regularClusterCount = 0;
            }

            var clusterRun = glyphRun.Slice(charStartCount, cluster.CharCount, glyphStartCount, cluster.GlyphCount);
            glyphRunDrawings.Add((clusterRun, clusterDrawingType));
            charStartCount += cluster.CharCount;
            glyphStartCount += cluster.GlyphCount;
        }

        // Flushes a trailing regular sequence, so a run whose clusters are all regular becomes a
        // single entry.
        if (regularClusterCount > 0)
        {
            var subrun = glyphRun.Slice(charStartCount, regularClusterCount, glyphStartCount, regularClusterCount);
            glyphRunDrawings.Add((subrun, defaultDrawingType));
        }

        textCount = glyphRunDrawings.Count(static x => x.drawingType is GlyphRunDrawingType.Text or GlyphRunDrawingType.TextStandalone or GlyphRunDrawingType.PathAndTransparentText);
        pathCount = glyphRunDrawings.Count(static x => x.drawingType is GlyphRunDrawingType.PathAndTransparentText or GlyphRunDrawingType.Path);
    }

    /*
     *  Creates 'g' element with 'text' and 'path' sub-elements.
     *
     *  Text element has 2 purposes
     *  - size calculation:
     *    - by reducing data size
     *    - text element width is just one number compared to array of glyph offsets
     *  - text selection:
     *    - user can select text and copy it
     *    - user can't do the same for path elements
     *
     *  Path element has 1 purpose:
     *  - drawings:
     *    - text element's characters need to be exactly as the one rendered by GemBox.Pdf
     *    - that's by the way the hardest part of this entire process
     *    - text element does auto shapping that we can't disable
     *
     * Current 'g' element is created if:
     * - there is text shaping
     * - there are multiple drawing types
     */
    private void DrawGlyphRunAsGroup(SvgGroup currentGroup, in Brush4 color, in Stroke pen, FaceSource typeface, double fontSize, BidiDirection flowDirection, Matrix3x2 textTransform, Vector2 origin, bool hasAnyTextElement, bool textTransformDoesntAffectColorAndPen)
    {
        // Group output ends the merge chain, so a later single run starts a new 'text' element.
        ResetLastText();

        var textGroup = new SvgGroup();
        currentGroup.Children.Add(textGroup);

        // Fill and stroke are set once on the group and inherited by its children, so the paths
        // drawn inside carry no paint of their own.
        rendererContext.SetFill(textGroup, in color, this.definitions);
        rendererContext.SetStroke(textGroup, in pen, this.definitions);

        // Font and the end anchor are set only when some child is a 'text' element; groups made
        // only of paths omit them.
        if (hasAnyTextElement)
        {
            rendererContext.SetFont(textGroup, typeface, fontSize);

            if (flowDirection is not BidiDirection.LeftToRight)
                textGroup.TextAnchor = SvgTextAnchor.End;
        }

        // Apply transform matrix to parent 'g' element to minimize the number of attributes.

        if (!textTransform.IsIdentity & textTransformDoesntAffectColorAndPen)
        {
            // The transform moves to the group only when color and pen were not resolved against
            // it; the children then get identity and write no transform of their own.
            textGroup.Transforms = textTransform.ToSvg();
            textTransform = Matrix3x2.Identity;
        }

        foreach (var (glyphRun, drawingType) in this.glyphRunDrawings)
        {
            switch (drawingType)
            {
                case GlyphRunDrawingType.Text:
                {
                    DrawGlyphRunAsSvgText(textGroup.Children, glyphRun, origin, textTransform, transparentColor: false, transparentStroke: false);
                    break;
                }
                case GlyphRunDrawingType.TextStandalone:
                {
                    DrawGlyphRunAsSvgText(textGroup.Children, glyphRun, origin, textTransform, transparentColor: false, transparentStroke: false);
                    break;
                }
                case GlyphRunDrawingType.PathAndTransparentText:
                {
                    // The path draws the visible glyphs, and the text over it keeps the characters
                    // in the document, with its fill made transparent unless the brush is a
                    // pattern and its stroke made transparent when the pen is visible.
                    DrawGlyphRunAsSvgPath(textGroup.Children, glyphRun, origin, textTransform);
                    DrawGlyphRunAsSvgText(textGroup.Children, glyphRun, origin, textTransform, transparentColor: !color.IsPattern(), transparentStroke: !pen.IsInvisible());
                    break;
                }
                case GlyphRunDrawingType.Path:
                {
                    DrawGlyphRunAsSvgPath(textGroup.Children, glyphRun, origin, textTransform);
                    break;
                }
            }

            // Each sub-run starts where the previous one ended: further right for left-to-right
            // flow and further left otherwise, matching the end anchor set above.
            origin.X += (flowDirection is BidiDirection.LeftToRight ? 1 : -1) * (float)glyphRun.GetWidth();
        }
    }

    /*
     *  Merge sequential 'text' elements into one by appending x and y significant values to their list.
     *  This reduces the total size of the document.
     */
    private void DrawGlyphRunAsSingleElement(SvgGroup currentGroup, in Brush4 color, in Stroke pen, FaceSource typeface, double fontSize, BidiDirection flowDirection, in Matrix3x2 textTransform, Vector2 origin)
    {
        var (glyphRun, drawingType) = this.glyphRunDrawings[0];

        if (drawingType is GlyphRunDrawingType.Text)
        {
            // Any nonzero row offset means each glyph needs its own y value instead of one shared
            // baseline.
            bool hasAnyYOffset = glyphRun.GetOffsets().Any(static go => go.GetRow() != 0);

            if (lastText is { } previousText)
            {
                int childrenCount = currentGroup.Children.Count;

                // Merging is allowed only while the previous text is still the group's last child
                // and every stored property matches. This includes the baseline y and whether y
                // values are per glyph, because a text without per-glyph y values shares one y
                // across all its glyphs.
                if (childrenCount > 0 && ReferenceEquals(currentGroup.Children[childrenCount - 1], previousText)
                    && lastTextProperties is { color: var previousColor, pen: var previousPen, typeface: var previousTypeface, fontSize: var previousFontSize,
                    direction: var previousDirection, transform: var previousTranform, y: var previousY, whiteSpace: var previousWhiteSpace }
                    && previousColor == color
                    && previousPen == pen
                    && ReferenceEquals(previousTypeface, typeface)
                    && previousFontSize == fontSize
                    && previousDirection == flowDirection
                    && previousTranform == textTransform
                    && previousY == origin.Y
                    && previousWhiteSpace == hasAnyYOffset)
                {
                    AppendTextAndGlyphPositionsToSvgText(lastText, glyphRun, origin, hasAnyYOffset);
                    return;
                }
            }

            lastText = CreateSvgText(glyphRun, origin, textTransform, hasAnyYOffset, out _);
            currentGroup.Children.Add(lastText);

            // Records the properties the next run must match to be merged into this element.
            lastTextProperties = (color, pen, typeface, fontSize, flowDirection, textTransform, origin.Y, hasAnyYOffset);
            InitializeSvgText(lastText, in color, in pen, typeface, fontSize, flowDirection);
            AppendTextAndGlyphPositionsToSvgText(lastText, glyphRun, origin, hasAnyYOffset);
        }
        else
        {
            // Any non-text drawing ends the merge chain.
            ResetLastText();

            if (drawingType is GlyphRunDrawingType.TextStandalone)
            {
                // A standalone text is created without per-glyph y values.
                var text = CreateSvgText(glyphRun, origin, textTransform, hasAnyYOffset: false, out bool shouldAppendTextAndGlyphPositions);
                currentGroup.Children.Add(text);

                InitializeSvgText(text, in color, in pen, typeface, fontSize, flowDirection);
                if (shouldAppendTextAndGlyphPositions)
                    AppendTextAndGlyphPositionsToSvgText(text, glyphRun, origin, hasAnyYOffset: false);
            }
            else
            {
                // This path is added straight to the caller's group with no painted parent, so
                // this overload sets its own fill and stroke.
                DrawGlyphRunAsSvgPath(currentGroup.Children, glyphRun, origin, textTransform, color, pen);
            }
        }
    }

    private static bool IsGlyphRunClusterRegular(bool isCharDefined, ClusterRun cluster, bool isDefaultDrawingText, out GlyphRunDrawingType clusterDrawingType)
    {
        // One defined char with one glyph is regular text, and any replacement char forces a path.
        // Several glyphs in a cluster need a path with transparent text. The remaining cases, such
        // as two chars shaped into one glyph, become standalone text when the default is text and
        // a path with transparent text otherwise.
        if (isCharDefined && cluster.CharCount == 1 && cluster.GlyphCount == 1)
        {
            clusterDrawingType = GlyphRunDrawingType.Text;
            return true;
        }
        else if (!isCharDefined)
        {
            clusterDrawingType = GlyphRunDrawingType.Path;
        }
        else if (cluster.GlyphCount > 1)
        {
            clusterDrawingType = GlyphRunDrawingType.PathAndTransparentText;
        }
        else
        {
            clusterDrawingType = isDefaultDrawingText
                ? GlyphRunDrawingType.TextStandalone
                : GlyphRunDrawingType.PathAndTransparentText;
        }

        return false;
    }

    private void ResetLastText()
    {
        this.lastText = null;
        lastTextProperties = default;
    }

    private void DrawGlyphRunAsSvgText(SvgElementCollection collection, GlyphRun4 glyphRun, Vector2 origin, Matrix3x2 textTransform,
        bool transparentColor = false, bool transparentStroke = false)
    {
        bool hasAnyYOffset = glyphRun.GetOffsets().Any(static go => go.GetRow() != 0);
        var text = CreateSvgText(glyphRun, origin, textTransform, hasAnyYOffset, out bool shouldAppendTextAndGlyphPositions);

        collection.Add(text);

        // Non-contiguous runs already received their whole string and single position in
        // CreateSvgText.
        if (shouldAppendTextAndGlyphPositions)
            AppendTextAndGlyphPositionsToSvgText(text, glyphRun, origin, hasAnyYOffset);

        if (transparentColor)
            text.Fill = SvgPaintServer.Transparent;

        if (transparentStroke)
            text.Stroke = SvgPaintServer.Transparent;
    }

    private void DrawGlyphRunAsSvgPath(SvgElementCollection collection, GlyphRun4 glyphRun, Vector2 origin, Matrix3x2 textTransform)
    {
        // The origin removed in DrawGlyphRun is put back as the translation, since path geometry
        // has no x or y attributes to carry it.
        textTransform.Translation = origin;

        collection.Add(glyphRun.ToGeometry(textTransform).ToSvg());
    }

    private void DrawGlyphRunAsSvgPath(SvgElementCollection collection, GlyphRun4 glyphRun, Vector2 origin, Matrix3x2 textTransform, Brush4 color, Stroke pen)
    {
        textTransform.Translation = origin;

        var pathData = glyphRun.ToGeometry(textTransform).ToSvg();
        collection.Add(pathData);

        rendererContext.SetFill(pathData, in color, this.definitions);
        rendererContext.SetStroke(pathData, in pen, this.definitions);
    }

    /*
     *  Creates a 'text' element whose positions are either filled in here
     *  or left to be appended glyph by glyph.
     */
    private static SvgText CreateSvgText(GlyphRun4 glyphRun, Vector2 origin, Matrix3x2 textTransform, bool hasAnyYOffset, out bool shouldAppendTextAndGlyphPositions)
    {
        var text = new SvgText();

        if (!textTransform.IsIdentity)
            text.Transforms = textTransform.ToSvg();

        // Contiguous runs get their x values appended per glyph later; Y holds one shared baseline
        // value unless some glyph has a row offset, in which case it is also filled per glyph.
        if (glyphRun.IsContiguous())
        {
            shouldAppendTextAndGlyphPositions = true;
            text.X = [];
            text.Y = hasAnyYOffset ? [] : [origin.Y];
        }
        else
        {
            // Other runs are written as the whole string at one position, so the characters after
            // the first are placed by the SVG text layout.
            shouldAppendTextAndGlyphPositions = false;
            text.Text = Slice2<char>.AsString(glyphRun.GetText());
            text.X = [origin.X];
            text.Y = [origin.Y];
        }

        return text;
    }

    private void InitializeSvgText(SvgText text, in Brush4 color, in Stroke pen, FaceSource typeface, double fontSize, BidiDirection flowDirection)
    {
        rendererContext.SetFill(text, in color, this.definitions);
        rendererContext.SetStroke(text, in pen, this.definitions);

        rendererContext.SetFont(text, typeface, fontSize);
        // Right-to-left text is anchored at its end, matching origins that move leftward.
        if (flowDirection is not BidiDirection.LeftToRight)
            text.TextAnchor = SvgTextAnchor.End;
    }

    private static void AppendTextAndGlyphPositionsToSvgText(SvgText text, GlyphRun4 glyphRun, Vector2 origin, bool hasAnyYOffset)
    {
        // Appends rather than sets, so merged runs keep their earlier characters; each glyph then
        // adds one x value.
        text.Text += Slice2<char>.AsString(glyphRun.GetText());

        var properties = glyphRun.Context;
        float fontSizeRatio = (float)properties.GetFont().GetScale();
        int reverseGlyphModifier = properties.GetStyle() == BidiDirection.LeftToRight ? 1 : -1;

        var glyphOffsets = glyphRun.GetOffsets();
        var advances = glyphRun.GetAdvanceWidths();

        // Offsets and advances are indexed in step with the glyph ids, so both lists must be at
        // least as long as the glyph count.
        for (int i = 0, count = glyphRun.GetGlyphIds().Count; i < count; i++)
        {
            var glyphOffset = glyphOffsets[i];
            // Offsets and advances are scaled by the font scale, and the row is negated because
            // SVG y grows downward. Example: with scale 0.01, column 50 and row 20 place a glyph
            // at origin + (0.5, -0.2), and an advance of 600 moves the origin by 6, or by -6 for
            // right-to-left.
            var fontSizeOffset = new Vector2((float)glyphOffset.GetColumn(), (float)-glyphOffset.GetRow()) * fontSizeRatio;
            var position = origin + fontSizeOffset;

            text.X.Add(position.X);
            if (hasAnyYOffset)
                text.Y.Add(position.Y);

            origin.X += reverseGlyphModifier * advances[i] * fontSizeRatio;
        }
    }

    /// <summary>
    /// How a sub-run is emitted: as a mergeable 'text' element, as a separate 'text' element, as a
    /// path overlaid with transparently painted text, or as a path alone.
    /// </summary>
    private enum GlyphRunDrawingType
    {
        Text,
        TextStandalone,
        PathAndTransparentText,
        Path,
    }
}
