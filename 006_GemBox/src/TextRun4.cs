/*
 * Describes one slice of a shared shaped-text buffer (owner) by character and glyph start indexes
 * and counts, so copies are cheap and several runs can view one buffer. The accessors return
 * slices of the owner's characters, cluster map, glyph indexes, advances, offsets and flags. Width
 * and advance methods convert between layout units and font units through the font scale.
 * FillGlyphs walks the clusters to produce one positioned box per glyph, and AppendToPath feeds
 * those boxes into a path builder. Slice, Merge, Normalize and ApplyStyle return new runs;
 * Normalize copies the data into a fresh buffer, while the others keep sharing owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Represents an immutable description of a shaped text line, including its size and a mapping from character indexes to visual indexes.
/// </summary>
internal readonly struct TextRun4
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int charsStartI;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int charsCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int glyphsStartI;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int glyphsCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly hpf owner;

    /// <summary>
    /// The ranges are stored as given; callers keep them inside owner's data, since no accessor
    /// checks them.
    /// </summary>
    internal TextRun4(jbw font, int charsStartI, int charsCount, int glyphsStartI, int glyphsCount, hpf owner)
    {
        Font = font;
        this.charsStartI = charsStartI;
        this.charsCount = charsCount;
        this.glyphsStartI = glyphsStartI;
        this.glyphsCount = glyphsCount;
        this.owner = owner;
    }

    internal void FillGlyphs(Span<PositionedBox> layoutResult, ItemNodeBase matrix)
    {
        var shapedRun = matrix.bhyo();
        var glyphContext = shapedRun.bgow();
        // Converts font units to output units. For example, 12 over 1000 gives 0.012 output units
        // per font unit.
        float scaleFactor = shapedRun.bgov() / glyphContext.__n440419352c8b5cbfebc7370f();

        // One visual description is built once and reused for every glyph in the run.
        var visual = new Brush5();
        visual.btbj(0);
        visual.btbl(1);
        visual.btbn(shapedRun);
        visual.btbp(GuideBounds.None);
        visual.btbr(FillMode4.None);

        var layoutDirection = Font.caxe();

        // The starting pen position. It then moves by each glyph's scaled advance, rightward for
        // left-to-right text and leftward for right-to-left text.
        Vector2 positionCopy = matrix.bhza() / matrix.bhys();
        bool isRightToLeftContext = layoutDirection == BidiDirection.RightToLeft;

        var glyphEnumerator = GetRunEnumerator();
        // Advanced once before the loop so that Current already holds the first cluster's
        // (character count, glyph count) pair.
        glyphEnumerator.MoveNext();

        // c indexes glyphs in the output span, runI is the first character of the current cluster,
        // and textI is the glyph's position within that cluster.
        int c = 0;
        int runI = 0;
        int textI = 0;

        Vector2 offset, offsetWithScale;
        float advanceWidth, advanceWidthWithScale;
        char currentChar;
        FontMetrics2 utf32;
        DrawableBase shapingGlyphInfo;

        while (c < layoutResult.Length)
        {
            try
            {
                // When the current cluster's glyphs are used up, runI moves past that cluster's
                // characters and the next cluster starts. For example, with clusters (1 char, 1
                // glyph) and (2 chars, 1 glyph), glyph 0 maps to char 0 and glyph 1 maps to char
                // 1.
                if (textI >= glyphEnumerator.Current.GetSecond())
                {
                    runI += glyphEnumerator.Current.GetFirst();
                    glyphEnumerator.MoveNext();
                    textI = 0;
                }

                currentChar = GetCharacters()[runI];
                // A high surrogate is combined with the following character into a single code
                // point.
                utf32 = char.IsHighSurrogate(currentChar) ? new FontMetrics2(currentChar, GetCharacters()[runI + 1]) : new FontMetrics2(currentChar);

                // Only the first glyph of a cluster carries the real character; later glyphs in
                // the same cluster get a fixed placeholder character.
                if (textI != 0)
                {
                    utf32 = new FontMetrics2('�');
                }

                shapingGlyphInfo = glyphContext
                    .__n662284bfccd3d3d944290317(utf32, (ushort) GetGlyphIndices()[c], GuideBounds.None, FillMode4.None, FormulaSource.HorizontalTopBottom, FormulaValue.None)[0]
                    .__n3d2267783a18be9230d6a887(visual);

                GlyphOffset glyphPosition = GetOffsets()[c];
                // The Y offset is negated before scaling, so positive font Y runs the opposite way
                // in the output.
                offset = new Vector2((float) glyphPosition.cayh(), (float) -glyphPosition.cayi()) * scaleFactor;
                offsetWithScale = offset + positionCopy;

                advanceWidth = GetAdvances()[c];
                advanceWidthWithScale = advanceWidth * scaleFactor;

                // For right-to-left text the pen moves left by each advance, and the glyph's X is
                // further reduced by ztd() scaled.
                if (isRightToLeftContext)
                {
                    // Adjust X offset for right-to-left text.
                    offsetWithScale.X -= shapingGlyphInfo.ztd() * scaleFactor;
                    positionCopy.X -= advanceWidthWithScale;
                }
                else
                {
                    positionCopy.X += advanceWidthWithScale;
                }

                // The glyph box is placed at offsetWithScale, which is passed for both position
                // arguments.
                layoutResult[c] = new PositionedBox(
                    new FontFace(shapingGlyphInfo, shapedRun.bgov()),
                    offsetWithScale,
                    offsetWithScale,
                    Vector2.Zero,
                    0,
                    0,
                    TextDirection2.Horizontal,
                    false);
            }
            catch (Exception)
            { }

            // c and textI advance even when an exception was caught, so the loop still ends after
            // layoutResult.Length glyphs.
            c++;
            textI++;
        }
    }

    /// <summary>
    /// Gets <see cref="jbw"/> corresponding with this <see cref="TextRun4"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public jbw Font { get; }

    /// <summary>
    /// Gets an <see cref="IntPair"/> value that holds the character count and the glyph count of this <see cref="TextRun4"/>.
    /// </summary>
    public IntPair GetSpan() => new IntPair(charsCount, glyphsCount);

    /// <summary>
    /// Gets a struct-based collection of <see cref="IntPair"/> values where each value holds the character count and the glyph count of a glyph cluster.
    /// </summary>
    public RunLengthEnumerator GetRunEnumerator() => new RunLengthEnumerator(this);

    /// <summary>
    /// Gets a struct-based collection of <see cref="IntPair"/> values where each value holds the character count and the glyph count of a glyph cluster.
    /// It starts from the last cluster of the text line.
    /// </summary>
    public ReverseRunLengthEnumerator GetReverseRunEnumerator() => new ReverseRunLengthEnumerator(this);

    /// <summary>
    /// The character-side accessors slice owner with charsStartI and charsCount; the glyph-side
    /// accessors below use glyphsStartI and glyphsCount.
    /// </summary>
    public ListSlice<char> GetCharacters() => owner.brft(charsStartI, charsCount);

    /// <summary>
    /// Cluster map values are glyph indexes in the whole owner buffer, not relative to this run;
    /// GetClusterOffset and the enumerators rely on this.
    /// </summary>
    internal ListSlice<int> GetClusterMap() => owner.brfu(charsStartI, charsCount);

    // No gaps means all glyphs are present and are sequential.
    internal bool HasConsecutiveClusters()
    {
        // Unequal counts rule out a one-to-one mapping. With equal counts, 5,6,7 passes, while
        // 5,5,6 or 5,7,8 fails. The run needs at least one character, because glyphs[0] is read.
        if (glyphsCount != charsCount) return false;

        var glyphs = GetClusterMap();
        var previous = glyphs[0];
        for (int i = 1; i < glyphs.Count; i++)
        {
            var current = glyphs[i];
            if (current - previous != 1) return false;
            previous = current;
        }

        return true;
    }

    public ListSlice<int> GetGlyphIndices() => owner.brfv(glyphsStartI, glyphsCount);

    public ListSlice<int> GetAdvances() => owner.brfw(glyphsStartI, glyphsCount);

    public ListSlice<GlyphOffset> GetOffsets() => owner.brfx(glyphsStartI, glyphsCount);

    internal ListSlice<aaz> GetGlyphFlags() => owner.brfy(glyphsStartI, glyphsCount);

    /// <summary>
    /// The owner's sum of advances over this run's glyphs, in font units, times the font scale.
    /// </summary>
    internal double GetWidth() => owner.brfz(glyphsStartI, glyphsCount) * Font.cawy().GetScale();

    public PathBuilder ToPath(Matrix3x2 transformation)
    {
        var geometryBuilder = new PathBuilder().csvq().__n68183a8967e1fa1f39f6ce68(FillRule.Nonzero);
        AppendToPath(geometryBuilder, transformation);
        return geometryBuilder.__n9d2434347907ad9620bdbacc();
    }

    public static PathBuilder ToPath(IEnumerable<(TextRun4, Matrix3x2)> shapedTextLinesWithTransformation)
    {
        var geometryBuilder = new PathBuilder().csvq().__n68183a8967e1fa1f39f6ce68(FillRule.Nonzero);
        foreach (var (shapedTextLine, transformation) in shapedTextLinesWithTransformation)
            shapedTextLine.AppendToPath(geometryBuilder, transformation);
        return geometryBuilder.__n9d2434347907ad9620bdbacc();
    }

    internal void AppendToPath(PathBuilder.Figure geometryBuilder, Matrix3x2 transformation)
    {
        // The translation is split off and becomes the starting pen position for FillGlyphs; only
        // the remaining linear part is pushed onto the builder.
        var positionOrigin = transformation.Translation;
        transformation.Translation = Vector2.Zero;

        bool hasNoTransformation = !transformation.IsIdentity;
        // The linear part is pushed only when it is not identity, and popped with ctbt after
        // drawing under the same flag, so pushes and pops stay paired.
        if (hasNoTransformation) geometryBuilder = geometryBuilder.ctbs(transformation);

        // Sized to the glyph count because FillGlyphs writes exactly one box per glyph. It is
        // released in finally, so a failure while drawing still returns it.
        var layoutResult = new PooledBuffer<PositionedBox>(glyphsCount);
        try
        {
            Span<PositionedBox> result = layoutResult.AsSpan();

            var matrix = new ItemNodeBase(Font.cawy().GetTypeface());
            matrix.bhzb(positionOrigin);

            FillGlyphs(result, matrix);

            var geometryStreamSink = new SurfaceForwarder(geometryBuilder);
            foreach (var glyph in result)
            {
                var path = glyph.GetFont();
                // Each glyph writes its outline into the shared sink, which forwards it to the
                // builder.
                path.artk(geometryStreamSink, glyph.GetExtent(), glyph.GetPadding(), glyph.GetBoxKind(), matrix);
            }

            if (hasNoTransformation) geometryBuilder = geometryBuilder.ctbt();
        }
        finally
        {
            layoutResult.Release();
        }
    }

    /// <summary>
    /// Starts from Bounds.baho. When a font source exists, its mkp result replaces that value and
    /// is moved by offset unless baic() is true. Whenever baic() is still true after that, the same
    /// box GetRunBox computes is used. The result always passes through AdjustBounds.
    /// </summary>
    internal Bounds LayoutAt(Vector2 offset, ClipState textVariant)
    {
        TextFont formattingObj = Font.cawy();
        Bounds modelLocationRect = Bounds.baho;

        {
            CmapTable? glyphRunSingle = formattingObj.GetSpec().GetFontSource();
            if (glyphRunSingle != null)
            {
                modelLocationRect = glyphRunSingle.mkp(this, formattingObj.GetScale());
                if (!modelLocationRect.baic())
                {
                    modelLocationRect.baiz(offset.X, offset.Y);
                }
            }
            else
            {
                TextRun3? glyphRun = formattingObj.GetSpec().GetCustomFont();
                if (glyphRun != null)
                {
                    _ = glyphRun.GetStyle().Count;
                }
            }
        }

        if (modelLocationRect.baic())
        {
            var fontSize = formattingObj.MeasureExtent(textVariant, out var totalHeightOffset);

            modelLocationRect = new Bounds(offset.X, offset.Y - totalHeightOffset, GetWidth(), fontSize);
        }

        return formattingObj.GetSpec().GetEffectiveFont().AdjustBounds(modelLocationRect, offset, formattingObj.GetSize());
    }

    internal Bounds GetRunBox(Vector2 offset, ClipState textVariant)
    {
        // For example, an offset of (10, 50) with a measured height of 12 and a returned offset of
        // 9 gives a box at (10, 41), GetWidth() wide and 12 high.
        var fontSize = Font.cawy().MeasureExtent(textVariant, out var totalHeightOffset);
        return new Bounds(offset.X, offset.Y - totalHeightOffset, GetWidth(), fontSize);
    }

    internal int GetClusterOffset(int charIndex)
    {
        // Converts an absolute glyph index into a run-relative one; for example, a map value of 23
        // with glyphsStartI 20 gives 3.
        return GetClusterMap()[charIndex] - glyphsStartI;
    }

    /// <summary>
    /// Copies characters, run-relative cluster offsets and all glyph data into a new buffer. The
    /// result starts at index 0 there and no longer shares owner with other runs.
    /// </summary>
    internal TextRun4 Normalize()
    {
        int i;

        var builder = new hpf();
        builder.brfi(charsCount);
        for (i = 0; i < charsCount; i++)
        {
            builder.brfj(GetCharacters()[i], GetClusterOffset(i));
        }
        builder.brfl(glyphsCount);
        for (i = 0; i < glyphsCount; i++)
        {
            builder.brfm(GetGlyphIndices()[i], GetAdvances()[i], GetOffsets()[i], GetGlyphFlags()[i]);
        }

        return new TextRun4(builder.breu.bnde(Font), 0, charsCount, 0, glyphsCount, builder);
    }

    public override string ToString() => ListSlice<char>.ToText(GetCharacters());

    /// <summary>
    /// True only when both runs share the same font object and owner, and the other run begins
    /// exactly where this one ends in both characters and glyphs. Merge does not repeat these
    /// checks.
    /// </summary>
    internal bool IsContiguousWith(in TextRun4 other)
    {
        return ReferenceEquals(other.Font, Font) &&
               ReferenceEquals(other.owner, owner) &&
               other.charsStartI == charsStartI + charsCount &&
               other.glyphsStartI == glyphsStartI + glyphsCount;
    }

    internal TextRun4 Merge(in TextRun4 end)
    {
        // Keeps this run's start indexes and adds the counts; for example, chars 0..3 plus chars
        // 3..5 gives start 0 with count 5.
        return new TextRun4(Font, charsStartI, charsCount + end.charsCount, glyphsStartI, glyphsCount + end.glyphsCount, owner);
    }

    internal double GetWidthRange(int firstGlyphI, int glyphsCount)
    {
        // firstGlyphI is relative to this run and is shifted by glyphsStartI before the owner is
        // queried.
        return owner.brfz(glyphsStartI + firstGlyphI, glyphsCount) * Font.cawy().GetScale();
    }

    internal void SetAdvance(int firstGlyphI, int glyphsCount, double advanceWidth)
    {
        // Divides by the scale to go back to font units before bfj.abmc; for example, 6 with a
        // scale of 0.012 becomes 500.
        owner.brga(glyphsStartI + firstGlyphI, glyphsCount, bfj.abmc(advanceWidth / Font.cawy().GetScale()));
    }

    internal void SetOffset(int firstGlyphI, int glyphsCount, double advanceWidth, double advanceHeight)
    {
        var scale = Font.cawy().GetScale();
        owner.brgc(glyphsStartI + firstGlyphI, glyphsCount, bfj.abmc(advanceWidth / scale), bfj.abmc(advanceHeight / scale));
    }

    internal TextRun4 Slice(int charsStartI, int charsCount, int glyphsStartI, int glyphsCount)
    {
        // The new start indexes are relative to this run; the counts are taken as given.
        return new TextRun4(Font, this.charsStartI + charsStartI, charsCount, this.glyphsStartI + glyphsStartI, glyphsCount, owner);
    }

    internal TextRun4 ApplyStyle(ColorValue2 style)
    {
        TextFont formatting = Font.cawy();
        FontCacheKey formattingInfo = formatting.GetSpec();

        // The owner is given the current spec, size and direction together with the new style
        // before brff() is read, so the returned run uses the result of this call.
        owner.brfh(formattingInfo.GetFontSource(), formattingInfo.GetCustomFont(), formattingInfo.GetRequestedFamily(), formatting.GetSize(), Font.caxa(), style, Font.caxe());

        return new TextRun4(owner.brff(), charsStartI, charsCount, glyphsStartI, glyphsCount, owner);
    }

    /// <summary>
    /// A struct-based collection of <see cref="IntPair"/> values where each value holds the character count and the glyph count of a glyph cluster.
    /// It starts from the last cluster of the text line.
    /// </summary>
    public struct ReverseRunLengthEnumerator : IEnumerable<IntPair>, IEnumerator<IntPair>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ListSlice<int> clusters;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int lastGlyphI;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntPair current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int clusterI;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lastClusterStartI;

        internal ReverseRunLengthEnumerator(TextRun4 shapedTextLine)
        {
            // Starts at the last cluster map entry. lastClusterStartI is the exclusive glyph end
            // of the next cluster to report, initially just past this run.
            clusters = shapedTextLine.GetClusterMap();
            lastGlyphI = shapedTextLine.glyphsStartI + shapedTextLine.glyphsCount;

            current = default;
            clusterI = clusters.Count - 1;
            lastClusterStartI = lastGlyphI;
        }

        /// <summary>
        /// Returns a copy of the struct, so enumerating it leaves this instance's position
        /// unchanged.
        /// </summary>
        public ReverseRunLengthEnumerator GetEnumerator() => this;

        public IntPair Current => current;

        /// <summary>
        /// Scans backward and counts adjacent entries equal to the cluster's start as its
        /// characters; the glyph count is the previous boundary minus that start. For example, with
        /// map [10,10,11], glyphsStartI 10 and glyphsCount 3, it yields (1 char, 13-11=2 glyphs)
        /// and then (2 chars, 11-10=1 glyph). Only adjacent equal entries are grouped.
        /// </summary>
        public bool MoveNext()
        {
            if (clusterI < 0)
            {
                current = default;
                return false;
            }

            int glyphsNumber = 1;
            int clusterLength = 1;

            var clusterStartI = clusters[clusterI];
            --clusterI;

            while (clusterI >= 0)
            {
                var i = clusters[clusterI];

                if (i == clusterStartI)
                {
                    ++glyphsNumber;
                }
                else
                {
                    clusterLength = lastClusterStartI - clusterStartI;
                    current = new IntPair(glyphsNumber, clusterLength);
                    lastClusterStartI = clusterStartI;
                    return true;
                }

                --clusterI;
            }

            clusterLength = lastClusterStartI - clusterStartI;
            current = new IntPair(glyphsNumber, clusterLength);
            lastClusterStartI = clusterStartI;
            return true;
        }

        IEnumerator<IntPair> IEnumerable<IntPair>.GetEnumerator() => this;
        IEnumerator IEnumerable.GetEnumerator() => this;

        /// <inheritdoc cref="IEnumerator{T}.Current"/>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            // Restores the state set by the constructor so enumeration can start again from the
            // last cluster.
            current = default;
            clusterI = clusters.Count - 1;
            lastClusterStartI = lastGlyphI;
        }

        void IDisposable.Dispose()
        { }
    }

    /// <summary>
    /// A struct-based collection of <see cref="IntPair"/> values where each value holds the character count and the glyph count of a glyph cluster.
    /// </summary>
    public struct RunLengthEnumerator : IEnumerable<IntPair>, IEnumerator<IntPair>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ListSlice<int> clusters;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int lastGlyphI;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IntPair current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int clusterI;

        internal RunLengthEnumerator(TextRun4 shapedTextLine)
        {
            clusters = shapedTextLine.GetClusterMap();
            // Glyph end of the run, used as the boundary of the final cluster.
            lastGlyphI = shapedTextLine.glyphsStartI + shapedTextLine.glyphsCount;

            current = default;
            clusterI = 0;
        }

        public RunLengthEnumerator GetEnumerator() => this;

        public IntPair Current => current;

        /// <summary>
        /// Counts adjacent equal entries as one cluster's characters; the glyph count runs to the
        /// next differing entry. For example, with map [10,10,11] and 3 glyphs starting at 10, it
        /// yields (2 chars, 11-10=1 glyph) and then (1 char, 13-11=2 glyphs).
        /// </summary>
        public bool MoveNext()
        {
            if (clusterI >= clusters.Count)
            {
                current = default;
                return false;
            }

            int glyphsNumber = 1;
            int clusterLength = 1;

            var clusterStartI = clusters[clusterI];
            ++clusterI;

            while (clusterI < clusters.Count)
            {
                var i = clusters[clusterI];

                if (i == clusterStartI)
                {
                    ++glyphsNumber;
                }
                else
                {
                    clusterLength = i - clusterStartI;
                    current = new IntPair(glyphsNumber, clusterLength);
                    return true;
                }

                ++clusterI;
            }

            // The last cluster extends to the end of the run's glyph range.
            clusterLength = lastGlyphI - clusterStartI;
            current = new IntPair(glyphsNumber, clusterLength);
            return true;
        }

        IEnumerator<IntPair> IEnumerable<IntPair>.GetEnumerator() => this;
        IEnumerator IEnumerable.GetEnumerator() => this;

        /// <inheritdoc cref="IEnumerator{T}.Current"/>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            current = default;
            // Resets to the first cluster map entry.
            clusterI = 0;
        }

        void IDisposable.Dispose()
        { }
    }
}
