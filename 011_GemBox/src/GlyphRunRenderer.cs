/// <summary>
/// Collects glyphs from successive text runs into batched glyph runs, then hands them to a drawing
/// context for fills and to a clip target for clipping. Render compares each run's font, matrix,
/// size, origin, fill and flags against the open batch: a mismatch emits the batch and starts a new
/// one, otherwise glyphs keep being appended. One of four paths (mapped or unmapped, horizontal or
/// vertical) then walks the content, turning positioning adjustments into spacing and codes into
/// glyph ids with advances. Codes the font cannot map go through fallback queuing, which can swap
/// fonts and scale widths through FontOverrideState. Batched glyphs stay buffered until Flush or
/// FlushClip.
/// </summary>
internal sealed class GlyphRunRenderer
{
    /// <summary>
    /// Scratch buffer for the characters decoded from one code; every path clears it before
    /// decoding, and its length sets the first capacity of pendingGlyphs.
    /// </summary>
    readonly System.Text.StringBuilder textBuffer = new();
    readonly GlyphRunBuilder runBuilder = new();
    /// <summary>
    /// Each built run with its device matrix and the fill bounds current when it was emitted; Flush
    /// draws them in insertion order and clears the list.
    /// </summary>
    readonly System.Collections.Generic.List<(GlyphPositions, System.Numerics.Matrix3x2, Bounds)> fillRuns = new();
    /// <summary>
    /// Runs kept for clipping; FlushClip measures them, intersects them into clipTarget and clears
    /// the list.
    /// </summary>
    readonly System.Collections.Generic.List<(GlyphPositions, System.Numerics.Matrix3x2)> clipRuns = new();
    readonly Point4 dpi;
    readonly RenderContext3 effectsApplier;
    readonly RenderTarget clipTarget;
    readonly SpanBuffer fontResolver;
    /// <summary>
    /// The fields from here to origin describe the open batch; Render compares them with the
    /// incoming run and replaces them all together after emitting.
    /// </summary>
    BackgroundType fillType;
    Bounds fillBounds;
    /// <summary>
    /// When true, StartRun passes fillType to the builder; otherwise it passes BackgroundType.None.
    /// </summary>
    bool drawOutlines;
    bool drawStroke;
    bool collectFillRuns;
    bool collectClipRuns;
    FontBase2 currentFont;
    /// <summary>
    /// Set from the run's UsesCustomWidths in Render; when true, the vertical paths run and advance
    /// accumulates along Y instead of X.
    /// </summary>
    bool isVertical;
    AffineTransform2 textMatrix;
    /// <summary>
    /// Scalar from TryGetRectTransform; advance multiplied by it gives the distance the origin must
    /// move, and gaps are divided by it to get back to advance units.
    /// </summary>
    double fontSize;
    Point4 origin;
    /// <summary>
    /// Pen distance from origin in the same units as glyph widths over 1000; EmitRun resets it to
    /// zero after each run.
    /// </summary>
    double advance;
    TextObject textObject;
    /// <summary>
    /// Mutable struct held in a non-readonly field so its methods update it in place; a readonly
    /// field or a local copy would silently discard every update.
    /// </summary>
    FontOverrideState fontState;
    /// <summary>
    /// Queue of (font, code point, glyph id, advance in font units) built by QueueGlyph for one
    /// fallback character group and reused across calls.
    /// </summary>
    System.Collections.Generic.List<(FontBase2, int, int, int)> pendingGlyphs;
    /// <summary>
    /// Sum of the queued glyphs' advances in em, compared with the target width to pick the width
    /// factors.
    /// </summary>
    double pendingWidth;

    public GlyphRunRenderer(Point4 newDpi, RenderContext3 shapeEffectsApplier, RenderTarget clippingBounds, SpanBuffer glyphTextLayouter)
    {
        this.dpi = newDpi;
        this.effectsApplier = shapeEffectsApplier;
        this.clipTarget = clippingBounds;
        this.fontResolver = glyphTextLayouter;
        this.currentFont = null;
        this.textObject = null;
        // Reset also sets the override scale to 1; a zero scale would make TryGetScale fail and
        // the spacing divisions by the scale break.
        this.fontState.Reset();
    }

    public void Render(TextObject slideShapeRenderContext, FontBase textRun, BackgroundType color, Bounds solidColor, bool drawGlyphOutlines, bool drawGlyphStroke, bool updateHyperlinkRects, bool updateHyperlinkLocations)
    {
        // Passed by ref to FindFont; the value it comes back with is not used afterwards in this
        // method.
        int glyphIndex = -1;
        ItemLookup lookup = textRun.Lookup;
        // A lookup whose source is a font supplies the font directly; only otherwise is the font
        // resolver asked.
        FontBase2 layerManager = lookup == null ? null : EqualityHelper.AsFont(lookup.GetSource());
        if (layerManager == null)
        {
            DocumentContext descriptor = textRun.GetFontDescriptor();
            bool hasSequenceScriptClass = descriptor != null && ScriptClassifier.IsSequenceScript(descriptor.GetScript());
            layerManager = this.fontResolver.FindFont(textRun, FontRequest.None, hasSequenceScriptClass, ref glyphIndex);
        }

        FontBase2 currentLayerManager = layerManager;
        bool drawGlyph = textRun.UsesCustomWidths();
        // The state's text matrix is composed with the object's transform and then split into a
        // scalar size and an origin point.
        AffineTransform2 drawFormat = slideShapeRenderContext.Properties.GetState().GetTextMatrix();
        drawFormat.PrependMatrix(in slideShapeRenderContext.Transform);
        drawFormat.TryGetRectTransform(out double newDpiX, out Point4 newDpiY);
        // HasOriginMoved is evaluated last, so thanks to short-circuiting it only runs when
        // everything else matches; it has side effects, folding a gap on the same line into
        // advance or builder spacing, which must only happen when the batch continues.
        if (updateHyperlinkRects != this.collectFillRuns || updateHyperlinkLocations != this.collectClipRuns || drawGlyphOutlines != this.drawOutlines || drawGlyphStroke != this.drawStroke || drawGlyph != this.isVertical || layerManager != this.currentFont || newDpiX != this.fontSize || drawFormat != this.textMatrix || color != this.fillType || solidColor != this.fillBounds || this.HasOriginMoved(newDpiY))
        {
            // The old batch is emitted with the old fields before they are overwritten; passing
            // false means an empty builder also clears the origin.
            this.EmitRun(false);
            this.fillType = color;
            this.fillBounds = solidColor;
            this.drawOutlines = drawGlyphOutlines;
            this.drawStroke = drawGlyphStroke;
            this.collectFillRuns = updateHyperlinkRects;
            this.collectClipRuns = updateHyperlinkLocations;
            this.currentFont = layerManager;
            this.isVertical = drawGlyph;
            this.textMatrix = drawFormat;
            this.fontSize = newDpiX;
            this.origin = newDpiY;
            // StartRun reads the fields just assigned, so it must come after them; the font state
            // is reset so no swapped font or width scale carries into the new batch.
            this.StartRun();
            this.fontState.Reset();
        }

        // Stored for the render paths, which read its content and its text state.
        this.textObject = slideShapeRenderContext;
        // The mapped paths cast the font to TextStyle and the vertical paths cast the run to
        // ToUnicodeCMap, so a run of another type fails with an invalid cast here.
        if (lookup != null && lookup.IsSpecial())
        {
            if (this.isVertical)
            {
                this.RenderMappedVertical((ToUnicodeCMap)textRun, (TextStyle)currentLayerManager);
            }
            else
            {
                this.RenderMapped(textRun, (TextStyle)currentLayerManager);
            }
        }
        else
        {
            if (this.isVertical)
            {
                this.RenderUnmappedVertical((ToUnicodeCMap)textRun);
            }
            else
            {
                this.RenderUnmapped(textRun);
            }
        }
    }

    public void Flush()
    {
        // The open batch is closed first so its glyphs are in fillRuns before drawing.
        this.EmitRun(false);

        if (this.fillRuns.Count > 0)
        {
            foreach ((GlyphPositions Path, System.Numerics.Matrix3x2 Matrix, Bounds DefaultColor) in this.fillRuns)
            {
                this.effectsApplier.DrawGlyphs(Path, Matrix, DefaultColor);
            }

            this.fillRuns.Clear();
        }
    }

    public bool FlushClip(out Bounds3 clipBounds)
    {
        // Flush first, so the open batch is added to clipRuns and its fills are drawn before
        // clipping.
        this.Flush();
        if (this.clipRuns.Count > 0)
        {
            // Bounds are measured before IntersectClip and before the list is cleared, since both
            // use the same runs; with no clip runs the result is Bounds3.Empty and false.
            clipBounds = GlyphRunRenderer.MeasureRuns(this.clipRuns, this.clipTarget.Metrics);
            this.clipTarget.IntersectClip(this.clipRuns);
            this.clipRuns.Clear();
            return true;
        }
        else
        {
            clipBounds = Bounds3.Empty;
            return false;
        }
    }

    /// <summary>
    /// Each run's bounds are taken in glyph space, mapped through that run's matrix and unioned; an
    /// empty sequence returns Bounds3.Empty, and DefaultMetrics stands in when no provider is
    /// given.
    /// </summary>
    internal static Bounds3 MeasureRuns(System.Collections.Generic.IEnumerable<(GlyphPositions Path, System.Numerics.Matrix3x2 Matrix)> paths, IMetricsProvider filterClippingBounds)
    {
        Bounds3 result = Bounds3.Empty;
        foreach ((GlyphPositions path, System.Numerics.Matrix3x2 matrix) in paths)
        {
            Bounds3 bounds = path.GetBounds(default, filterClippingBounds ?? DefaultMetrics.Instance);
            MatrixHelper.TransformBounds(matrix, ref bounds);
            result = bounds.Union(result);
        }

        return result;
    }

    /// <summary>
    /// Decides whether a new origin can continue the batch. Vertically, X must match and any Y gap
    /// is absorbed into advance, so Y alone never breaks a batch. Horizontally, Y must match and
    /// the X gap must be accepted as builder spacing. Example: origin X 100, advance 0.5, fontSize
    /// 12, new X 110 gives difference 110 - 106 = 4 and advance grows by 4/12.
    /// </summary>
    bool HasOriginMoved(Point4 currentDpiY)
    {
        if (this.isVertical)
        {
            if (!DoubleComparer.Default.Equals(currentDpiY.GetX(), this.origin.GetX()))
            {
                return true;
            }

            double difference = currentDpiY.GetY() - (this.origin.GetY() + this.advance * this.fontSize);
            this.advance += difference / this.fontSize;
            return false;
        }
        else
        {
            if (!DoubleComparer.Default.Equals(currentDpiY.GetY(), this.origin.GetY()))
            {
                return true;
            }

            double difference = currentDpiY.GetX() - (this.origin.GetX() + this.advance * this.fontSize);
            // The gap is divided by the style's metric scale and rounded half up to whole units;
            // if the builder refuses the spacing, the batch has to end.
            if (this.runBuilder.TryAddSpacing((int)((difference / this.runBuilder.GetStyle().GetMetrics().GetScale()) + 0.5)))
            {
                this.advance += difference / this.fontSize;
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// The override scale applies only along the advance axis (X horizontally, Y vertically), with
    /// 1 on the other; a non-positive scale reports failure.
    /// </summary>
    bool TryGetScale(out double scaledNewDpiX, out double scaledNewDpiY)
    {
        if (this.isVertical)
        {
            scaledNewDpiX = 1D;
            scaledNewDpiY = this.fontState.GetOverrideScale();
            return scaledNewDpiY > 0D;
        }
        else
        {
            scaledNewDpiX = this.fontState.GetOverrideScale();
            scaledNewDpiY = 1D;
            return scaledNewDpiX > 0D;
        }
    }

    /// <summary>
    /// Turns the builder's glyphs into a run and records it in the fill and clip lists as flagged.
    /// With continueRender true, the origin moves to where the pen stopped so the next run
    /// continues seamlessly; with false and no glyphs, the origin is cleared. Advance is reset in
    /// every case because it is relative to the origin.
    /// </summary>
    void EmitRun(bool continueRender)
    {
        if (this.runBuilder.GetGlyphCount() > 0)
        {
            GlyphPositions currentRun = this.runBuilder.Build();
            bool updateSettingOk = true;
            AffineTransform2 drawFormat;
            Point4 scaledNewDpi;
            // A width override scales the whole run along the advance axis, and the origin is
            // divided by the same factors; if TryGetScale fails, the built run is not added to
            // either list.
            if (this.fontState.HasOverride())
            {
                if (updateSettingOk = this.TryGetScale(out double scaledNewDpiX, out double scaledNewDpiY))
                {
                    drawFormat = AffineTransform2.CreateScale(scaledNewDpiX, scaledNewDpiY, 0, 0);
                    drawFormat.PrependMatrix(in this.textMatrix);
                    scaledNewDpi = new Point4(this.origin.GetX() / scaledNewDpiX, this.origin.GetY() / scaledNewDpiY);
                }
                else
                {
                    drawFormat = this.textMatrix;
                    scaledNewDpi = this.origin;
                }
            }
            else
            {
                drawFormat = this.textMatrix;
                scaledNewDpi = this.origin;
            }

            if (updateSettingOk)
            {
                System.Numerics.Matrix3x2 currentTransformMatrix = drawFormat.TransformPoint(this.dpi);
                // The translation becomes the origin in device units plus the matrix's own
                // translation multiplied by the inverse of its 2x2 part; the cofactor terms over
                // the determinant are that inverse written out for a row vector.
                currentTransformMatrix.Translation = scaledNewDpi.ToVector(this.dpi) + new System.Numerics.Vector2((currentTransformMatrix.M31 * currentTransformMatrix.M22) - (currentTransformMatrix.M32 * currentTransformMatrix.M21), (currentTransformMatrix.M32 * currentTransformMatrix.M11) - (currentTransformMatrix.M31 * currentTransformMatrix.M12)) / currentTransformMatrix.GetDeterminant();

                // When both flags are set, the same run object goes into both lists.
                if (this.collectFillRuns)
                {
                    this.fillRuns.Add((currentRun, currentTransformMatrix, this.fillBounds));
                }

                if (this.collectClipRuns)
                {
                    this.clipRuns.Add((currentRun, currentTransformMatrix));
                }

                if (continueRender)
                {
                    // Example: origin X 50, advance 2.5, fontSize 10 moves the next run's origin
                    // to X 75.
                    if (this.isVertical)
                    {
                        this.origin = new Point4(this.origin.GetX(), this.origin.GetY() + (this.advance * this.fontSize));
                    }
                    else
                    {
                        this.origin = new Point4(this.origin.GetX() + (this.advance * this.fontSize), this.origin.GetY());
                    }
                }
            }
        }
        else
        {
            if (!continueRender)
            {
                this.origin = default;
            }
        }

        this.advance = 0D;
    }

    void StartRun()
    {
        StandardFont standardFont = this.currentFont as StandardFont;
        // The current font is passed both as TextStyle and as StandardFont, and whichever type it
        // is not arrives as null; the family name is given only for a standard font.
        this.runBuilder.Start(this.currentFont as TextStyle, standardFont, standardFont?.GetFamilyName(), this.fontSize, CultureKey.GetDefault(), this.drawOutlines ? this.fillType : BackgroundType.None, TextDirection3.LeftToRight);
    }

    /// <summary>
    /// Adds the cluster text for one code before its glyph is added. Callers pass their KeepText
    /// flag as the first argument: when it is set, the code is decoded and a failed decode becomes
    /// one U+FFFD; when it is clear, one U+FFFD is always used. Every character gets the current
    /// glyph count as its cluster index, tying it to the glyph added next.
    /// </summary>
    void AppendText(bool includeLinebreaks, CharacterDecoder languageBinding, ref TextContent.Enumerator enumerator, int glyphIndex)
    {
        if (includeLinebreaks)
        {
            this.textBuffer.Length = 0;
            if (!languageBinding.TryDecode(enumerator.Current, glyphIndex, this.textBuffer, out int stringIndexUsed))
            {
                stringIndexUsed = 1;
                this.textBuffer.Append('�');
            }

            this.runBuilder.BeginChars(stringIndexUsed);
            for (int i = 0, count = this.runBuilder.GetGlyphCount(); i < stringIndexUsed; i++)
            {
                this.runBuilder.AppendChar(this.textBuffer[i], count);
            }
        }
        else
        {
            this.runBuilder.BeginChars(1);
            this.runBuilder.AppendChar('�', this.runBuilder.GetGlyphCount());
        }
    }

    /// <summary>
    /// When the font state asks for it, the run is closed with continuation and any saved original
    /// font is restored; TakePending also resets the width scale to 1, so the next directly mapped
    /// glyph uses the run's own font without an override. StartRun is only needed when the font
    /// actually changed.
    /// </summary>
    void ApplyPendingFont()
    {
        if (this.fontState.WasPending())
        {
            this.EmitRun(true);
            if (this.fontState.TakePending(ref this.currentFont))
            {
                this.StartRun();
            }
        }
    }

    /// <summary>
    /// Renders the text in textBuffer through per-character font fallback and fits it to the given
    /// width. Glyphs are queued first, with a font resolved per code point. Width factors then
    /// choose between shrinking through the run's scale matrix and spreading through wider
    /// advances. Finally each glyph is appended, switching fonts as needed, and extra spacing is
    /// applied at the end.
    /// </summary>
    void AddFallbackText(FontBase textRun, FontBase2 layerManager, bool includeLinebreak, double glyphWidthPt, double additionalWidthPt, GlyphMetrics glyphOptions)
    {
        // The list is created on first use with textBuffer's length as capacity; later calls clear
        // it and reset the width sum.
        if (this.pendingGlyphs == null)
        {
            this.pendingGlyphs = new(this.textBuffer.Length);
        }
        else
        {
            this.pendingGlyphs.Clear();
            this.pendingWidth = 0D;
        }

        System.Text.StringBuilder buffer = this.textBuffer;
        int length = buffer.Length;
        // A single character keeps the caller's flag; when the flag is set, each UTF-16 unit is
        // queued separately, and otherwise the string is scanned by code point and only positions
        // that read a full code point are queued.
        if (length == 1)
        {
            this.QueueGlyph(textRun, layerManager, includeLinebreak, buffer[0]);
        }
        else if (includeLinebreak)
        {
            for (int i = 0; i < length; i++)
            {
                this.QueueGlyph(textRun, layerManager, true, buffer[i]);
            }
        }
        else
        {
            string s = buffer.ToString();
            for (int j = 0; j < s.Length; j++)
            {
                int codePoint = Utf16Helpers.ReadCodePointForward(s, j, out _, out bool full);
                if (full)
                {
                    this.QueueGlyph(textRun, layerManager, false, codePoint);
                }
            }
        }

        GlyphRunRenderer.GetWidthFactors(this.isVertical ? -glyphWidthPt : glyphWidthPt, this.pendingWidth, out double widthFactor, out double additionalWidthFactor, out bool adjustAdditional);
        // A run carries a single scale matrix, so a new factor ends the run before the state
        // changes.
        if (widthFactor != this.fontState.GetOverrideScale())
        {
            this.EmitRun(true);
            this.fontState.SetOverrideScale(widthFactor);
        }

        // Saved so that, when no font switch splits the run, the total advance can be set exactly
        // to the target width instead of a sum of rounded per-glyph shares.
        double originalDpiY = this.advance;
        bool updateOriginalDpiY = true;
        bool ignoreMissingCodePointError = this.fontResolver.KeepText;
        for (int i = 0; i < this.pendingGlyphs.Count; i++)
        {
            (FontBase2 l, int k, int glyphId, int j) = this.pendingGlyphs[i];
            // A switch to a glyph's font ends the run; SwapFont keeps the original font as
            // pending. EmitRun has also moved the origin and zeroed advance, so the saved advance
            // is stale and the final overwrite is skipped.
            if (l != this.currentFont)
            {
                this.EmitRun(true);
                this.fontState.SwapFont(l, ref this.currentFont);
                this.StartRun();
                updateOriginalDpiY = false;
            }

            int count = this.runBuilder.GetGlyphCount();
            if (ignoreMissingCodePointError)
            {
                // A code point above the BMP is written as its two surrogates, both with the same
                // cluster index.
                if (Utf16Helpers.IsBmpCodePoint(k))
                {
                    this.runBuilder.BeginChars(1);
                    this.runBuilder.AppendChar((char)k, count);
                }
                else
                {
                    Utf16Helpers.SplitSurrogates(k, out char cs2, out char cs1);
                    this.runBuilder.BeginChars(2);
                    this.runBuilder.AppendChar(cs2, count);
                    this.runBuilder.AppendChar(cs1, count);
                }
            }
            else
            {
                this.runBuilder.BeginChars(1);
                this.runBuilder.AppendChar('�', count);
            }

            // Standard fonts measure in 1000 units per em; other fonts use their own units per em.
            int measureDivisor = this.currentFont.IsStandard() ? 1000 : ((TextStyle)this.currentFont).GetUnitsPerEm();
            this.runBuilder.BeginGlyphs(1);
            if (this.isVertical)
            {
                // Vertical glyphs get zero advance and are placed by offset: displacement negated
                // and converted to font units, with the Y part including the pen advance divided
                // by the width factor. Example: X displacement 500 with 1000 units gives -500.5,
                // truncated to -500.
                this.runBuilder.AddGlyph(glyphId, 0, new GlyphOffset((int)((-glyphOptions.GetDisplacement().GetX() * 0.001 * measureDivisor) - 0.5), (int)((((-glyphOptions.GetDisplacement().GetY() * 0.001) + this.advance) / widthFactor * measureDivisor) - 0.5)), LineBreakFlag.None);
            }
            else if (adjustAdditional)
            {
                // Spreading widens each advance and centres the glyph in the extra room. Example:
                // j 500 with factor 1.2 gives width 600 and offset 50.
                int scaledWidth = (int)((j * additionalWidthFactor) + 0.5);
                this.runBuilder.AddGlyph(glyphId, scaledWidth, new GlyphOffset((scaledWidth - j) / 2, 0), LineBreakFlag.None);
            }
            else
            {
                // The natural advance is kept here; any shrinking comes from the run's scale
                // matrix.
                this.runBuilder.AddGlyph(glyphId, j, default, LineBreakFlag.None);
            }

            double newDpiMoveStep = (double)j / (double)measureDivisor;
            // Each glyph takes its share of the target width. Example: a 0.5 em glyph out of a 1.0
            // em total, with target 0.6, adds 0.3. When the total is not positive, the step is
            // scaled by the active factor; when both total and step are zero, the target is split
            // evenly among the glyphs.
            if (this.pendingWidth > 0D)
            {
                this.advance += newDpiMoveStep / this.pendingWidth * glyphWidthPt;
            }
            else if (newDpiMoveStep != 0D)
            {
                this.advance += newDpiMoveStep * (adjustAdditional ? additionalWidthFactor : widthFactor);
            }
            else
            {
                this.advance += glyphWidthPt / this.pendingGlyphs.Count;
            }
        }

        if (updateOriginalDpiY)
        {
            this.advance = originalDpiY + glyphWidthPt;
        }

        // Character and word spacing come after the glyphs; horizontally they become builder
        // spacing divided by the width factor so the run's scale restores the intended distance,
        // and if the builder refuses, the run ends and the origin shifts by the spacing times
        // fontSize.
        if (additionalWidthPt != 0D)
        {
            if (this.isVertical)
            {
                this.advance += additionalWidthPt;
            }
            else
            {
                int scaledMeasureDivisor = this.currentFont.IsStandard() ? 1000 : ((TextStyle)this.currentFont).GetUnitsPerEm();
                if (this.runBuilder.TryAddSpacing((int)((additionalWidthPt * scaledMeasureDivisor / widthFactor) + 0.5)))
                {
                    this.advance += additionalWidthPt;
                }
                else
                {
                    this.EmitRun(true);
                    this.origin = new(this.origin.GetX() + (additionalWidthPt * this.fontSize), this.origin.GetY());
                }
            }
        }
    }

    /// <summary>
    /// Picks how to fit the natural width to the target. Target 0.5 and natural 0.6 give
    /// widthFactor about 0.833 and no adjustment (shrink). A natural width of 0 gives factors of 1.
    /// Target 0.5 and natural 0.4 give widthFactor 1 and additionalWidthFactor 1.25 with adjustment
    /// (spread). Equal widths also take the last branch, with both factors 1.
    /// </summary>
    static void GetWidthFactors(double glyphWidthPt, double textLineWidthPt, out double widthFactor, out double additionalWidthFactor, out bool adjustAdditional)
    {
        if (textLineWidthPt > glyphWidthPt)
        {
            widthFactor = glyphWidthPt / textLineWidthPt;

            additionalWidthFactor = 1D;
            adjustAdditional = false;
        }
        else if (textLineWidthPt == 0D)
        {
            widthFactor = additionalWidthFactor = 1D;
            adjustAdditional = false;
        }
        else
        {
            widthFactor = 1D;

            additionalWidthFactor = glyphWidthPt / textLineWidthPt;
            adjustAdditional = true;
        }
    }

    /// <summary>
    /// Resolves a font and a glyph for one code point and queues them. The given font is used
    /// directly when the flag is clear, the font is not embeddable and it has the glyph. Otherwise
    /// the resolver picks a font and may rewrite the code. If that font lacks the glyph, a standard
    /// font uses one of two fixed codes chosen by comparing its family name with a string-table
    /// entry, and any other font uses glyph 0 recorded as U+FFFD.
    /// </summary>
    void QueueGlyph(FontBase textRun, FontBase2 layerManager, bool includeLinebreak, int glyphIndex)
    {
        FontBase2 currentLayerManager;
        int glyphId;
        int newDpiX;
        double newDpiMoveStep;
        if (!includeLinebreak && !layerManager.IsEmbeddable() && layerManager.HasGlyph(glyphIndex))
        {
            GlyphRunRenderer.GetGlyphMetrics(currentLayerManager = layerManager, glyphIndex, this.isVertical, out glyphId, out newDpiX, out newDpiMoveStep);
        }
        else
        {
            currentLayerManager = this.fontResolver.FindFont(textRun, FontRequest.None, includeLinebreak, ref glyphIndex);
            if (glyphIndex >= 0 && currentLayerManager.HasGlyph(glyphIndex))
            {
                GlyphRunRenderer.GetGlyphMetrics(currentLayerManager, glyphIndex, this.isVertical, out glyphId, out newDpiX, out newDpiMoveStep);
            }
            else if (currentLayerManager.IsStandard())
            {
                glyphIndex = ((StandardFont)currentLayerManager).GetFamilyName() != StringTable.Get(-1061102791) ? 63 : 32;
                glyphId = glyphIndex;
                StoredValue glyph = ((StandardFont)currentLayerManager).GetWidths()[glyphIndex];
                newDpiMoveStep = this.isVertical ? glyph.GetVerticalWidth() : glyph.GetWidth();
                newDpiX = (int)((newDpiMoveStep * 1000) + 0.5);
            }
            else
            {
                glyphIndex = 0xFFFD;
                glyphId = 0;
                TextStyle currentSlotManager = (TextStyle)currentLayerManager;
                newDpiX = (this.isVertical ? currentSlotManager.GetVerticalAdvances() : currentSlotManager.GetAdvances())[glyphId];
                newDpiMoveStep = (double)newDpiX / currentSlotManager.GetUnitsPerEm();
            }
        }

        // The queued code is the one possibly rewritten above, so AddFallbackText writes that
        // value as the cluster text.
        this.pendingGlyphs.Add((currentLayerManager, glyphIndex, glyphId, newDpiX));
        this.pendingWidth += newDpiMoveStep;
    }

    /// <summary>
    /// For a standard font, the glyph id is the code itself and the width in em is scaled by 1000
    /// and rounded, e.g. 0.556 becomes 556. For other fonts, the code is mapped through the
    /// character map and the advance in font units is divided by units per em, e.g. 1024 of 2048
    /// gives 0.5.
    /// </summary>
    static void GetGlyphMetrics(FontBase2 layerManager, int glyphIndex, bool vertical, out int glyphId, out int newDpiX, out double newDpiMoveStep)
    {
        if (layerManager.IsStandard())
        {
            glyphId = glyphIndex;
            StoredValue glyph = ((StandardFont)layerManager).GetWidths()[glyphIndex];
            newDpiMoveStep = vertical ? glyph.GetVerticalWidth() : glyph.GetWidth();
            newDpiX = (int)((newDpiMoveStep * 1000) + 0.5);
        }
        else
        {
            TextStyle currentSlotManager = (TextStyle)layerManager;
            currentSlotManager.GetCharMap().TryGetIndex(glyphIndex, out glyphId);
            AdvanceTable baseAdvances = vertical ? currentSlotManager.GetVerticalAdvances() : currentSlotManager.GetAdvances();
            newDpiX = baseAdvances[glyphId];
            newDpiMoveStep = (double)newDpiX / (double)currentSlotManager.GetUnitsPerEm();
        }
    }

    /// <summary>
    /// Horizontal path for fonts whose codes map to glyph ids through the charset. Widths come from
    /// the run's program in thousandths, plus character spacing and, for spaces, word spacing.
    /// Mapped codes are appended directly with that width in layerManager units. Unmapped codes
    /// that decode go to fallback; those that do not are appended with the mapped code's glyph or
    /// glyph 0.
    /// </summary>
    void RenderMapped(FontBase textRun, TextStyle layerManager)
    {
        CharacterDecoder languageBinding;
        double extraSpacePt;
        int glyphIndex;
        EmptyLookup2 localizerAdapter = textRun.GetCharset(layerManager);
        double newDpiAdjustment;
        int measureDivisor;
        CurveBase2 baseAdvances = textRun.GetProgram();
        bool ignoreMissingCodePointError = this.fontResolver.KeepText;
        // Real decoding is used for cluster text only when KeepText is set; otherwise the default
        // decoder is used.
        languageBinding = ignoreMissingCodePointError ? textRun.GetOutline() : CharacterDecoder.Default;

        CharacterDecoder previousLanguageBinding = null;
        ConfigHost drawingDoc = this.textObject.Properties.GetState();
        // Spacing is divided by the absolute horizontal scale, with 1 used when the scale is zero;
        // e.g. a scale of 0.5 doubles character spacing 0.1 to 0.2.
        double dotToDipCorrectionFactor = NumberHelper.IsZero(drawingDoc.GetHorizontalScale()) ? 1D : System.Math.Abs(1D / drawingDoc.GetHorizontalScale());
        double normalExtraSpacePt = drawingDoc.GetCharacterSpacing() * dotToDipCorrectionFactor;
        double spaceExtraSpacePt = drawingDoc.GetWordSpacing() * dotToDipCorrectionFactor;

        measureDivisor = layerManager.GetUnitsPerEm();
        TextContent.Enumerator enumerator = this.textObject.GetContent().Enumerate(textRun.GetFontFile());
        while (enumerator.MoveNext())
        {
            if ((newDpiAdjustment = enumerator.GetAdjustment()) != 0D)
            {
                // Adjustments are in thousandths and negated, so 250 becomes -0.25 and a positive
                // value pulls the pen back.
                newDpiAdjustment = -newDpiAdjustment * 0.001;
                int currentMeasureDivisor = measureDivisor;
                // While a fallback font is active, the spacing is measured in that font's units
                // rather than the mapped font's.
                if (this.fontState.HasPending())
                {
                    currentMeasureDivisor = this.currentFont.IsStandard() ? 1000 : ((TextStyle)this.currentFont).GetUnitsPerEm();
                }

                // Divided by the override scale because the run's scale matrix will multiply it
                // back; e.g. 0.25 em with 2048 units per em and scale 1 gives 512.5, truncated to
                // 512.
                if (this.runBuilder.TryAddSpacing((int)((newDpiAdjustment * currentMeasureDivisor / this.fontState.GetOverrideScale()) + 0.5)))
                {
                    this.advance += newDpiAdjustment;
                }
                else
                {
                    this.EmitRun(true);
                    this.origin = new(this.origin.GetX() + (newDpiAdjustment * this.fontSize), this.origin.GetY());
                }
            }

            if (enumerator.IsGlyph())
            {
                if (enumerator.TryGetCode(out glyphIndex))
                {
                    // The width table can yield NaN, which is treated as zero width.
                    double glyphWidthPt = baseAdvances.GetValueAt(glyphIndex) * 0.001;
                    extraSpacePt = normalExtraSpacePt;
                    if (double.IsNaN(glyphWidthPt))
                    {
                        glyphWidthPt = 0D;
                    }

                    if (enumerator.Current.IsSpace())
                    {
                        extraSpacePt += spaceExtraSpacePt;
                    }

                    double lineWidthPt = glyphWidthPt + extraSpacePt;
                    if (localizerAdapter.TryGetIndex(glyphIndex, out int glyphId))
                    {
                        this.ApplyPendingFont();
                        this.AppendText(ignoreMissingCodePointError, languageBinding, ref enumerator, glyphIndex);
                        this.runBuilder.BeginGlyphs(1);
                        // measureDivisor stays fixed from the mapped font, and the width includes
                        // the extra spacing.
                        this.runBuilder.AddGlyph(glyphId, (int)((lineWidthPt * measureDivisor) + 0.5), default, LineBreakFlag.None);
                        this.advance += lineWidthPt;
                    }
                    else
                    {
                        this.textBuffer.Length = 0;
                        // The decoder is chosen once and cached; when KeepText is clear, this uses
                        // the run's own decoder rather than the default, so fallback always
                        // receives real text.
                        CharacterDecoder decoder = previousLanguageBinding ??= ignoreMissingCodePointError ? languageBinding : textRun.GetOutline();

                        if (decoder.TryDecode(enumerator.Current, glyphIndex, this.textBuffer, out _))
                        {
                            // Fallback starts from the saved original font when one is pending, so
                            // lookups are not tried against a previously swapped-in font first.
                            this.AddFallbackText(textRun, this.fontState.HasPending() ? this.fontState.GetPendingFont() : this.currentFont, false, glyphWidthPt, extraSpacePt, default);
                        }
                        else
                        {
                            this.ApplyPendingFont();
                            this.AppendText(ignoreMissingCodePointError, languageBinding, ref enumerator, glyphIndex);
                            if (enumerator.TryGetMappedCode(out glyphIndex))
                            {
                                if (!localizerAdapter.TryGetIndex(glyphIndex, out glyphId))
                                {
                                    glyphId = 0;
                                }
                            }
                            else
                            {
                                glyphId = 0;
                            }

                            this.runBuilder.BeginGlyphs(1);
                            this.runBuilder.AddGlyph(glyphId, (int)((lineWidthPt * measureDivisor) + 0.5), default, LineBreakFlag.None);
                            this.advance += lineWidthPt;
                        }
                    }
                }
            }
            else
            {
                // Non-glyph items add a U+FFFD cluster with glyph 0 and no advance, but only when
                // the resolver asks for missing items.
                if (this.fontResolver.EmitMissing)
                {
                    this.ApplyPendingFont();
                    this.runBuilder.BeginChars(1);
                    this.runBuilder.AppendChar('�', this.runBuilder.GetGlyphCount());
                    this.runBuilder.BeginGlyphs(1);
                    this.runBuilder.AddGlyph(0, 0, default, LineBreakFlag.None);
                }
            }
        }
    }

    /// <summary>
    /// Horizontal path for fonts without a charset mapping: every code, decoded or not, goes
    /// through AddFallbackText, with the width taken from the program table plus spacing.
    /// </summary>
    void RenderUnmapped(FontBase textRun)
    {
        double extraSpacePt;
        int glyphIndex;
        double newDpiAdjustment;
        CurveBase2 baseAdvances = textRun.GetProgram();
        CharacterDecoder languageBinding = textRun.GetOutline();

        ConfigHost drawingDoc = this.textObject.Properties.GetState();
        double dotToDipCorrectionFactor = NumberHelper.IsZero(drawingDoc.GetHorizontalScale()) ? 1D : System.Math.Abs(1D / drawingDoc.GetHorizontalScale());
        double normalExtraSpacePt = drawingDoc.GetCharacterSpacing() * dotToDipCorrectionFactor;
        double spaceExtraSpacePt = drawingDoc.GetWordSpacing() * dotToDipCorrectionFactor;

        TextContent.Enumerator enumerator = this.textObject.GetContent().Enumerate(textRun.GetFontFile());
        while (enumerator.MoveNext())
        {
            if ((newDpiAdjustment = enumerator.GetAdjustment()) != 0D)
            {
                newDpiAdjustment = -newDpiAdjustment * 0.001;
                // Units come from the current font on each adjustment, since fallback may have
                // changed it.
                int measureDivisor = this.currentFont.IsStandard() ? 1000 : ((TextStyle)this.currentFont).GetUnitsPerEm();
                if (this.runBuilder.TryAddSpacing((int)((newDpiAdjustment * measureDivisor / this.fontState.GetOverrideScale()) + 0.5)))
                {
                    this.advance += newDpiAdjustment;
                }
                else
                {
                    this.EmitRun(true);
                    this.origin = new(this.origin.GetX() + (newDpiAdjustment * this.fontSize), this.origin.GetY());
                }
            }

            if (enumerator.IsGlyph())
            {
                if (enumerator.TryGetCode(out glyphIndex))
                {
                    double glyphWidthPt = baseAdvances.GetValueAt(glyphIndex) * 0.001;
                    extraSpacePt = normalExtraSpacePt;
                    if (double.IsNaN(glyphWidthPt))
                    {
                        glyphWidthPt = 0D;
                    }

                    if (enumerator.Current.IsSpace())
                    {
                        extraSpacePt += spaceExtraSpacePt;
                    }

                    this.textBuffer.Length = 0;
                    bool includeLinebreak = false;
                    // On a failed decode, codes 0x0A and 0x0D become a space resolved from the
                    // current font, while any other code is used as a raw character with the flag
                    // set, which sends QueueGlyph to the resolver.
                    if (!languageBinding.TryDecode(enumerator.Current, glyphIndex, this.textBuffer, out _))
                    {
                        bool isLinebreak;
                        if (glyphIndex != 0xA && glyphIndex != 0xD)
                        {
                            isLinebreak = false;
                        }
                        else
                        {
                            isLinebreak = true;
                        }

                        if (isLinebreak)
                        {
                            // Cleared again so anything the failed decode wrote is dropped before
                            // the space.
                            this.textBuffer.Length = 0;
                            this.textBuffer.Append(' ');
                        }
                        else
                        {
                            includeLinebreak = true;
                            this.textBuffer.Append((char)glyphIndex);
                        }
                    }

                    this.AddFallbackText(textRun, this.fontState.HasPending() ? this.fontState.GetPendingFont() : this.currentFont, includeLinebreak, glyphWidthPt, extraSpacePt, default);
                }
            }
            else
            {
                if (this.fontResolver.EmitMissing)
                {
                    this.ApplyPendingFont();
                    this.runBuilder.BeginChars(1);
                    this.runBuilder.AppendChar('�', this.runBuilder.GetGlyphCount());
                    this.runBuilder.BeginGlyphs(1);
                    this.runBuilder.AddGlyph(0, 0, default, LineBreakFlag.None);
                }
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of RenderMapped: advances and displacements come from the run's glyph
    /// table. Glyphs get zero advance and are placed by offsets whose Y includes the pen advance,
    /// so the whole run shares one origin.
    /// </summary>
    void RenderMappedVertical(ToUnicodeCMap textRun, TextStyle layerManager)
    {
        CharacterDecoder languageBinding;
        double extraSpacePt;
        int glyphIndex;
        EmptyLookup2 localizerAdapter = textRun.GetCharset(layerManager);
        double newDpiAdjustment;
        int measureDivisor;
        EmptyLookup baseAdvances = textRun.GetGlyphTable();
        bool ignoreMissingCodePointError = this.fontResolver.KeepText;
        languageBinding = ignoreMissingCodePointError ? textRun.GetOutline() : CharacterDecoder.Default;

        CharacterDecoder previousLanguageBinding = null;
        ConfigHost drawingDoc = this.textObject.Properties.GetState();
        double dotToDipCorrectionFactor = NumberHelper.IsZero(drawingDoc.GetHorizontalScale()) ? 1D : System.Math.Abs(1D / drawingDoc.GetHorizontalScale());
        double normalExtraSpacePt = drawingDoc.GetCharacterSpacing() * dotToDipCorrectionFactor;
        double spaceExtraSpacePt = drawingDoc.GetWordSpacing() * dotToDipCorrectionFactor;

        measureDivisor = layerManager.GetUnitsPerEm();
        GlyphMetrics glyphOptions;
        TextContent.Enumerator enumerator = this.textObject.GetContent().Enumerate(textRun.GetFontFile());
        while (enumerator.MoveNext())
        {
            if ((newDpiAdjustment = enumerator.GetAdjustment()) != 0D)
            {
                newDpiAdjustment = -newDpiAdjustment * 0.001;
                // Adjustments only move the pen, since glyph offsets carry the position and no
                // builder spacing is used.
                this.advance += newDpiAdjustment;
            }

            if (enumerator.IsGlyph())
            {
                if (enumerator.TryGetCode(out glyphIndex))
                {
                    glyphOptions = baseAdvances.GetEntry(glyphIndex);
                    double glyphWidthPt = glyphOptions.GetAdvance() / 1000.0;
                    extraSpacePt = normalExtraSpacePt;
                    if (enumerator.Current.IsSpace())
                    {
                        extraSpacePt += spaceExtraSpacePt;
                    }

                    double lineWidthPt = glyphWidthPt + extraSpacePt;
                    if (localizerAdapter.TryGetIndex(glyphIndex, out int glyphId))
                    {
                        this.ApplyPendingFont();
                        this.AppendText(ignoreMissingCodePointError, languageBinding, ref enumerator, glyphIndex);
                        this.runBuilder.BeginGlyphs(1);
                        // Example: Y displacement 880, advance -1.0 and 1000 units give (-0.88 -
                        // 1.0) * 1000 - 0.5 = -1880.5, truncated to -1880.
                        this.runBuilder.AddGlyph(glyphId, 0, new((int)((-glyphOptions.GetDisplacement().GetX() * 0.001 * measureDivisor) - 0.5), (int)((((-glyphOptions.GetDisplacement().GetY() * 0.001) + this.advance) * measureDivisor) - 0.5)), LineBreakFlag.None);
                        this.advance += lineWidthPt;
                    }
                    else
                    {
                        this.textBuffer.Length = 0;
                        CharacterDecoder decoder = previousLanguageBinding ??= ignoreMissingCodePointError ? languageBinding : textRun.GetOutline();

                        if (decoder.TryDecode(enumerator.Current, glyphIndex, this.textBuffer, out _))
                        {
                            this.AddFallbackText(textRun, this.fontState.HasPending() ? this.fontState.GetPendingFont() : this.currentFont, false, glyphWidthPt, extraSpacePt, glyphOptions);
                        }
                        else
                        {
                            this.ApplyPendingFont();
                            this.AppendText(ignoreMissingCodePointError, languageBinding, ref enumerator, glyphIndex);
                            if (enumerator.TryGetMappedCode(out glyphIndex))
                            {
                                if (!localizerAdapter.TryGetIndex(glyphIndex, out glyphId))
                                {
                                    glyphId = 0;
                                }
                            }
                            else
                            {
                                glyphId = 0;
                            }

                            this.runBuilder.BeginGlyphs(1);
                            this.runBuilder.AddGlyph(glyphId, 0, new((int)((-glyphOptions.GetDisplacement().GetX() * 0.001 * measureDivisor) - 0.5), (int)((((-glyphOptions.GetDisplacement().GetY() * 0.001) + this.advance) * measureDivisor) - 0.5)), LineBreakFlag.None);
                            this.advance += lineWidthPt;
                        }
                    }
                }
            }
            else
            {
                if (this.fontResolver.EmitMissing)
                {
                    this.ApplyPendingFont();
                    this.runBuilder.BeginChars(1);
                    this.runBuilder.AppendChar('�', this.runBuilder.GetGlyphCount());
                    this.runBuilder.BeginGlyphs(1);
                    // Missing items use fixed offsets in em and, unlike glyphs, do not increase
                    // the advance.
                    this.runBuilder.AddGlyph(0, 0, new((int)(0.5 * -measureDivisor - 0.5), (int)(((-0.88) + this.advance) * measureDivisor - 0.5)), LineBreakFlag.None);
                }
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of RenderUnmapped: every code goes to fallback with its glyph-table
    /// metrics, and a failed decode always uses the raw code with the flag set, with no special
    /// case for 0x0A or 0x0D.
    /// </summary>
    void RenderUnmappedVertical(ToUnicodeCMap textRun)
    {
        double extraSpacePt;
        int glyphIndex;
        double newDpiAdjustment;
        EmptyLookup baseAdvances = textRun.GetGlyphTable();
        CharacterDecoder languageBinding = textRun.GetOutline();

        ConfigHost drawingDoc = this.textObject.Properties.GetState();
        double dotToDipCorrectionFactor = NumberHelper.IsZero(drawingDoc.GetHorizontalScale()) ? 1D : System.Math.Abs(1D / drawingDoc.GetHorizontalScale());
        double normalExtraSpacePt = drawingDoc.GetCharacterSpacing() * dotToDipCorrectionFactor;
        double spaceExtraSpacePt = drawingDoc.GetWordSpacing() * dotToDipCorrectionFactor;

        GlyphMetrics glyphOptions;
        TextContent.Enumerator enumerator = this.textObject.GetContent().Enumerate(textRun.GetFontFile());
        while (enumerator.MoveNext())
        {
            if ((newDpiAdjustment = enumerator.GetAdjustment()) != 0D)
            {
                newDpiAdjustment = -newDpiAdjustment * 0.001;
                this.advance += newDpiAdjustment;
            }

            if (enumerator.IsGlyph())
            {
                if (enumerator.TryGetCode(out glyphIndex))
                {
                    glyphOptions = baseAdvances.GetEntry(glyphIndex);
                    double glyphWidthPt = glyphOptions.GetAdvance() / 1000.0;
                    extraSpacePt = normalExtraSpacePt;
                    if (enumerator.Current.IsSpace())
                    {
                        extraSpacePt += spaceExtraSpacePt;
                    }

                    this.textBuffer.Length = 0;
                    bool includeLinebreak = false;
                    if (!languageBinding.TryDecode(enumerator.Current, glyphIndex, this.textBuffer, out _))
                    {
                        includeLinebreak = true;
                        this.textBuffer.Append((char)glyphIndex);
                    }

                    this.AddFallbackText(textRun, this.fontState.HasPending() ? this.fontState.GetPendingFont() : this.currentFont, includeLinebreak, glyphWidthPt, extraSpacePt, glyphOptions);
                }
            }
            else
            {
                if (this.fontResolver.EmitMissing)
                {
                    this.ApplyPendingFont();
                    this.runBuilder.BeginChars(1);
                    this.runBuilder.AppendChar('�', this.runBuilder.GetGlyphCount());
                    this.runBuilder.BeginGlyphs(1);
                    // Units are read from the current font here because this path has no fixed
                    // mapped font.
                    int measureDivisor = this.currentFont.IsStandard() ? 1000 : ((TextStyle)this.currentFont).GetUnitsPerEm();
                    this.runBuilder.AddGlyph(0, 0, new((int)(0.5 * -measureDivisor - 0.5), (int)(((-0.88) + this.advance) * measureDivisor - 0.5)), LineBreakFlag.None);
                }
            }
        }
    }

    /// <summary>
    /// Tracks a temporary font swap and a width scale used during fallback. hasPending means
    /// pendingFont holds the original font while another one is current. hasOverride means
    /// overrideScale differs from 1 and EmitRun must apply it. wasPending tells ApplyPendingFont to
    /// close the run and restore the state before the next directly mapped glyph.
    /// </summary>
    struct FontOverrideState
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool hasPending;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool hasOverride;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        bool wasPending;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        FontBase2 pendingFont;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        double overrideScale;

        public bool HasPending()
        {
            return this.hasPending;
        }

        public FontBase2 GetPendingFont()
        {
            return this.pendingFont;
        }

        public bool HasOverride()
        {
            return this.hasOverride;
        }

        public double GetOverrideScale()
        {
            return this.overrideScale;
        }

        public bool WasPending()
        {
            return this.wasPending;
        }

        /// <summary>
        /// Defaulting alone would leave the scale at 0, so it is set back to the neutral 1.
        /// </summary>
        public void Reset()
        {
            this = default;
            this.overrideScale = 1D;
        }

        /// <summary>
        /// Hands back the saved original font when there is one; either way, every flag and the
        /// scale are reset.
        /// </summary>
        public bool TakePending(ref FontBase2 font)
        {
            bool j = this.hasPending;
            if (j)
            {
                font = this.pendingFont;
            }

            this.Reset();
            return j;
        }

        /// <summary>
        /// Turning the override off requests restoration only if a font swap remains; turning it on
        /// always requests it; switching between two non-1 scales keeps the flags; setting 1 with
        /// no override does nothing.
        /// </summary>
        public void SetOverrideScale(double scale)
        {
            if (this.hasOverride)
            {
                if (scale == 1D)
                {
                    this.hasOverride = false;
                    this.wasPending = this.hasPending;
                    this.overrideScale = 1D;
                }
                else
                {
                    this.overrideScale = scale;
                }
            }
            else
            {
                if (scale != 1D)
                {
                    this.hasOverride = true;
                    this.wasPending = true;
                    this.overrideScale = scale;
                }
            }
        }

        /// <summary>
        /// Example: with A current, swapping to B saves A as pending; swapping to C makes C current
        /// with A still saved; swapping to A restores A and clears the pending state, leaving
        /// wasPending set only if a width override is active.
        /// </summary>
        public void SwapFont(FontBase2 font, ref FontBase2 current)
        {
            if (this.hasPending)
            {
                if (font == this.pendingFont)
                {
                    this.hasPending = false;
                    this.wasPending = this.hasOverride;
                    current = this.pendingFont;
                    this.pendingFont = null;
                }
                else
                {
                    current = font;
                }
            }
            else
            {
                this.hasPending = true;
                this.wasPending = true;
                this.pendingFont = current;
                current = font;
            }
        }
    }
}
