/*
 * GlyphRun2 is a small view over one slice of a shared GlyphBuffer: a text range, a glyph range
 * and the LayoutSource that shaped them. Its range accessors forward these offsets to the buffer,
 * so slicing, merging and reshaping only produce new views over the same storage. FillGlyphs walks
 * the run cluster by cluster and pairs each glyph with its source code point and a pen position.
 * AppendPath sends those placed glyphs through a DrawCallForwarder into a VectorPath builder, and
 * ToPath and ToCombinedPath wrap that call. The nested enumerators split the cluster map into
 * per-cluster character and glyph counts from either end, while Defaults is a separate static
 * class of AffineMatrix presets and factories.
 */
#nullable disable
#pragma warning disable

internal readonly struct GlyphRun2
{
    /// <summary>
    /// Start of this run's slice in the buffer's character and cluster-map arrays; GetText and
    /// GetClusterMap read textLength entries from here.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int textStart;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int textLength;

    /// <summary>
    /// Start of this run's slice in the buffer's per-glyph arrays. Cluster-map values are absolute
    /// glyph indices in the same buffer, which is why IndexToColumn subtracts this and the
    /// enumerators stop at glyphStart + glyphCount.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int glyphStart;

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int glyphCount;

    /// <summary>
    /// Shared storage: Slice, Merge and Reshape pass the same buffer on, and IsSameRun compares it
    /// by reference, so runs cut from one buffer can be joined again.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly GlyphBuffer buffer;

    /// <summary>
    /// Exposed through Context. Its font's size ratio converts between the unscaled buffer values
    /// and layout values in GetLineHeight, GetWidthAt and the two setters.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly LayoutSource source;

    internal GlyphRun2(LayoutSource source, int textStart, int textLength, int glyphStart, int glyphCount, GlyphBuffer buffer)
    {
        this.source = source;
        this.textStart = textStart;
        this.textLength = textLength;
        this.glyphStart = glyphStart;
        this.glyphCount = glyphCount;
        this.buffer = buffer;
    }

    /// <summary>
    /// Fills one MatchItem per glyph, in glyph order, for each slot of _glyphInfos; AppendPath
    /// sizes the span to glyphCount. Metrics are multiplied by scale, so with a font size of 12 and
    /// a typeface scale of 1000, an advance of 500 becomes 6. The pen starts at origin and moves by
    /// each advance, leftward for right-to-left runs.
    /// </summary>
    internal void FillGlyphs(System.Span<MatchItem> _glyphInfos, Context context)
    {
        TextFont font = context.xuz();

        ElementProcessor typeface = font.Typeface();
        float scale = (font.Size() / typeface.GetScale());
        Paint3 paintBuilder = new Paint3();
        paintBuilder.amka(0);
        paintBuilder.amkc(1);
        paintBuilder.amke(font);
        paintBuilder.amkg(ElementGeometry.None);
        paintBuilder.amki(ElementSize.None);
        Paint3 paint = paintBuilder;
        // Starting pen position from the context. It changes as glyphs are placed, so each glyph's
        // position depends on every earlier advance.
        System.Numerics.Vector2 origin = (context.xvl() / context.xvd());
        bool rightToLeft = (Context.afcl() == Paint.RightToLeft);

        var _glyphIndices = this.GetText();
        var _glyphClusterMap = this.GetAdvances();
        var _glyphOffsets = this.GetPositions();
        var _glyphAdvances = this.GetOffsets();

        // The cluster enumerator is advanced once before the loop so that Current already holds
        // the first cluster when index 0 is checked.
        var runs = this.GetForwardRuns();
        runs.MoveNext();

        // index walks glyphs, textIndex points at the first character of the current cluster, and
        // clusterOffset counts the glyphs already emitted for that cluster.
        for (int index = 0, textIndex = 0, clusterOffset = 0; index < _glyphInfos.Length; index++, clusterOffset++)
        {
            // An exception for one glyph is caught and the loop goes on with the next glyph,
            // leaving that slot of _glyphInfos as it was; if the throw comes before the pen
            // update, the pen does not move for that glyph.
            try
            {
                // When clusterOffset reaches the current cluster's syy() value, textIndex moves on
                // by its syx() value and clusterOffset restarts at 0. Every glyph of a multi-glyph
                // cluster therefore keeps pointing at the same first character.
                if (clusterOffset >= runs.Current.syy())
                {
                    textIndex += runs.Current.syx();
                    runs.MoveNext();
                    clusterOffset = 0;
                }

                // A high surrogate is joined with the next char into one code point, so a cluster
                // that starts with a surrogate pair yields a single code point.
                char ch = _glyphIndices[textIndex];
                CodePointSource codePoint = char.IsHighSurrogate(ch) ? new CodePointSource(ch, _glyphIndices[textIndex + 1]) : new CodePointSource(ch);
                // Only the first glyph of a cluster carries the real code point; the extra glyphs
                // of the same cluster get U+FFFD.
                if (clusterOffset != 0)
                    codePoint = new CodePointSource('\uFFFD'); // Unicode replacement character.

                // The glyph id comes from the per-glyph array at index, narrowed to ushort, and
                // the first built item is turned into a paint with the shared paint settings.
                var glyph = typeface.BuildItems(codePoint, (ushort)_glyphClusterMap[index], ElementGeometry.None, ElementSize.None, FilterSettings.HorizontalTopBottom, ResolveOptions.None)[0].__n226a170fa964be0eb32c50ef(paint);

                GlyphPoint offset = _glyphOffsets[index];
                // The stored y offset is negated, flipping its direction, before both axes are
                // scaled; the result is then placed relative to the current pen position.
                System.Numerics.Vector2 position = new System.Numerics.Vector2((float)offset.znc(), (float)-offset.znd()) * scale + origin;

                float advance = _glyphAdvances[index] * scale;

                // Right-to-left runs shift the glyph itself left by glyph.sqk() scaled and, after
                // placing it, move the pen left by the advance; left-to-right runs only move the
                // pen right.
                if (rightToLeft)
                {
                    position.X -= glyph.sqk() * scale;
                    origin.X -= advance;
                }
                else
                {
                    origin.X += advance;
                }

                // The same position is passed twice, together with a zero vector and a horizontal
                // canvas; ScaledPaint carries the glyph at the font's size.
                _glyphInfos[index] = new MatchItem(new ScaledPaint(glyph, font.Size()), position, position, System.Numerics.Vector2.Zero, 0, 0, Canvas.Horizontal, false);
            }
            catch (System.Exception)
            {
            }
        }
    }

    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    public LayoutSource Context
    {
        get
        {
            return source;
        }
    }

    /// <summary>
    /// Pairs the run's text length with its glyph count, the same shape of value that the
    /// enumerators yield for each cluster.
    /// </summary>
    public GlyphCluster GetRunSpan()
    {
        return new GlyphCluster(textLength, glyphCount);
    }

    /// <summary>
    /// Each call builds a fresh enumerator from the run's current cluster map; being a struct,
    /// every copy keeps its own position.
    /// </summary>
    public GlyphRun2.GlyphRunEnumerator GetForwardRuns()
    {
        return new GlyphRun2.GlyphRunEnumerator(this);
    }

    public GlyphRun2.ReverseRunEnumerator GetReverseRuns()
    {
        return new GlyphRun2.ReverseRunEnumerator(this);
    }

    public ArrayHelper<char> GetText()
    {
        return buffer.qvh(textStart, textLength);
    }

    internal ArrayHelper<int> GetClusterMap()
    {
        return buffer.qvi(textStart, textLength);
    }

    /// <summary>
    /// True only when there is exactly one glyph per character and the cluster values rise by
    /// exactly 1 at each step. For example, [4,5,6] with three glyphs gives true, while [4,4,5]
    /// gives false at the repeated 4.
    /// </summary>
    internal bool IsContiguous()
    {
        if (glyphCount != textLength)
            return false;

        var clusters = GetClusterMap();

        // The subtraction is done in uint, so a decreasing step wraps to a large value and fails
        // the != 1 test, just like a repeat does.
        uint prevCluster = (uint)clusters[0];

        for (int i = 1; i < clusters.Count; i++)
        {
            uint cluster = (uint)clusters[i];

            if ((cluster - prevCluster) != 1)
                return false;

            prevCluster = cluster;
        }

        return true;
    }

    public ArrayHelper<int> GetAdvances()
    {
        return buffer.qvj(glyphStart, glyphCount);
    }

    public ArrayHelper<int> GetOffsets()
    {
        return buffer.qvk(glyphStart, glyphCount);
    }

    public ArrayHelper<GlyphPoint> GetPositions()
    {
        return buffer.qvl(glyphStart, glyphCount);
    }

    internal ArrayHelper<bjj> GetFlags()
    {
        return buffer.qvm(glyphStart, glyphCount);
    }

    /// <summary>
    /// Reads the buffer's qvn value over the whole glyph range and scales it by the font's size
    /// ratio into layout units; GetWidthAt does the same for a sub-range.
    /// </summary>
    internal double GetLineHeight()
    {
        return buffer.qvn(glyphStart, glyphCount) * Context.afcf().GetSizeRatio();
    }

    /// <summary>
    /// Builds a nonzero-fill path for this run alone under the given matrix.
    /// </summary>
    public VectorPath ToPath(System.Numerics.Matrix3x2 matrix)
    {
        var builder = new VectorPath()
            .CreateBuilder()
            .SetFillRule(PointEffect.Nonzero);

        AppendPath(builder, matrix);

        return builder.Build();
    }

    /// <summary>
    /// Appends every run under its own matrix into one builder, so all glyphs from all the runs
    /// share one path and one fill rule.
    /// </summary>
    public static VectorPath ToCombinedPath(System.Collections.Generic.IEnumerable<(GlyphRun2, System.Numerics.Matrix3x2)> _items)
    {
        var builder = new VectorPath()
            .CreateBuilder()
            .SetFillRule(PointEffect.Nonzero);

        foreach ((var item, var matrix) in _items)
            item.AppendPath(builder, matrix);

        return builder.Build();
    }

    /// <summary>
    /// Only the linear part of the matrix is applied by wrapping the builder. The translation is
    /// cleared from the matrix and set on the font context through xvm before FillGlyphs runs, so a
    /// pure translation never needs a transforming wrapper.
    /// </summary>
    internal void AppendPath(VectorPath.PathBuilder _builder, System.Numerics.Matrix3x2 _matrix)
    {
        var translation = _matrix.Translation;
        _matrix.Translation = default;
        var matrix = !_matrix.IsIdentity;

        if (matrix)
            _builder = _builder.WrapTransforming(_matrix);

        // The MatchItem storage is leased for glyphCount entries, and lease.pmx() runs in finally
        // whether or not painting throws.
        MemoryLease<MatchItem> lease = new MemoryLease<MatchItem>(glyphCount);

        try
        {
            var _glyphInfos = lease.pmw();

            // A fresh Context built from the font's typeface carries the translation, and the same
            // context is passed to FillGlyphs and to each PaintTo call.
            var fontContext = new Context(Context.afcf().GetTypeface());
            fontContext.xvm(translation);
            var context = fontContext;
            FillGlyphs(_glyphInfos, context);

            var forwarder = new DrawCallForwarder(_builder);

            var items = _glyphInfos;
            for (int index = 0; index < items.Length; index++)
            {
                MatchItem item = items[index];
                var paint = item.tea();
                paint.PaintTo(forwarder, item.ted(), item.tee(), item.teh(), context);
            }

            // Unwrapping happens only when a wrapper was added above, so the wrap and unwrap calls
            // stay paired.
            if (matrix)
                _builder = _builder.Unwrap();
        }
        finally
        {
            lease.pmx();
        }
    }

    /// <summary>
    /// First asks a CachedTypeface descriptor for the caret bounds and offsets them by the point.
    /// If that does not apply, or kfm() still reports true for the result, it falls back to the
    /// same font-metric box that CaretAt builds. The chosen bounds then go through the descriptor's
    /// agxq().aaxg together with the point and the font size.
    /// </summary>
    internal Bounds ResolveCaret(System.Numerics.Vector2 point, EvaluatorBase evaluator)
    {
        FontSpec font = Context.afcf();
        Bounds bounds = Bounds.kex;

        if (font.GetDescriptor().agxj() is CachedTypeface typeface)
        {
            bounds = typeface.akci(this, font.GetSizeRatio());

            if (!bounds.kfm())
            {
                bounds.kgj(point.X, point.Y);
            }
        }
        else if (font.GetDescriptor().agxl() is { } defaultItem)
        {
            _ = defaultItem.__n99973150b4a2667d9367211b().Count;
        }

        if (bounds.kfm())
        {
            double size = font.MeasureSpan(evaluator, out double ascent);
            bounds = new Bounds((double)point.X, point.Y - ascent, GetLineHeight(), size);
        }

        return font.GetDescriptor().agxq().aaxg(bounds, point, font.GetSize());
    }

    /// <summary>
    /// Builds the box straight from font metrics: the top is point.Y minus the ascent from
    /// MeasureSpan, so point (10, 50) with an ascent of 9 gives a top of 41. GetLineHeight and the
    /// measured size fill the two remaining values.
    /// </summary>
    internal Bounds CaretAt(System.Numerics.Vector2 point, EvaluatorBase evaluator)
    {
        double size = Context.afcf().MeasureSpan(evaluator, out double ascent);
        return new Bounds((double)point.X, point.Y - ascent, GetLineHeight(), size);
    }

    /// <summary>
    /// Turns the absolute glyph index stored in the cluster map into one relative to this run. With
    /// glyphStart 10 and a map value of 13, the result is 3.
    /// </summary>
    internal int IndexToColumn(int clusterLength)
    {
        return GetClusterMap()[clusterLength] - glyphStart;
    }

    /// <returns> A string that represents the current object. </returns>
    public override string ToString()
    {
        return ArrayHelper<char>.orx(GetText());
    }

    /// <summary>
    /// True when both runs share the same context and buffer by reference and item begins exactly
    /// where this run ends, in both the text range and the glyph range.
    /// </summary>
    internal bool IsSameRun(in GlyphRun2 item)
    {
        return ReferenceEquals(item.Context, Context)
            && ReferenceEquals(item.buffer, buffer)
            && item.textStart == (textStart + textLength)
            && item.glyphStart == (glyphStart + glyphCount);
    }

    /// <summary>
    /// Does not check adjacency itself; IsSameRun is the test for it. For example, text 0+5 and
    /// glyphs 0+4 merged with text 5+3 and glyphs 4+2 gives text 0+8 and glyphs 0+6.
    /// </summary>
    internal GlyphRun2 Merge(in GlyphRun2 item)
    {
        return new GlyphRun2(
            Context,
            textStart: textStart,
            textLength: textLength + item.textLength,
            glyphStart: glyphStart,
            glyphCount: glyphCount + item.glyphCount,
            buffer);
    }

    /// <summary>
    /// index is relative to this run's glyphStart, and count is the number of glyphs measured.
    /// </summary>
    internal double GetWidthAt(int index, int count)
    {
        return buffer.qvn(glyphStart + index, count) * Context.afcf().GetSizeRatio();
    }

    /// <summary>
    /// The inverse of the read scaling: the advance is divided by the size ratio and rounded to an
    /// int before it is stored. For example, 6.004 with a ratio of 0.01 stores 600.
    /// </summary>
    internal void SetAdvance(int index, int count, double advance)
    {
        buffer.qvo(glyphStart + index, count, MathExtensions.RoundToInt((advance / Context.afcf().GetSizeRatio())));
    }

    /// <summary>
    /// Both values are converted like SetAdvance, each divided by the size ratio once and rounded
    /// on its own.
    /// </summary>
    internal void SetOffsetAndAdvance(int index, int count, double offset, double advance)
    {
        var fontSize = Context.afcf().GetSizeRatio();
        buffer.qvq(glyphStart + index, count, MathExtensions.RoundToInt(offset / fontSize), MathExtensions.RoundToInt(advance / fontSize));
    }

    /// <summary>
    /// Offsets are relative to this run's starts, and the new run keeps the same context and
    /// buffer.
    /// </summary>
    internal GlyphRun2 Slice(int textOffset, int length, int glyphOffset, int count)
    {
        return new GlyphRun2(
            Context,
            textStart + textOffset,
            length,
            glyphStart + glyphOffset,
            count,
            buffer);
    }

    /// <summary>
    /// Reshapes through the buffer using the font descriptor, size, context settings, value and
    /// direction, and returns a run over the same ranges whose context is taken from buffer.qus().
    /// </summary>
    internal GlyphRun2 Reshape(PaletteEntry value)
    {
        FontSpec globals = Context.afcf();
        FontDescriptor2 descriptor = globals.GetDescriptor();

        buffer.quu(
            descriptor.agxj(),
            descriptor.agxl(),
            descriptor.agxn(),
            globals.GetSize(),
            Context.afch(),
            value,
            Context.afcl());

        return new GlyphRun2(
            buffer.qus(),
            textStart,
            textLength,
            glyphStart,
            glyphCount,
            buffer);
    }

    /// <summary>
    /// Groups consecutive characters with equal cluster values into one cluster, front to back.
    /// Each cluster's glyph count is the gap to the next distinct value, and for the last cluster
    /// it is the gap to endIndex.
    /// </summary>
    public struct GlyphRunEnumerator : System.Collections.Generic.IEnumerable<GlyphCluster>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<GlyphCluster>, System.Collections.IEnumerator, System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ArrayHelper<int> _clusters;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int endIndex;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GlyphCluster current;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int i;

        internal GlyphRunEnumerator(GlyphRun2 item)
        {
            _clusters = item.GetClusterMap();
            // The end of this run's glyph range, in the same absolute numbering as the cluster
            // values.
            endIndex = item.glyphStart + item.glyphCount;
            current = default;
            i = 0;
        }

        public GlyphRun2.GlyphRunEnumerator GetEnumerator()
        {
            return this;
        }

        public GlyphCluster Current
        {
            get => current;
        }

        /// <summary>
        /// For example, clusters [10,10,11,13] with glyphStart 10 and glyphCount 5 (endIndex 15)
        /// yield (2 chars, 1 glyph), then (1, 2), then (1, 2). An empty map returns false at once.
        /// </summary>
        public bool MoveNext()
        {
            if (i >= _clusters.Count)
            {
                current = default;

                return false;
            }

            int charCount = 1;
            int count = 1;

            int cluster = _clusters[i];

            i++;

            while (i < _clusters.Count)
            {
                int currCluster = _clusters[i];

                if (currCluster == cluster)
                {
                    charCount++;
                }
                else
                {
                    // The glyph count comes from the difference between cluster values, so the
                    // cluster values are expected to rise along the text.
                    count = currCluster - cluster;

                    current = new GlyphCluster(charCount, count);

                    return true;
                }

                i++;
            }

            count = endIndex - cluster;

            current = new GlyphCluster(charCount, count);

            return true;
        }

        /// <summary>
        /// Returns this struct boxed in its current state, so enumeration goes on from where it
        /// stands instead of restarting.
        /// </summary>
        System.Collections.Generic.IEnumerator<GlyphCluster> System.Collections.Generic.IEnumerable<GlyphCluster>.GetEnumerator()
        {
            return this;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current
        {
            get => Current;
        }

        /// <summary>
        /// Restores the starting state, so the next MoveNext begins again at the first cluster.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            current = default;
            i = 0;
        }

        void System.IDisposable.Dispose()
        {
        }
    }

    /// <summary>
    /// Mirrors GlyphRunEnumerator from the end of the cluster map. currIndex holds the start of the
    /// cluster returned last, so each glyph count is the gap up to it.
    /// </summary>
    public struct ReverseRunEnumerator : System.Collections.Generic.IEnumerable<GlyphCluster>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerator<GlyphCluster>, System.Collections.IEnumerator, System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ArrayHelper<int> _clusters;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int endIndex;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private GlyphCluster current;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int i;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int currIndex;

        internal ReverseRunEnumerator(GlyphRun2 item)
        {
            _clusters = item.GetClusterMap();
            endIndex = item.glyphStart + item.glyphCount;
            current = default;
            i = _clusters.Count - 1;
            // Starts at the end of the glyph range so that the last cluster's count is endIndex
            // minus its cluster value.
            currIndex = endIndex;
        }

        public GlyphRun2.ReverseRunEnumerator GetEnumerator()
        {
            return this;
        }

        public GlyphCluster Current
        {
            get => current;
        }

        /// <summary>
        /// With the same clusters [10,10,11,13] and endIndex 15, this yields (1, 2) for 13, then
        /// (1, 2) for 11, then (2, 1) for the two 10s, moving currIndex to 13, 11 and finally 10.
        /// </summary>
        public bool MoveNext()
        {
            if (i < 0)
            {
                current = default;

                return false;
            }

            int charCount = 1;
            int count = 1;

            int cluster = _clusters[i];

            i--;

            while (i >= 0)
            {
                int prevCluster = _clusters[i];

                if (prevCluster == cluster)
                {
                    charCount++;
                }
                else
                {
                    count = currIndex - cluster;

                    current = new GlyphCluster(charCount, count);
                    currIndex = cluster;

                    return true;
                }

                i--;
            }

            // This line is reached when the start of the map is passed, so the final group runs
            // from its cluster value up to currIndex.
            count = currIndex - cluster;

            current = new GlyphCluster(charCount, count);
            currIndex = cluster;

            return true;
        }

        System.Collections.Generic.IEnumerator<GlyphCluster> System.Collections.Generic.IEnumerable<GlyphCluster>.GetEnumerator()
        {
            return this;
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current
        {
            get => Current;
        }

        /// <summary>
        /// Restores the starting state, so the next MoveNext begins again at the last cluster.
        /// </summary>
        void System.Collections.IEnumerator.Reset()
        {
            current = default;
            i = _clusters.Count - 1;
            currIndex = endIndex;
        }

        void System.IDisposable.Dispose()
        {
        }
    }
}

/// <summary>
/// Holds ready-made AffineMatrix presets in static fields and factory methods that build matrices
/// from one parameter; the warm and vivid presets are themselves built with Saturate and Contrast.
/// </summary>
internal static class Defaults
{
    private static readonly AffineMatrix vintage = new AffineMatrix
    {
        vts = .6180f, vtt = .1630f, vtu = .1630f,
        vtw = .3200f, vtx = .7750f, vty = .3200f,
        vua = .0620f, vub = .0620f, vuc = .5160f,
        vuh = 1,
    };
    /// <summary>
    /// Each group of three fields shares one weight (0.299, 0.587 and 0.114), and these sum to 1.
    /// </summary>
    private static readonly AffineMatrix luminance = new AffineMatrix
    {
        vts = .2990f, vtt = .2990f, vtu = .2990f,
        vtw = .5870f, vtx = .5870f, vty = .5870f,
        vua = .1140f, vub = .1140f, vuc = .1140f,
        vuh = 1,
    };
    private static readonly AffineMatrix polaroid = new AffineMatrix
    {
        vts = .8f, vtt = .258f,
        vtw = .2f, vtx = .742f, vty = .142f,
        vuc = .858f, vuh = 1,
    };
    private static readonly AffineMatrix kodachrome = new AffineMatrix
    {
        vts = .625f, vtt = .700f,
        vtw = .375f, vtx = .300f, vty = .300f,
        vuc = .700f, vuh = 1,
    };
    private static readonly AffineMatrix technicolor = new AffineMatrix
    {
        vts = .817f, vtt = .333f,
        vtw = .183f, vtx = .667f, vty = .125f,
        vuc = .875f, vuh = 1,
    };
    private static readonly AffineMatrix sepiatone = new AffineMatrix
    {
        vts = .5670f, vtt = .5580f, vtw = .4330f,
        vtx = .4420f, vty = .2420f, vuc = .758f,
        vuh = 1,
    };
    private static readonly AffineMatrix sunset = new AffineMatrix
    {
        vts = .9670f, vtw = .3300f,
        vtx = .7330f, vty = .1830f, vub = .2670f,
        vuc = .817f, vuh = 1,
    };
    private static readonly AffineMatrix cool = new AffineMatrix
    {
        vts = .9500f, vtw = .0500f, vtx = .4330f,
        vty = .4750f, vub = .5670f, vuc = .525f,
        vuh = 1,
    };
    /// <summary>
    /// All nine of vts through vuc are set to 1.5, and the three offsets vui, vuj and vuk are set
    /// to -1.
    /// </summary>
    private static readonly AffineMatrix invert = new AffineMatrix
    {
        vts = .5f + 1, vtt = .5f + 1, vtu = .5f + 1,
        vtw = .5f + 1, vtx = .5f + 1, vty = .5f + 1,
        vua = .5f + 1, vub = .5f + 1, vuc = .5f + 1,
        vuh = 1, vui = -1f, vuj = -1f, vuk = -1f,
    };
    /// <summary>
    /// Composed during type initialization by multiplying by Saturate(1.2f) and then
    /// Contrast(1.35f); the order of the products matters, because matrix products generally do not
    /// commute.
    /// </summary>
    private static readonly AffineMatrix warm = new AffineMatrix
    {
        vts = .7297023f, vtx = .6109577f, vuc = .597218f,
        vuh = 1,
        vui = .1050f, vuj = .1450f, vuk = .1550f,
    } * Saturate(1.2f) * Contrast(1.35f);
    private static readonly AffineMatrix vivid = new AffineMatrix
    {
        vts = 1.5f, vtx = 1.45f, vuc = 1.16f,
        vuh = 1,
        vui = -.100f, vuj = -.020f, vuk = -.070f,
    } * Saturate(1.1f) * Contrast(1.33f);
    private static readonly AffineMatrix noir = new AffineMatrix
    {
        vts = 1.538f,
        vtt = -.0620f, vtu = -.2620f,
        vtw = -.0220f, vtx = 1.578f, vty = -.0220f,
        vua = .2160f, vub = -.1600f, vuc = 1.5831f,
        vuh = 1,
        vui = .02f, vuj = -.05f, vuk = -.05f,
    };


    /// <summary>
    /// The getters return the presets built once at type initialization.
    /// </summary>
    public static AffineMatrix GetVintage()
    {
        return vintage;
    }

    public static AffineMatrix GetLuminance()
    {
        return luminance;
    }

    public static AffineMatrix GetPolaroid()
    {
        return polaroid;
    }

    public static AffineMatrix GetKodachrome()
    {
        return kodachrome;
    }

    public static AffineMatrix GetTechnicolor()
    {
        return technicolor;
    }

    public static AffineMatrix GetSepiatone()
    {
        return sepiatone;
    }

    public static AffineMatrix GetSunset()
    {
        return sunset;
    }

    public static AffineMatrix GetCool()
    {
        return cool;
    }

    public static AffineMatrix GetInvert()
    {
        return invert;
    }

    public static AffineMatrix GetWarm()
    {
        return warm;
    }

    public static AffineMatrix GetVivid()
    {
        return vivid;
    }

    public static AffineMatrix GetNoir()
    {
        return noir;
    }

    /// <summary>
    /// Sets the same factor on vts, vtx and vuc and adds no offsets; the value is checked through
    /// Guard.hnw against 0.
    /// </summary>
    public static AffineMatrix UniformScale(float _contrast)
    {
        Guard.hnw(_contrast, 0, StringResources.GetString(1104302291));

        return new AffineMatrix
        {
            vts = _contrast, vtx = _contrast, vuc = _contrast,
            vuh = 1,
        };
    }
    /// <summary>
    /// The offset d = 0.5 - 0.5 * contrast keeps the value 0.5 in place. Contrast 1 gives d = 0 and
    /// leaves values unchanged, while contrast 2 gives factors of 2 and offsets of -0.5.
    /// </summary>
    public static AffineMatrix Contrast(float _contrast)
    {
        Guard.hnw(_contrast, 0, StringResources.GetString(1104302291));

        float d = -0.5f * _contrast + 0.5f;

        return new AffineMatrix
        {
            vts = _contrast, vtx = _contrast, vuc = _contrast,
            vuh = 1,
            vui = d, vuj = d, vuk = d,
        };
    }
    /// <summary>
    /// The argument is inverted first, so 0 gives vts, vtx and vuc equal to 1 with every other
    /// weight 0, and 1 gives the plain 0.299, 0.587 and 0.114 weights. The value is checked through
    /// Guard.hnx against 0 and 1.
    /// </summary>
    public static AffineMatrix PartialGrayscale(float _weakness)
    {
        Guard.hnx(_weakness, 0, 1, StringResources.GetString(1104302291));

        _weakness = 1 - _weakness;

        var q = new AffineMatrix();
        q.vts = 0.299f + 0.701f * _weakness;
        q.vtw = 0.587f - 0.587f * _weakness;
        // Each third term is 1 minus the other two, so the three terms of each group sum to 1.
        q.vua = 1 - (q.vts + q.vtw);
        q.vtt = 0.299f - 0.299f * _weakness;
        q.vtx = 0.587f + 0.413f * _weakness;
        q.vub = 1 - (q.vtt + q.vtx);
        q.vtu = 0.299f - 0.299f * _weakness;
        q.vty = 0.587f - 0.587f * _weakness;
        q.vuc = 1 - (q.vtu + q.vty);
        q.vuh = 1;

        return q;
    }
    /// <summary>
    /// The same construction as PartialGrayscale, but with the Rec. 709 weights 0.2126, 0.7152 and
    /// 0.0722 instead.
    /// </summary>
    public static AffineMatrix PartialRec709Grayscale(float _weakness)
    {
        Guard.hnx(_weakness, 0, 1, StringResources.GetString(1104302291));

        _weakness = 1 - _weakness;

        var q = new AffineMatrix();
        q.vts = 0.2126f + 0.7874f * _weakness;
        q.vtw = 0.7152f - 0.7152f * _weakness;
        q.vua = 1 - (q.vts + q.vtw);
        q.vtt = 0.2126f - 0.2126f * _weakness;
        q.vtx = 0.7152f + 0.2848f * _weakness;
        q.vub = 1 - (q.vtt + q.vtx);
        q.vtu = 0.2126f - 0.2126f * _weakness;
        q.vty = 0.7152f - 0.7152f * _weakness;
        q.vuc = 1 - (q.vtu + q.vty);
        q.vuh = 1;

        return q;
    }
    /// <summary>
    /// The angle is first brought into the range 0 to 360: -90 % 360 stays -90 in C#, and the loop
    /// turns it into 270. The result of AngleConverter.pmb is fed to MathF.Cos and MathF.Sin. At 0
    /// degrees, cos is 1 and sin is 0, so vts, vtx and vuc become 1 and the other six weights
    /// become 0.
    /// </summary>
    public static AffineMatrix HueRotate(float _degrees)
    {
        var q = default(AffineMatrix);

        _degrees %= 360;

        while (_degrees < 0)
            _degrees += 360;

        float d = AngleConverter.pmb(_degrees);

        var cosv = System.MathF.Cos(d);
        var sinv = System.MathF.Sin(d);

        q.vts = .213f + cosv * .787f - sinv * .213f;
        q.vtw = .715f - cosv * .715f - sinv * .715f;
        q.vua = .072f - cosv * .072f + sinv * .928f;
        q.vtt = .213f - cosv * .213f + sinv * .143f;
        q.vtx = .715f + cosv * .285f + sinv * .140f;
        q.vub = .072f - cosv * .072f - sinv * .283f;
        q.vtu = .213f - cosv * .213f - sinv * .787f;
        q.vty = .715f - cosv * .715f + sinv * .715f;
        q.vuc = .072f + cosv * .928f + sinv * .072f;
        q.vuh = 1;

        return q;
    }
    /// <summary>
    /// The factor d = 1 - 2 * brightness pairs with an equal offset: 0 leaves values unchanged, 0.5
    /// gives factor 0 and offset 0.5, and 1 gives factor -1 and offset 1.
    /// </summary>
    public static AffineMatrix Brightness(float _brightness)
    {
        Guard.hnx(_brightness, 0, 1, StringResources.GetString(1104302291));

        var d = 1 - 2 * _brightness;

        return new AffineMatrix
        {
            vts = d, vtx = d, vuc = d,
            vuh = 1,
            vui = _brightness, vuj = _brightness, vuk = _brightness,
        };
    }
    /// <summary>
    /// Only vuh differs from an identity layout; it is set to the given value, which is checked
    /// through Guard.hnx against 0 and 1.
    /// </summary>
    public static AffineMatrix Opacity(float _transparency)
    {
        Guard.hnx(_transparency, 0, 1, StringResources.GetString(1104302291));

        return new AffineMatrix
        {
            vts = 1, vtx = 1, vuc = 1,
            vuh = _transparency,
        };
    }
    /// <summary>
    /// Unlike the grayscale builders, the argument is not inverted. 1 gives vts, vtx and vuc equal
    /// to 1 with the other weights 0, 0 gives the 0.213, 0.715 and 0.072 weights, and values above
    /// 1, such as the 1.2 used for warm, push past the identity.
    /// </summary>
    public static AffineMatrix Saturate(float _weakness)
    {
        Guard.hnw(_weakness, 0, StringResources.GetString(1104302291));

        var q = new AffineMatrix();
        q.vts = .213f + 0.787f * _weakness;
        q.vtw = .715f - 0.715f * _weakness;
        q.vua = 1 - (q.vts + q.vtw);
        q.vtt = .213f - 0.213f * _weakness;
        q.vtx = .715f + 0.285f * _weakness;
        q.vub = 1 - (q.vtt + q.vtx);
        q.vtu = .213f - 0.213f * _weakness;
        q.vty = .715f - 0.715f * _weakness;
        q.vuc = 1 - (q.vtu + q.vty);
        q.vuh = 1;

        return q;
    }
    /// <summary>
    /// Keeps the factors at 1 and adds strength - 1 to the offsets, so a strength of 1 changes
    /// nothing and 1.5 adds 0.5.
    /// </summary>
    public static AffineMatrix Exposure(float _strength)
    {
        Guard.hnw(_strength, 0, StringResources.GetString(1104302291));

        float d = _strength - 1;

        return new AffineMatrix
        {
            vts = 1, vtx = 1, vuc = 1,
            vuh = 1,
            vui = d, vuj = d, vuk = d,
        };
    }
    /// <summary>
    /// The argument is inverted like in PartialGrayscale, so 0 gives vts, vtx and vuc equal to 1
    /// with the other weights 0, and 1 gives the fixed weights .393, .769 and .189 and so on.
    /// </summary>
    public static AffineMatrix Sepia(float _weakness)
    {
        Guard.hnx(_weakness, 0, 1, StringResources.GetString(1104302291));

        _weakness = 1 - _weakness;

        var q = new AffineMatrix();
        q.vts = .393f + 0.607f * _weakness;
        q.vtw = .769f - 0.769f * _weakness;
        q.vua = .189f - 0.189f * _weakness;
        q.vtt = .349f - 0.349f * _weakness;
        q.vtx = .686f + 0.314f * _weakness;
        q.vub = .168f - 0.168f * _weakness;
        q.vtu = .272f - 0.272f * _weakness;
        q.vty = .534f - 0.534f * _weakness;
        q.vuc = .131f + 0.869f * _weakness;
        q.vuh = 1;

        return q;
    }
}
