/*
 * Turns PDF text-showing operations into positioned glyph runs that are later drawn or used as a
 * clip. ShowText resolves a face, combines the text matrices and compares the result with the
 * current drawing state. If nothing changed, it keeps adding glyphs to the same buffer; otherwise
 * it first pushes the buffered glyphs into the pending fill and clip lists. It then picks one of
 * four drawing paths, by vertical or horizontal writing and by whether an embedded OpenType face
 * is available. Glyphs build up in _glyphBuffer, with _advance measuring how far the text has
 * moved past _position. FlushPaths and FlushClip must be called to emit what is pending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Text;
using GemBox.Pdf.Content;
using GemBox.Pdf.Content.Text;

/// <summary>
/// Consecutive ShowText calls that share face, brush, matrix and mode are merged into one glyph
/// run, so state persists between calls until a flush.
/// </summary>
internal sealed class TextRenderer
{
    /// <summary>
    /// Origin handed to every conversion from PDF matrices and points into Numerics matrices and
    /// offset vectors.
    /// </summary>
    private readonly PdfPoint _origin;
    private readonly ContentRenderer _renderer;
    private readonly DrawingContext3 _drawingContext;
    private readonly FontFaceResolver _fontResolver;
    /// <summary>
    /// Scratch buffer for the Unicode text mapped from a single character code; each user clears it
    /// before mapping into it.
    /// </summary>
    private readonly StringBuilder _unicodeBuffer = new StringBuilder();
    /// <summary>
    /// Collects clusters and glyphs for the current run until
    /// PushPreRenderedGlyphsDrawingStateIfNeeded turns it into a GlyphRun4.
    /// </summary>
    private readonly GlyphBuffer _glyphBuffer = new GlyphBuffer();
    /// <summary>
    /// Runs waiting to be drawn, each with its final matrix and stroke; FlushPaths draws them in
    /// insertion order.
    /// </summary>
    private readonly List<(GlyphRun4, Matrix3x2, Stroke)> _fills = new List<(GlyphRun4, Matrix3x2, Stroke)>();
    /// <summary>
    /// Runs collected in clip mode, waiting for FlushClip.
    /// </summary>
    private readonly List<(GlyphRun4, Matrix3x2)> _clips = new List<(GlyphRun4, Matrix3x2)>();

    // Drawing state.
    private Brush4 _brush;
    private Stroke _stroke;
    private bool _fill;
    private bool _stroked;
    /// <summary>
    /// When set, a pushed run goes to _fills; _clip below sends it to _clips. Both may be set at
    /// once.
    /// </summary>
    private bool _render;
    private bool _clip;
    /// <summary>
    /// Face the glyph buffer was last initialized with; substitution can swap it temporarily
    /// through _scaleState.
    /// </summary>
    private FaceSource _face;
    private bool _vertical;
    private PdfMatrix _matrix;
    /// <summary>
    /// Uniform scale decomposed from the text matrix; it converts _advance, measured in font-size
    /// units, into distance from _position.
    /// </summary>
    private double _scale;
    /// <summary>
    /// Start point of the current run, decomposed from the text matrix and moved forward each time
    /// a run is pushed with advancePosition.
    /// </summary>
    private PdfPoint _position;

    // Text related drawing state.
    private double _advance;
    private PdfTextContent _textContent;

    /// <summary>
    /// Holds the width calibration scale and the saved face used while substituted glyphs are being
    /// drawn.
    /// </summary>
    private TextScaleState _scaleState;

    /// <summary>
    /// Result of PrerenderCompositeFontChar for every character of one mapped code; the list is
    /// created once and cleared for reuse.
    /// </summary>
    private List<(FaceSource Face, int CharCode, int GlyphIndex, int GlyphWidth)> _glyphs;
    /// <summary>
    /// Sum of the em-relative widths of _glyphs; the declared PDF width is shared out in proportion
    /// to it.
    /// </summary>
    private double _glyphsWidth;

    public TextRenderer(PdfPoint origin, ContentRenderer renderer, DrawingContext3 drawingContext, FontFaceResolver fontResolver)
    {
        _origin = origin;
        _renderer = renderer;
        _drawingContext = drawingContext;
        _fontResolver = fontResolver;

        // Text related drawing state.
        _face = null;
        _textContent = null;

        // Reset sets the scale to 1 rather than the struct default of 0, because the scale is used
        // as a divisor when offsets are converted.
        _scaleState.Reset();
    }

    public void ShowText(PdfTextContent text, PdfBasicFont font, Brush4 brush, Stroke stroke, bool fill, bool stroked, bool render, bool clip)
    {
        // Passed by ref to the resolver, which may change it; the changed value is not used in
        // this method.
        int charCode = -1;

        FontFaceEntry faceEntry = font.FaceEntry;
        // The embedded face is preferred; resolving it can still give null, and then the resolver
        // fallback below is used.
        FaceSource face = faceEntry == null ? null : FontExtensions.ResolveFont(faceEntry.GetFontFace());

        if (face == null)
        {
            // The symbolic flag comes from the font descriptor, and a font with no descriptor
            // counts as non-symbolic.
            FontDescriptor3 descriptor = font.GetFontDescriptor();
            bool symbolic = descriptor != null && FontFlags.IsSymbolic(descriptor.GetFlags());
            face = _fontResolver.ResolveGlyphFont(font, FontSimulation.None, symbolic, ref charCode);
        }

        bool isVertical = font.HasVerticalMetrics();

        // Combines the text-state matrix with this string's own text matrix, then splits the
        // result into one scale and a translation; the success result of TryDecompose is ignored.
        PdfMatrix matrix = text.GraphicsState.GetTextState().GetTextMatrix();
        matrix.Prepend(in text.TextMatrix);
        matrix.TryDecompose(out double scale, out PdfPoint position);

        // Push the applied drawing state if needed.
        if (render != _render || clip != _clip || fill != _fill || stroked != _stroked || isVertical != _vertical || !ReferenceEquals(face, _face) ||
            scale != _scale || matrix != _matrix || brush != _brush || stroke != _stroke ||
            IsPdfPointDifferentFromTheCurrentTextPosition(position))
        {
            // Moves any buffered glyphs into the pending lists without moving _position, because
            // _position is replaced right after.
            PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: false);

            _brush = brush;
            _stroke = stroke;
            _fill = fill;
            _stroked = stroked;
            _render = render;
            _clip = clip;
            _face = face;
            _vertical = isVertical;
            _matrix = matrix;
            _scale = scale;
            _position = position;

            // Re-initializes the glyph buffer for the new face, scale and brush, and clears any
            // calibration or override left from the old run.
            ApplyDrawingStateIfNeeded();

            _scaleState.Reset();
        }

        // Stored so the Draw methods can read the text state, spacing and encoded string.
        _textContent = text;

        // Only an OpenType entry that resolved to a CacheEntry uses the font's own glyph map;
        // every other case goes through Unicode substitution. The vertical paths cast to
        // PdfType0Font, so a vertical font of another type throws.
        if (faceEntry != null && faceEntry.IsOpenType() && face is CacheEntry cacheFace)
        {
            if (_vertical)
            {
                DrawVerticalString((PdfType0Font)font, cacheFace);
                return;
            }

            DrawHorizontalString(font, cacheFace);
            return;
        }

        if (_vertical)
        {
            DrawVerticalSubstitutedString((PdfType0Font)font);
            return;
        }

        DrawHorizontalSubstitutedString(font);
    }

    /// <summary>
    /// Buffered glyphs are pushed first so they reach _fills; runs in _clips are kept for
    /// FlushClip.
    /// </summary>
    public void FlushPaths()
    {
        PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: false);

        if (_fills.Count > 0)
        {
            foreach (var (run, matrix, stroke) in _fills)
            {
                _renderer.DrawGlyphs(run, matrix, stroke);
            }
            _fills.Clear();
        }
    }

    /// <summary>
    /// Calls FlushPaths first so the buffered glyphs also reach _clips. The bounds are computed
    /// before the clip is applied and the list cleared. With no clip runs it returns false and an
    /// empty rectangle.
    /// </summary>
    public bool FlushClip(out PreciseRect clipBounds)
    {
        FlushPaths();

        if (_clips.Count > 0)
        {
            clipBounds = ComputeClip(_clips, _drawingContext.TextMeasurer);

            _drawingContext.IntersectClip(_clips);
            _clips.Clear();

            return true;
        }

        clipBounds = PreciseRect.Empty;

        return false;
    }

    /// <summary>
    /// Measures each run at the origin, maps the bounds through that run's matrix and unions the
    /// results; an empty sequence gives PreciseRect.Empty, and a null measurer falls back to the
    /// default one.
    /// </summary>
    internal static PreciseRect ComputeClip(IEnumerable<(GlyphRun4 Run, Matrix3x2 Matrix)> runs, ITextMeasurer measurer)
    {
        PreciseRect bounds = PreciseRect.Empty;

        foreach (var (run, matrix) in runs)
        {
            PreciseRect runBounds = run.GetBounds(default(Vector2), measurer ?? DefaultRenderContext.DefaultMeasurer);
            MatrixExtensions.ApplyToDoubleBounds(in matrix, ref runBounds);

            bounds = runBounds.Union(bounds);
        }

        return bounds;
    }

    /// <summary>
    /// Decides whether a new string can continue the current run. Vertically, X must match, and any
    /// Y gap is folded into _advance, so the result is then always false. Horizontally, Y must
    /// match, and the X gap must be accepted by the glyph buffer as extra advance in font units.
    /// Example: _position.X 100, _advance 2, _scale 10, new X 125 gives dX 5 and _advance 2.5.
    /// </summary>
    private bool IsPdfPointDifferentFromTheCurrentTextPosition(PdfPoint pdfPoint)
    {
        if (_vertical)
        {
            if (!Comparers.Comparer2.Equals(pdfPoint.X, _position.X))
            {
                return true;
            }

            double dY = pdfPoint.Y - (_position.Y + _advance * _scale);
            _advance += dY / _scale;

            return false;
        }

        if (!Comparers.Comparer2.Equals(pdfPoint.Y, _position.Y))
        {
            return true;
        }

        double dX = pdfPoint.X - (_position.X + _advance * _scale);
        if (_glyphBuffer.TryAdvance((int)(dX / _glyphBuffer.GetCurrentRun().GetFont().GetUnitScale() + 0.5)))
        {
            _advance += dX / _scale;

            return false;
        }

        return true;
    }

    /// <summary>
    /// Gives the calibration scale on the advance axis and 1 on the other. It returns false when
    /// that scale is not positive, and the caller then drops the run.
    /// </summary>
    private bool SymbolicFontCMapLookup(out double xScale, out double yScale)
    {
        if (_vertical)
        {
            xScale = 1;
            yScale = _scaleState.GetScale();

            return yScale > 0;
        }

        xScale = _scaleState.GetScale();
        yScale = 1;

        return xScale > 0;
    }

    /// <summary>
    /// Converts the buffer into a run with its final matrix and queues it for drawing and/or
    /// clipping. With advancePosition, _position moves to the end of the run; with an empty buffer
    /// and no advancePosition, _position is cleared. _advance is always reset.
    /// </summary>
    private void PushPreRenderedGlyphsDrawingStateIfNeeded(bool advancePosition)
    {
        // Apply pushed glyphs or reset position.
        if (_glyphBuffer.GetCount() > 0)
        {
            GlyphRun4 run = _glyphBuffer.ToGlyphRun();
            bool isScaleValid = true;
            PdfMatrix textMatrix;
            PdfPoint textPosition;

            // Assignment inside the condition: isScaleValid turns false only when a scale is
            // active and not positive; without a scale it stays true.
            if (_scaleState.HasScale() && (isScaleValid = SymbolicFontCMapLookup(out double xScale, out double yScale)))
            {
                // The calibration scale is applied before the text matrix, and the position is
                // divided by it so that the origin lands at the same place after scaling. Example:
                // xScale 0.5 turns X 100 into 200.
                textMatrix = PdfMatrix.CreateScale(xScale, yScale, 0, 0);
                textMatrix.Prepend(in _matrix);
                textPosition = new PdfPoint(_position.X / xScale, _position.Y / yScale);
            }
            else
            {
                textMatrix = _matrix;
                textPosition = _position;
            }

            if (isScaleValid)
            {
                Matrix3x2 resultMatrix = textMatrix.ToNumericsMatrix(_origin);
                // Replaces the translation with the position offset plus the matrix's own
                // translation mapped through the inverse of its 2x2 part, written as the adjugate
                // divided by the determinant.
                resultMatrix.Translation = textPosition.ToOffsetVector2(_origin) + new Vector2(resultMatrix.M31 * resultMatrix.M22 - resultMatrix.M32 * resultMatrix.M21, resultMatrix.M32 * resultMatrix.M11 - resultMatrix.M31 * resultMatrix.M12) / resultMatrix.GetDeterminant();

                if (_render)
                {
                    _fills.Add((run, resultMatrix, _stroke));
                }
                if (_clip)
                {
                    _clips.Add((run, resultMatrix));
                }

                if (advancePosition)
                {
                    if (_vertical)
                    {
                        // Moves the start point by the run's advance along the writing axis, so
                        // the next run begins where this one ended.
                        _position = new PdfPoint(_position.X, _position.Y + _advance * _scale);
                    }
                    else
                    {
                        _position = new PdfPoint(_position.X + _advance * _scale, _position.Y);
                    }
                }
            }
        }
        else if (!advancePosition)
        {
            _position = default;
        }

        _advance = 0;
    }

    private void ApplyDrawingStateIfNeeded()
    {
        // _face is either a CacheEntry or a CidFont, and the `as` casts pass null for whichever
        // type it is not. The brush is None unless filling, so stroke-only and clip runs carry no
        // fill.
        CidFont cidFont = _face as CidFont;

        _glyphBuffer.Initialize(_face as CacheEntry, cidFont, cidFont != null ? cidFont.GetBaseFontName() : null, _scale, LanguageTag.GetRoot(), _fill ? _brush : Brush4.None, BidiDirection.LeftToRight);
    }

    /// <summary>
    /// Records the cluster text for the glyph about to be appended. The insert index is the current
    /// glyph count, so the characters attach to that next glyph. Unmapped codes, and every code
    /// when Unicode is off, become one U+FFFD.
    /// </summary>
    private void AppendUnicodeText(bool useUnicode, BaseEncoding toUnicode, ref PdfEncodedContentString.ContentStringEnumerator enumerator, int code)
    {
        if (useUnicode)
        {
            _unicodeBuffer.Length = 0;

            if (!toUnicode.TryMap(enumerator.Current, code, _unicodeBuffer, out int length))
            {
                length = 1;
                _unicodeBuffer.Append('\uFFFD');
            }

            _glyphBuffer.AddCluster(length);

            int insertIndex = _glyphBuffer.GetCount();
            for (int i = 0; i < length; i++)
            {
                _glyphBuffer.AppendChar(_unicodeBuffer[i], insertIndex);
            }

            return;
        }

        _glyphBuffer.AddCluster(1);
        _glyphBuffer.AppendChar('\uFFFD', _glyphBuffer.GetCount());
    }

    /// <summary>
    /// Called before appending a glyph from the font's own encoding. If substitution left a scale
    /// or a face change pending, the substituted glyphs are pushed with the position advanced, and
    /// the saved face comes back. The buffer is re-initialized only when the face really changed.
    /// </summary>
    private void RestoreFontIfNeeded()
    {
        if (_scaleState.HasPendingScale())
        {
            PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);

            if (_scaleState.TakeOverrideFont(ref _face))
            {
                ApplyDrawingStateIfNeeded();
            }
        }
    }

    /// <summary>
    /// Draws the Unicode text in _unicodeBuffer with glyphs from possibly substituted faces, fitted
    /// to the width the PDF declares for the code. It collects glyphs, derives a calibration, adds
    /// them to the buffer while switching faces as needed, then applies the extra spacing.
    /// </summary>
    private void DrawSubstitutedGlyphs(PdfBasicFont font, FaceSource face, bool symbolic, double width, double spacing, WeightedPoint glyphMetrics)
    {
        if (_glyphs == null)
        {
            // On the first allocation _glyphsWidth still holds its default of 0, so it is reset
            // only on reuse.
            _glyphs = new List<(FaceSource, int, int, int)>(_unicodeBuffer.Length);
        }
        else
        {
            _glyphs.Clear();
            _glyphsWidth = 0;
        }

        // A single UTF-16 unit is passed directly; symbolic text passes each unit separately;
        // otherwise each index is decoded as a code point and only valid results are kept.
        if (_unicodeBuffer.Length == 1)
        {
            PrerenderCompositeFontChar(font, face, symbolic, _unicodeBuffer[0]);
        }
        else if (symbolic)
        {
            for (int i = 0; i < _unicodeBuffer.Length; i++)
            {
                PrerenderCompositeFontChar(font, face, true, _unicodeBuffer[i]);
            }
        }
        else
        {
            string s = _unicodeBuffer.ToString();

            for (int i = 0; i < s.Length; ++i)
            {
                int codePoint = Utf16Converter.DecodeCodePoint(s, i, out _, out bool isValid);

                if (isValid)
                {
                    PrerenderCompositeFontChar(font, face, false, codePoint);
                }
            }
        }

        // Example: declared width 0.5 with glyphs totalling 0.6 gives calibration 0.833 and no
        // stretch; glyphs totalling 0.4 give calibration 1, xCalibration 1.25 and stretch. In
        // vertical mode the width is negated first.
        CalculateCalibrationValues(_vertical ? -width : width, _glyphsWidth, out double calibration, out double xCalibration, out bool stretch);

        // The whole run shares one matrix, so a new calibration scale means pushing the buffered
        // glyphs first.
        if (calibration != _scaleState.GetScale())
        {
            PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);
            _scaleState.SetScale(calibration);
        }

        double previousAdvance = _advance;
        bool sameFace = true;

        bool substitute = _fontResolver.shouldSubstitute;

        for (int i = 0; i < _glyphs.Count; ++i)
        {
            var data = _glyphs[i];

            // A glyph from a different face cannot share the run: the buffered glyphs are pushed,
            // the face is swapped through _scaleState, and the buffer is re-initialized.
            if (!ReferenceEquals(data.Face, _face))
            {
                PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);
                _scaleState.SetOverrideFont(data.Face, ref _face);

                ApplyDrawingStateIfNeeded();
                sameFace = false;
            }

            int insertIndex = _glyphBuffer.GetCount();

            // When substitution is enabled, the real code point becomes the cluster text, with two
            // UTF-16 units outside the BMP; otherwise U+FFFD is used.
            if (substitute)
            {
                if (Utf16Converter.IsBmpCodePoint(data.CharCode))
                {
                    _glyphBuffer.AddCluster(1);
                    _glyphBuffer.AppendChar((char)data.CharCode, insertIndex);
                }
                else
                {
                    Utf16Converter.SplitSurrogatePair(data.CharCode, out char charHigh, out char charLow);
                    _glyphBuffer.AddCluster(2);
                    _glyphBuffer.AppendChar(charHigh, insertIndex);
                    _glyphBuffer.AppendChar(charLow, insertIndex);
                }
            }
            else
            {
                _glyphBuffer.AddCluster(1);
                _glyphBuffer.AppendChar('\uFFFD', insertIndex);
            }

            // Glyph widths are in 1000 units for CID fonts and in units per em for others.
            int emSize = _face.IsCidFont() ? 1000 : ((CacheEntry)_face).GetUnitsPerEm();

            _glyphBuffer.BeginGlyphs(1);

            if (_vertical)
            {
                PdfPoint glyphOrigin = glyphMetrics.GetPoint();
                // Vertical glyphs have zero advance and are placed by offset: the metrics origin
                // plus the running _advance, divided by the calibration along Y.
                _glyphBuffer.AppendGlyph(data.GlyphIndex, 0, new IntPoint2((int)(-glyphOrigin.X * 0.001 * emSize - 0.5), (int)((-glyphOrigin.Y * 0.001 + _advance) / calibration * emSize - 0.5)), GlyphFlag.None);
            }
            else if (stretch)
            {
                // Stretching widens the advance and centres the glyph in the extra space. Example:
                // width 500 with xCalibration 1.2 gives advance 600 and an X offset of 50.
                int xOffset = (int)(data.GlyphWidth * xCalibration + 0.5);
                _glyphBuffer.AppendGlyph(data.GlyphIndex, xOffset, new IntPoint2((xOffset - data.GlyphWidth) / 2, 0), GlyphFlag.None);
            }
            else
            {
                // Natural width is used; any squeeze comes from the scale matrix applied when the
                // run is pushed.
                _glyphBuffer.AppendGlyph(data.GlyphIndex, data.GlyphWidth, default(IntPoint2), GlyphFlag.None);
            }

            double pdfValue = (double)data.GlyphWidth / emSize;

            // The declared width is shared in proportion to each glyph's width. Example: glyphs
            // 0.3 and 0.2 with declared width 0.6 advance 0.36 and 0.24.
            if (_glyphsWidth > 0)
            {
                _advance += pdfValue / _glyphsWidth * width;
            }
            else if (pdfValue != 0)
            {
                _advance += pdfValue * (stretch ? xCalibration : calibration);
            }
            else
            {
                // With no width information at all, the declared width is split evenly.
                _advance += width / _glyphs.Count;
            }
        }

        if (sameFace)
        {
            // If the face never changed, the advance is set to exactly the declared width,
            // dropping any rounding left by the per-glyph shares.
            _advance = previousAdvance + width;
        }

        // Adjust the position of the next glyph.
        if (spacing != 0)
        {
            // Vertically, spacing is just added to the advance, because vertical glyphs are
            // positioned by offset.
            if (_vertical)
            {
                _advance += spacing;
                return;
            }

            int emSize = _face.IsCidFont() ? 1000 : ((CacheEntry)_face).GetUnitsPerEm();

            // Horizontally, spacing is tried as extra advance on the last glyph, in font units
            // divided by the calibration. If that fails, the run is pushed and the start point
            // moved directly.
            if (_glyphBuffer.TryAdvance((int)(spacing * emSize / calibration + 0.5)))
            {
                _advance += spacing;
                return;
            }

            PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);

            _position = new PdfPoint(_position.X + spacing * _scale, _position.Y);
        }
    }

    /// <summary>
    /// A string wider than the declared size is squeezed through calibration. A narrower one keeps
    /// calibration 1 and has each glyph stretched by xCalibration. A string of zero width is left
    /// unscaled.
    /// </summary>
    private static void CalculateCalibrationValues(double textSize, double pdfStringWidth, out double calibration, out double xCalibration, out bool stretch)
    {
        if (pdfStringWidth > textSize)
        {
            // Need to squeeze string size.
            calibration = textSize / pdfStringWidth;
            xCalibration = 1;
            stretch = false;
            return;
        }

        if (pdfStringWidth == 0)
        {
            calibration = xCalibration = 1;
            stretch = false;
            return;
        }

        calibration = 1;
        xCalibration = textSize / pdfStringWidth;
        stretch = true;
    }

    /// <summary>
    /// Finds a face, glyph index and width for one character and adds them to _glyphs. The given
    /// face is used when the text is not symbolic, the face is not a substitute and it has the
    /// glyph. Otherwise the resolver picks a face and may rewrite charCode, with last resorts when
    /// the glyph is still missing.
    /// </summary>
    private void PrerenderCompositeFontChar(PdfBasicFont originalFont, FaceSource face, bool symbolic, int charCode)
    {
        FaceSource faceToUse;
        int glyphIndex, glyphWidth;
        double pdfWidth;

        if (!symbolic && !face.IsSubstitute() && face.HasGlyph(charCode))
        {
            PrerenderSimpleFontGlyph(faceToUse = face, charCode, _vertical, out glyphIndex, out glyphWidth, out pdfWidth);
        }
        else
        {
            faceToUse = _fontResolver.ResolveGlyphFont(originalFont, FontSimulation.None, symbolic, ref charCode);

            if (charCode >= 0 && faceToUse.HasGlyph(charCode))
            {
                PrerenderSimpleFontGlyph(faceToUse, charCode, _vertical, out glyphIndex, out glyphWidth, out pdfWidth);
            }
            else if (faceToUse.IsCidFont())
            {
                // Last resort: no glyphs, show question mark '?' or space character.
                CidFont cidFont = (CidFont)faceToUse;
                // A question mark is used unless the base font name equals a fixed resource
                // string, in which case a space is used; the code serves as both glyph index and
                // table key.
                charCode = cidFont.GetBaseFontName() != ResourceStrings.ResolveString(1898151318) ? '?' : ' ';
                glyphIndex = charCode;

                GlyphInfo3 emptyFontGlyph = cidFont.GetGlyphs()[charCode];
                pdfWidth = _vertical ? emptyFontGlyph.GetVerticalAdvance() : emptyFontGlyph.GetHorizontalAdvance();
                // The advance, a fraction of the em, becomes thousandths with rounding; for
                // example 0.6 becomes 600.
                glyphWidth = (int)(pdfWidth * 1000 + 0.5);
            }
            else
            {
                // Last resort: empty square glyph.
                charCode = 0xFFFD;
                // Glyph 0 is used, its width read from the face's width table, and U+FFFD recorded
                // as the character.
                glyphIndex = 0;

                CacheEntry unsupportedGlyphs = (CacheEntry)faceToUse;
                glyphWidth = (_vertical ? unsupportedGlyphs.GetVerticalWidths() : unsupportedGlyphs.GetHorizontalWidths())[glyphIndex];
                pdfWidth = (double)glyphWidth / unsupportedGlyphs.GetUnitsPerEm();
            }
        }

        _glyphs.Add((faceToUse, charCode, glyphIndex, glyphWidth));
        _glyphsWidth += pdfWidth;
    }

    /// <summary>
    /// For CID faces the character code is the glyph index and the advance comes from the glyph
    /// table; for example 0.5 gives glyphWidth 500. For other faces the cmap gives the index, whose
    /// TryMap result is not checked, and the width table gives the width; for example 1024 of 2048
    /// units gives pdfWidth 0.5.
    /// </summary>
    private static void PrerenderSimpleFontGlyph(FaceSource face, int charCode, bool isVertical, out int glyphIndex, out int glyphWidth, out double pdfWidth)
    {
        if (face.IsCidFont())
        {
            glyphIndex = charCode;

            GlyphInfo3 fontGlyph = ((CidFont)face).GetGlyphs()[charCode];
            pdfWidth = isVertical ? fontGlyph.GetVerticalAdvance() : fontGlyph.GetHorizontalAdvance();
            glyphWidth = (int)(pdfWidth * 1000 + 0.5);
            return;
        }

        CacheEntry embeddedGlyphs = (CacheEntry)face;
        embeddedGlyphs.GetCharacterToGlyphMap().TryMap(charCode, out glyphIndex);

        WidthTable glyphWidths = isVertical ? embeddedGlyphs.GetVerticalWidths() : embeddedGlyphs.GetHorizontalWidths();
        glyphWidth = glyphWidths[glyphIndex];
        pdfWidth = (double)glyphWidth / embeddedGlyphs.GetUnitsPerEm();
    }

    /// <summary>
    /// Draws horizontal text with an embedded OpenType face, mapping codes straight to glyphs where
    /// possible and substituting through ToUnicode where not.
    /// </summary>
    private void DrawHorizontalString(PdfBasicFont font, CacheEntry face)
    {
        FontEncodingMap glyphMap = font.GetGlyphMap(face);
        ScaleProvider metrics = font.GetMetrics();
        bool useUnicode = _fontResolver.shouldSubstitute;
        BaseEncoding unicodeMap = useUnicode ? font.GetToUnicodeMap() : BaseEncoding.Empty;
        BaseEncoding toUnicode = null;

        TextState textState = _textContent.GraphicsState.GetTextState();
        // Character and word spacing are divided by the font size so that they match widths in
        // font-size units. Example: size 12 and Tc 0.6 give 0.05. A zero size uses 1.
        double fontScale = FloatingPointHelpers.IsZero(textState.GetFontSize()) ? 1 : Math.Abs(1 / textState.GetFontSize());

        double charSpace = textState.GetCharacterSpacing() * fontScale;
        double wordSpace = textState.GetWordSpacing() * fontScale;
        int emSize = face.GetUnitsPerEm();

        var item = _textContent.EncodedText.GetGlyphEnumerator(font.GetFontKind());

        while (item.MoveNext())
        {
            double offset = item.GetPendingOffset();
            if (offset != 0)
            {
                // Pending offsets are in thousandths and move text backwards; 250 becomes -0.25.
                offset = -offset * 0.001;

                int offsetEmSize = emSize;
                // While a substitute face is active, the last buffered glyph belongs to it, so its
                // em size is the one used.
                if (_scaleState.HasFontOverride())
                {
                    offsetEmSize = _face.IsCidFont() ? 1000 : ((CacheEntry)_face).GetUnitsPerEm();
                }

                // The offset is added as advance on the last glyph. If the buffer refuses, the run
                // is pushed and the start point moved by the scaled offset.
                if (_glyphBuffer.TryAdvance((int)(offset * offsetEmSize / _scaleState.GetScale() + 0.5)))
                {
                    _advance += offset;
                }
                else
                {
                    PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);
                    _position = new PdfPoint(_position.X + offset * _scale, _position.Y);
                }
            }

            if (item.IsGlyphFound())
            {
                if (item.TryGetWidth(out int code))
                {
                    // Widths are in thousandths of the font size; a NaN width is treated as 0.
                    double pdfWidthInFontSize = metrics.GetScale(code) * 0.001;
                    double widthSpacing = charSpace;
                    if (double.IsNaN(pdfWidthInFontSize))
                    {
                        pdfWidthInFontSize = 0;
                    }
                    if (item.Current.IsSpace())
                    {
                        widthSpacing += wordSpace;
                    }

                    double pdfWidth = pdfWidthInFontSize + widthSpacing;

                    // The original face is restored before a glyph from it is appended. Its
                    // advance is the width plus spacing in font units; for example 0.6 × 2048
                    // rounds to 1229.
                    if (glyphMap.TryMap(code, out int glyphIndex))
                    {
                        RestoreFontIfNeeded();
                        AppendUnicodeText(useUnicode, unicodeMap, ref item, code);

                        _glyphBuffer.BeginGlyphs(1);
                        _glyphBuffer.AppendGlyph(glyphIndex, (int)(pdfWidth * emSize + 0.5), default(IntPoint2), GlyphFlag.None);

                        _advance += pdfWidth;
                    }
                    else
                    {
                        _unicodeBuffer.Length = 0;

                        // The ToUnicode map is fetched only on first need, reusing unicodeMap when
                        // it is already loaded.
                        if (toUnicode == null)
                        {
                            toUnicode = useUnicode ? unicodeMap : font.GetToUnicodeMap();
                        }

                        if (toUnicode.TryMap(item.Current, code, _unicodeBuffer, out _))
                        {
                            // Substitution gets the glyph width and the spacing separately, so
                            // glyphs are fitted to the width alone and the spacing is added
                            // afterwards.
                            DrawSubstitutedGlyphs(font, _scaleState.HasFontOverride() ? _scaleState.GetOverrideFont() : _face, false, pdfWidthInFontSize, widthSpacing, default(WeightedPoint));
                        }
                        else
                        {
                            RestoreFontIfNeeded();
                            AppendUnicodeText(useUnicode, unicodeMap, ref item, code);

                            // Without a mapping, the glyph comes from the enumerator's code, or
                            // glyph 0 when that also fails.
                            if (item.TryGetCode(out code))
                            {
                                if (!glyphMap.TryMap(code, out glyphIndex))
                                {
                                    glyphIndex = 0;
                                }
                            }
                            else
                            {
                                glyphIndex = 0;
                            }

                            _glyphBuffer.BeginGlyphs(1);
                            _glyphBuffer.AppendGlyph(glyphIndex, (int)(pdfWidth * emSize + 0.5), default(IntPoint2), GlyphFlag.None);

                            _advance += pdfWidth;
                        }
                    }
                }
            }
            else if (_fontResolver.useCharacterFallback)
            {
                RestoreFontIfNeeded();

                _glyphBuffer.AddCluster(1);
                _glyphBuffer.AppendChar('\uFFFD', _glyphBuffer.GetCount());
                _glyphBuffer.BeginGlyphs(1);
                _glyphBuffer.AppendGlyph(0, 0, default(IntPoint2), GlyphFlag.None);
            }
        }
    }

    /// <summary>
    /// Draws horizontal text without an embedded face: every code is mapped through ToUnicode and
    /// drawn with DrawSubstitutedGlyphs.
    /// </summary>
    private void DrawHorizontalSubstitutedString(PdfBasicFont font)
    {
        ScaleProvider metrics = font.GetMetrics();
        BaseEncoding toUnicode = font.GetToUnicodeMap();

        TextState textState = _textContent.GraphicsState.GetTextState();
        double fontScale = FloatingPointHelpers.IsZero(textState.GetFontSize()) ? 1 : Math.Abs(1 / textState.GetFontSize());

        double charSpace = textState.GetCharacterSpacing() * fontScale;
        double wordSpace = textState.GetWordSpacing() * fontScale;

        var item = _textContent.EncodedText.GetGlyphEnumerator(font.GetFontKind());

        while (item.MoveNext())
        {
            double offset = item.GetPendingOffset();
            if (offset != 0)
            {
                offset = -offset * 0.001;

                // Unlike the embedded path, the em size always comes from the current face here.
                int offsetEmSize = _face.IsCidFont() ? 1000 : ((CacheEntry)_face).GetUnitsPerEm();

                if (_glyphBuffer.TryAdvance((int)(offset * offsetEmSize / _scaleState.GetScale() + 0.5)))
                {
                    _advance += offset;
                }
                else
                {
                    PushPreRenderedGlyphsDrawingStateIfNeeded(advancePosition: true);
                    _position = new PdfPoint(_position.X + offset * _scale, _position.Y);
                }
            }

            if (item.IsGlyphFound())
            {
                if (item.TryGetWidth(out int code))
                {
                    double pdfWidthInFontSize = metrics.GetScale(code) * 0.001;
                    double widthSpacing = charSpace;
                    if (double.IsNaN(pdfWidthInFontSize))
                    {
                        pdfWidthInFontSize = 0;
                    }
                    if (item.Current.IsSpace())
                    {
                        widthSpacing += wordSpace;
                    }

                    _unicodeBuffer.Length = 0;

                    bool zeroWidthNonSpace = false;
                    if (!toUnicode.TryMap(item.Current, code, _unicodeBuffer, out _))
                    {
                        // An unmapped CR or LF is drawn as a space. Any other unmapped code is
                        // cast to a char and flagged, and the flag goes in as the symbolic
                        // argument, which forces the resolver lookup.
                        bool isWhiteSpace = code == '\n' || code == '\r';

                        if (isWhiteSpace)
                        {
                            _unicodeBuffer.Length = 0;
                            _unicodeBuffer.Append(' ');
                        }
                        else
                        {
                            zeroWidthNonSpace = true;
                            _unicodeBuffer.Append((char)code);
                        }
                    }

                    DrawSubstitutedGlyphs(font, _scaleState.HasFontOverride() ? _scaleState.GetOverrideFont() : _face, zeroWidthNonSpace, pdfWidthInFontSize, widthSpacing, default(WeightedPoint));
                }
            }
            else if (_fontResolver.useCharacterFallback)
            {
                RestoreFontIfNeeded();

                _glyphBuffer.AddCluster(1);
                _glyphBuffer.AppendChar('\uFFFD', _glyphBuffer.GetCount());
                _glyphBuffer.BeginGlyphs(1);
                _glyphBuffer.AppendGlyph(0, 0, default(IntPoint2), GlyphFlag.None);
            }
        }
    }

    /// <summary>
    /// Draws vertical text with an embedded face. Glyphs get zero advance and an absolute offset
    /// from the run start, so pending offsets go straight into _advance instead of into the buffer.
    /// </summary>
    private void DrawVerticalString(PdfType0Font font, CacheEntry face)
    {
        FontEncodingMap glyphMap = font.GetGlyphMap(face);
        GlyphEncoding characterMap = font.GetCharacterMap();
        bool useUnicode = _fontResolver.shouldSubstitute;
        BaseEncoding unicodeMap = useUnicode ? font.GetToUnicodeMap() : BaseEncoding.Empty;
        BaseEncoding toUnicode = null;

        TextState textState = _textContent.GraphicsState.GetTextState();
        double fontScale = FloatingPointHelpers.IsZero(textState.GetFontSize()) ? 1 : Math.Abs(1 / textState.GetFontSize());

        double charSpace = textState.GetCharacterSpacing() * fontScale;
        double wordSpace = textState.GetWordSpacing() * fontScale;
        int emSize = face.GetUnitsPerEm();

        var item = _textContent.EncodedText.GetGlyphEnumerator(font.GetFontKind());

        while (item.MoveNext())
        {
            double offset = item.GetPendingOffset();
            if (offset != 0)
            {
                offset = -offset * 0.001;
                _advance += offset;
            }

            if (item.IsGlyphFound())
            {
                if (item.TryGetWidth(out int code))
                {
                    // The vertical metrics give the advance as a weight in thousandths and the
                    // glyph's position vector as a point.
                    WeightedPoint glyphMetrics = characterMap.GetScale(code);

                    double pdfWidthInFontSize = glyphMetrics.GetWeight() / 1000D;
                    double widthSpacing = charSpace;

                    if (item.Current.IsSpace())
                    {
                        widthSpacing += wordSpace;
                    }

                    double pdfWidth = pdfWidthInFontSize + widthSpacing;

                    if (glyphMap.TryMap(code, out int glyphIndex))
                    {
                        RestoreFontIfNeeded();
                        AppendUnicodeText(useUnicode, unicodeMap, ref item, code);

                        _glyphBuffer.BeginGlyphs(1);
                        PdfPoint glyphOrigin = glyphMetrics.GetPoint();
                        // Y offset is (running advance minus origin Y / 1000) × em size; for
                        // example origin Y 880 with _advance 0 and em size 1000 gives about -880.
                        _glyphBuffer.AppendGlyph(glyphIndex, 0, new IntPoint2((int)(-glyphOrigin.X * 0.001 * emSize - 0.5), (int)((-glyphOrigin.Y * 0.001 + _advance) * emSize - 0.5)), GlyphFlag.None);

                        _advance += pdfWidth;
                    }
                    else
                    {
                        _unicodeBuffer.Length = 0;

                        if (toUnicode == null)
                        {
                            toUnicode = useUnicode ? unicodeMap : font.GetToUnicodeMap();
                        }

                        if (toUnicode.TryMap(item.Current, code, _unicodeBuffer, out _))
                        {
                            DrawSubstitutedGlyphs(font, _scaleState.HasFontOverride() ? _scaleState.GetOverrideFont() : _face, false, pdfWidthInFontSize, widthSpacing, glyphMetrics);
                        }
                        else
                        {
                            RestoreFontIfNeeded();
                            AppendUnicodeText(useUnicode, unicodeMap, ref item, code);

                            if (item.TryGetCode(out code))
                            {
                                if (!glyphMap.TryMap(code, out glyphIndex))
                                {
                                    glyphIndex = 0;
                                }
                            }
                            else
                            {
                                glyphIndex = 0;
                            }

                            _glyphBuffer.BeginGlyphs(1);
                            PdfPoint glyphOrigin = glyphMetrics.GetPoint();
                            _glyphBuffer.AppendGlyph(glyphIndex, 0, new IntPoint2((int)(-glyphOrigin.X * 0.001 * emSize - 0.5), (int)((-glyphOrigin.Y * 0.001 + _advance) * emSize - 0.5)), GlyphFlag.None);

                            _advance += pdfWidth;
                        }
                    }
                }
            }
            else if (_fontResolver.useCharacterFallback)
            {
                RestoreFontIfNeeded();

                _glyphBuffer.AddCluster(1);
                _glyphBuffer.AppendChar('\uFFFD', _glyphBuffer.GetCount());
                _glyphBuffer.BeginGlyphs(1);
                // Missing glyphs are placed with fixed em-relative offsets rather than from
                // metrics.
                _glyphBuffer.AppendGlyph(0, 0, new IntPoint2((int)(-0.5 * emSize - 0.5), (int)((-0.88 + _advance) * emSize - 0.5)), GlyphFlag.None);
            }
        }
    }

    /// <summary>
    /// Draws vertical text without an embedded face. Every code goes through ToUnicode
    /// substitution, and every unmapped code is flagged as symbolic.
    /// </summary>
    private void DrawVerticalSubstitutedString(PdfType0Font font)
    {
        GlyphEncoding characterMap = font.GetCharacterMap();
        BaseEncoding toUnicode = font.GetToUnicodeMap();

        TextState textState = _textContent.GraphicsState.GetTextState();
        double fontScale = FloatingPointHelpers.IsZero(textState.GetFontSize()) ? 1 : Math.Abs(1 / textState.GetFontSize());

        double charSpace = textState.GetCharacterSpacing() * fontScale;
        double wordSpace = textState.GetWordSpacing() * fontScale;

        var item = _textContent.EncodedText.GetGlyphEnumerator(font.GetFontKind());

        while (item.MoveNext())
        {
            double offset = item.GetPendingOffset();
            if (offset != 0)
            {
                offset = -offset * 0.001;
                _advance += offset;
            }

            if (item.IsGlyphFound())
            {
                if (item.TryGetWidth(out int code))
                {
                    WeightedPoint glyphMetrics = characterMap.GetScale(code);

                    double pdfWidthInFontSize = glyphMetrics.GetWeight() / 1000D;
                    double widthSpacing = charSpace;

                    if (item.Current.IsSpace())
                    {
                        widthSpacing += wordSpace;
                    }

                    _unicodeBuffer.Length = 0;

                    bool zeroWidthNonSpace = false;
                    if (!toUnicode.TryMap(item.Current, code, _unicodeBuffer, out _))
                    {
                        zeroWidthNonSpace = true;
                        _unicodeBuffer.Append((char)code);
                    }

                    DrawSubstitutedGlyphs(font, _scaleState.HasFontOverride() ? _scaleState.GetOverrideFont() : _face, zeroWidthNonSpace, pdfWidthInFontSize, widthSpacing, glyphMetrics);
                }
            }
            else if (_fontResolver.useCharacterFallback)
            {
                RestoreFontIfNeeded();

                _glyphBuffer.AddCluster(1);
                _glyphBuffer.AppendChar('\uFFFD', _glyphBuffer.GetCount());
                _glyphBuffer.BeginGlyphs(1);
                // The em size comes from the current face, which may be a substitute at this
                // point.
                int increment = _face.IsCidFont() ? 1000 : ((CacheEntry)_face).GetUnitsPerEm();
                _glyphBuffer.AppendGlyph(0, 0, new IntPoint2((int)(-0.5 * increment - 0.5), (int)((-0.88 + _advance) * increment - 0.5)), GlyphFlag.None);
            }
        }
    }

    /// <summary>
    /// Records the calibration scale (stored only while it is not 1) and the face saved when a
    /// substitute face took over. hasPendingScale marks that the current run used either one and
    /// must be pushed before the font's own glyphs are drawn.
    /// </summary>
    private struct TextScaleState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasFontOverride;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasScale;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasPendingScale;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private FaceSource overrideFont;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double scale;

        public bool HasFontOverride()
        {
            return this.hasFontOverride;
        }

        public FaceSource GetOverrideFont()
        {
            return this.overrideFont;
        }

        public bool HasScale()
        {
            return this.hasScale;
        }

        public double GetScale()
        {
            return this.scale;
        }

        public bool HasPendingScale()
        {
            return this.hasPendingScale;
        }

        public void Reset()
        {
            this = default(TextScaleState);
            this.scale = 1;
        }

        /// <summary>
        /// Puts back the face saved by SetOverrideFont, if there is one. It then resets everything,
        /// scale included, to the defaults and reports whether the face changed.
        /// </summary>
        public bool TakeOverrideFont(ref FaceSource face)
        {
            bool usesFakedFont = this.hasFontOverride;
            if (usesFakedFont)
            {
                face = this.overrideFont;
            }
            Reset();

            return usesFakedFont;
        }

        /// <summary>
        /// Stores a calibration. A value of 1 clears an active scale, leaving the pending flag set
        /// only while an override is active. Example: starting unscaled, 0.8 turns on scale and
        /// pending; a later 1 turns the scale off.
        /// </summary>
        public void SetScale(double pdfWidthOfAllGlyphs)
        {
            if (this.hasScale)
            {
                if (pdfWidthOfAllGlyphs == 1)
                {
                    this.hasScale = false;
                    this.hasPendingScale = this.hasFontOverride;
                    this.scale = 1;
                }
                else
                {
                    this.scale = pdfWidthOfAllGlyphs;
                }
            }
            else
            {
                if (pdfWidthOfAllGlyphs != 1)
                {
                    this.hasScale = true;
                    this.hasPendingScale = true;
                    this.scale = pdfWidthOfAllGlyphs;
                }
            }
        }

        /// <summary>
        /// The first override saves the current face in overrideFont and switches to the
        /// substitute. Later calls switch between substitutes. Switching back to the saved face
        /// ends the override and leaves the pending flag set only if a scale is active.
        /// </summary>
        public void SetOverrideFont(FaceSource fakedFont, ref FaceSource usedFont)
        {
            if (this.hasFontOverride)
            {
                if (ReferenceEquals(fakedFont, this.overrideFont))
                {
                    this.hasFontOverride = false;
                    this.hasPendingScale = this.hasScale;
                    usedFont = this.overrideFont;
                    this.overrideFont = null;
                }
                else
                {
                    usedFont = fakedFont;
                }
            }
            else
            {
                this.hasFontOverride = true;
                this.hasPendingScale = true;
                this.overrideFont = usedFont;
                usedFont = fakedFont;
            }
        }
    }
}
