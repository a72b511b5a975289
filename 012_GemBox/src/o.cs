/*
 * Lays out single lines of text, bundles pooled point buffers, and converts three-channel pixel
 * data through lookup curves and a 3×3 matrix. LineBreakLayout builds a line from a start
 * position. It first replays slices already cached for the same source and start. It then
 * repeatedly prepares a run, shapes it and measures its glyph clusters against the width limit.
 * When a cluster overflows, it rolls back to the last break after whitespace. BufferSet turns an
 * argument set into disposable memory segments whose first element is repeated at the end.
 * ColorTransform linearizes each channel, mixes the channels with a matrix and maps the result
 * through a shared output table.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

/// <summary>
/// Fills one line at a time through LayoutLine. It accumulates widths and heights in a LineMetrics
/// value, which hands its final state to advn().rwn to build the line.
/// </summary>
internal class LineBreakLayout : BoundsBuilder
{

    /// <summary>
    /// Holds per-instance bidi data for the most recent text source, so PrepareRun can cut runs at
    /// level changes without re-resolving the same text.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly BreakCache breakCache = new BreakCache();



    /// <exclude />
    public LineBreakLayout()
    {
    }

    /// <summary>
    /// Searched in order by GetFallbackWidth when a character has no entry of its own in the width
    /// table.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly ItemList<char> PlaceholderChars = new(new[] { '?', '■', ' ' });


    /// <exclude />
    public override GemBox.Drawing.Text.Formatting.TextFormattingMode __n6679940a2458d578d1debb89()
    {
        return GemBox.Drawing.Text.Formatting.TextFormattingMode.Default;
    }

    /// <exclude />
    public sealed override TextLine2 LayoutLine(TextSource2 source, int start, double maxWidth, RunPropertiesProvider properties)
    {
        // The loop stops when a cluster overflows or a line terminator is reached. When no cluster
        // reported a height, the height falls back to the source's default font. The result is
        // then mirrored, justified to maxWidth and, only when advp() is true, given computed
        // bounds.
        var canContinue = true;
        LineMetrics metrics = default;
        char ch;
        double zero;
        TextLine2 line;
        int index;
        int runLength;
        LineMetrics lastBreak = default;
        RunKind kind;
        FontSource font;
        double fontSize;
        GlyphRun2 glyphRun;
        FontFace2 format;
        // Reuse applies only when advn() already holds the same source object, compared by
        // reference, and the same start. Otherwise its state is reset to this source and start.
        if ((object)advn().Source() == (object)source && advn().rwe() == start)
        {
            if (advn().rwg() > 0)
            {
                // The non-short-circuit & still stops the loop as soon as a slice no longer fits,
                // because canContinue is checked on every pass.
                for (index = 0; index < advn().rwj() & canContinue; index++)
                {
                    RunSlice slice = advn()[index];
                    kind = slice.GetKind();
                    switch (kind)
                    {
                        case RunKind.Glyphs:
                            GlyphRun2 run = slice.GetGlyphRun();
                            metrics.alxp++;
                            metrics.SecondInt++;
                            // Start advances only past slices that fit completely, so the main
                            // loop below resumes right after the last fitting slice.
                            canContinue = MeasureGlyphs(run, ref metrics, ref lastBreak, source, slice.GetStart(), slice.GetLength(), maxWidth);
                            if (canContinue)
                            {
                                start += slice.GetLength();
                            }
                            else if (lastBreak.alxs > 0)
                            {
                                // Rolls back to the copy taken at the last whitespace break so the
                                // line does not end mid-word. With no break recorded (alxs 0), the
                                // overflow metrics stay, and they hold the single forced cluster.
                                metrics = lastBreak;
                            }
                            break;
                        // Embedded objects add no measured width. They clear the pending
                        // trailing-space count, so spaces before an object are never treated as
                        // trailing.
                        case RunKind.EmbeddedObject:
                            slice.GetEmbeddedRun();
                            metrics.alxp++;
                            metrics.ThirdInt++;
                            metrics.alxt = 0;
                            start += slice.GetLength();
                            break;
                    }
                }
            }
        }
        else
        {
            advn().rwl(source, start);
        }

        // A positive run length means a shapeable character run. Zero means an embedded object, a
        // line terminator or end-of-line marker found by bgo.sbr at the same start.
        while (canContinue)
        {
            runLength = PrepareRun(source, start, properties);
            if (runLength > 0)
            {
                ShapeText(source, start, runLength);
                glyphRun = advo().qve();
                // The run counters grow only when rwm reports true for the new glyph run.
                if (advn().rwm(default, glyphRun, true))
                {
                    metrics.alxp++;
                    metrics.SecondInt++;
                }
                canContinue = MeasureGlyphs(glyphRun, ref metrics, ref lastBreak, source, start, runLength, maxWidth);
                if (canContinue)
                {
                    start += runLength;
                }
                else if (lastBreak.alxs > 0)
                {
                    metrics = lastBreak;
                }
            }
            else
            {
                TextRun2 textRun = bgo.sbr(source, start, true, properties);
                format = textRun.GetFormat();
                switch (format)
                {
                    case FontFace2.Characters:
                        // Only line-separator characters end the line here. For "\r\n" SixthInt
                        // becomes 2, so both characters are consumed as the terminator.
                        ch = source.GetText()[start];
                        switch (ch)
                        {
                            case '\r':
                                {
                                    metrics.SixthInt = start + 1 < source.GetText().Length && source.GetText()[start + 1] == '\n' ? 2 : 1;
                                    canContinue = false;
                                    break;
                                }
                            case '\n':
                            case '\u2028':
                            case '\u2029':
                                {
                                    metrics.SixthInt = 1;
                                    canContinue = false;
                                    break;
                                }
                        }
                        break;
                    case FontFace2.EmbeddedObject:
                        metrics.alxp++;
                        metrics.ThirdInt++;
                        metrics.alxt = 0;
                        start += textRun.GetLength();
                        break;
                    // The terminator length is the marker run's own length rather than a fixed
                    // count.
                    case FontFace2.EndOfLine:
                    case FontFace2.EndOfParagraph:
                        metrics.SixthInt = textRun.GetLength();
                        canContinue = false;
                        break;
                }
            }
        }

        // ThirdDouble is still 0 when no glyph cluster set a height, for example on an empty line.
        // The height then uses the default style font: a line spacing of 1.2 at size 10 gives 12.
        if (metrics.ThirdDouble == 0d)
        {
            font = TypefaceExtensions.ResolveFont(source.GetSource().gnz().nkn());
            fontSize = source.GetSource().gnz().nkp();
            metrics.ThirdDouble = font.LineSpacing() * fontSize;
            metrics.alxy = font.NominalSize() * fontSize;
        }
        // A gog() value of 0 keeps the natural height. Otherwise alya is scaled in proportion:
        // ThirdDouble 12, alxy 9 and gog 18 give alya 13.5.
        if (source.GetSource().gog() == 0d)
        {
            metrics.FifthDouble = metrics.ThirdDouble;
            metrics.alya = metrics.alxy;
        }
        else
        {
            metrics.FifthDouble = source.GetSource().gog();
            metrics.alya = metrics.alxy / metrics.ThirdDouble * metrics.FifthDouble;
        }
        // The chained assignments set all four of these fields to 0.
        metrics.alyd = zero = 0d;
        metrics.alye = zero;
        metrics.alyc = zero = zero;
        metrics.alyb = zero = zero;
        line = advn().rwn(metrics, true);
        line.MirrorLayout();
        line.Justify(maxWidth);
        if (advp())
        {
            line.ComputeBounds(this);
        }
        return line;
    }
    /// <summary>
    /// Returns 0 for a non-character run. Otherwise it chooses fonts, cuts the run to a single bidi
    /// level and configures advo() for shaping, returning the final character count.
    /// </summary>
    private int PrepareRun(TextSource2 source, int start, RunPropertiesProvider properties)
    {
        int position;
        int length;

        TextRun2 textRun = bgo.sbr(source, start, true, properties);
        if (textRun.GetFormat() != FontFace2.Characters)
        {
            return 0;
        }

        FontSource effectiveFont = TypefaceExtensions.ResolveFont(textRun.GetStyle().nkn());
        // A placeholder font is swapped for a typeface from its family's default family. The cast
        // leaves glyphFont null when the result is not a CachedTypeface.
        CachedTypeface glyphFont = (effectiveFont.IsPlaceholder() ? ((CustomFontFamily)(object)effectiveFont.GetFamily()).GetDefaultFamily().pcl().fjj(effectiveFont.__n0618377ecea7c97cc278e372()) : effectiveFont) as CachedTypeface;
        // Kept only when the resolved font reports a device font name. It is then used to split
        // the run by character coverage below.
        DefaultItem cjFont = effectiveFont.DeviceFontName() is not null ? (DefaultItem)(object)effectiveFont : null;

        // Starts with at most 100 characters. It then extends by charLength while dxf.ajmy returns
        // false at the current end, stopping before the run's own length would be exceeded.
        length = Math.Min(100, textRun.GetLength());
        while (true)
        {
            if (dxf.ajmy(source.GetText(), start + length, out int charLength) || length + charLength > textRun.GetLength())
            {
                break;
            }
            length += charLength;
        }
        // When the first character is missing from cjFont's dictionary, cjFont is dropped and the
        // run stops before the next covered character. Otherwise the run ends at the first missing
        // one. Example: with '1' missing, "ab1" from position 0 gives length 2.
        if (cjFont != null && glyphFont is not null)
        {
            var dictionary = cjFont.Classification();
            string text = source.GetText();
            int end = start + length;
            for (position = start; position < end; position++)
            {
                if (!dictionary.ContainsKey(text[position]))
                {
                    if (position == start)
                    {
                        cjFont = null;
                        for (position++; position < end; position++)
                        {
                            if (dictionary.ContainsKey(text[position]))
                            {
                                length = position - start;
                                break;
                            }
                        }
                    }
                    else
                    {
                        length = position - start;
                    }
                    break;
                }
            }
        }

        // GetBreakRun may shorten length to a single bidi level through its out argument. The & 1
        // keeps only the level's parity before it is cast to Paint.
        advo().quu(glyphFont, cjFont, cjFont?.DeviceFontName(), textRun.GetStyle().nkp(), textRun.GetStyle().nkr(), textRun.GetStyle().nkt(), (Paint)(breakCache.GetBreakRun(source, start, length, out length) & 1));

        return length;
    }
    /// <exclude />
    protected virtual void ShapeText(TextSource2 source, int start, int length)
    {
        // With a width table (agxl), each character gets a glyph id, an advance from that table
        // plus pair kerning, and a scaling by agxp(). Without one, shaping goes entirely to
        // advo().qva with the character map and agxz().
        int position;
        FontDescriptor2 astModel = advo().qus().afcf().ajir();
        CharacterMapEntry mapper = astModel.agxy();
        string text = source.GetText();

        advo().quy(length);

        if (astModel.agxl() != null)
        {
            advo().qux(text, start, length, 0);
            var glyphWidths = astModel.agxl().Classification();
            var pairKernings = astModel.agxl().abpa();
            bjj breakFlags = bjj.None;
            for (position = start; position < start + length; position++)
            {
                char glyphType = text[position];

                double kerningAmount;
                // Kerning is 0 on the run's last character (no next character), when the segment
                // sets kern to 0, or when no pair entry exists. The key packs the current char
                // high and the next one low: 'A','V' gives 0x00410056.
                if (position + 1 == start + length || source.GetSegmentAt(position).GetStyle().nkv().alnh(OpenTypeFeature.kern, out uint kernValue) && kernValue == 0
                    || pairKernings is null || !pairKernings.TryGetValue(glyphType << 16 | text[position + 1], out kerningAmount))
                {
                    kerningAmount = 0;
                }

                // The glyph id is the mapped index, 0 when the mapper lacks the char, or the char
                // code itself when there is no mapper. The advance is (width or fallback +
                // kerning) × agxp, rounded to an integer.
                advo().quz(
                    mapper is not null ? mapper.TryGetValue(glyphType, out var index) ? index : 0 : glyphType,
                    MathExtensions.RoundToInt(((glyphWidths.TryGetValue(glyphType, out var glyphWidth) ? glyphWidth.ahlr() : GetFallbackWidth(glyphWidths)) + kerningAmount) * astModel.agxp()), default, breakFlags);

                // A kerned pair makes the following glyph carry UnsafeToBreak, so the pair is not
                // split.
                breakFlags = kerningAmount == 0 ? bjj.None : bjj.UnsafeToBreak;
            }
        }
        else
        {
            var ctsFontFormat = astModel.agxz();
            advo().quv(length);
            advo().qva(text, start, length, mapper, ctsFontFormat);
        }
    }
    /// <summary>
    /// Returns false at the first cluster that overflows maxWidth and true when every cluster fits.
    /// Spaces in the paragraph's direction are held aside (count alxt, width SecondDouble) and
    /// added to FirstDouble only when a later non-space arrives. Trailing spaces therefore never
    /// cause an overflow.
    /// </summary>
    private static bool MeasureGlyphs(in GlyphRun2 run, ref LineMetrics metrics, ref LineMetrics lastBreak, TextSource2 source, int position, int length, double maxWidth)
    {
        int glyphIndex;
        double width;
        var fits = true;
        bool needMetrics;
        bool isSpace;
        double total;
        // A maxWidth of 0 disables the limit entirely.
        var unlimited = maxWidth == 0d;

        needMetrics = true;
        // In a run whose direction differs from the paragraph's, spaces are measured like any
        // other glyph.
        var sameDirection = run.Context.afcl() == source.GetSource().goa();
        glyphIndex = 0;
        int codePoint;
        foreach (var cluster in run.GetForwardRuns())
        {
            width = run.GetWidthAt(glyphIndex, cluster.syy());
            codePoint = Utf16Helpers.ReadCodePoint(source.GetText(), position, out var charLength, out var isValid);
            isSpace = isValid && CodePointClassifier.IsSpaceCodePoint(codePoint);
            if (isSpace & sameDirection)
            {
                metrics.alxt += cluster.syx();
                metrics.SecondDouble += width;
            }
            else
            {
                // The held spaces become real width only because a non-space follows them.
                if (metrics.alxt > 0)
                {
                    metrics.FirstDouble += metrics.SecondDouble;
                    metrics.alxt = 0;
                    metrics.SecondDouble = 0d;
                }

                total = metrics.FirstDouble + width;
                if (unlimited || total <= maxWidth)
                {
                    // Only the first fitting non-space cluster in each call raises the line's
                    // height values to this run's font values.
                    if (needMetrics && !isSpace)
                    {
                        metrics.ThirdDouble = Math.Max(metrics.ThirdDouble, run.Context.afcf().ajiw());
                        metrics.alxy = Math.Max(metrics.alxy, run.Context.afcf().ajix());
                        needMetrics = false;
                    }
                    metrics.FirstDouble = total;
                }
                else
                {
                    // alxs is the count of characters already placed. When it is 0, the
                    // overflowing cluster is kept anyway so every line makes progress. SixthInt
                    // becomes 1 only when exactly one character of the text remains after it.
                    if (metrics.alxs == 0)
                    {
                        metrics.alxs = cluster.syx();
                        metrics.SixthInt = position + cluster.syx() == source.GetText().Length - 1 ? 1 : 0;
                        metrics.FirstDouble = width;
                        metrics.ThirdDouble = run.Context.afcf().ajiw();
                        metrics.alxy = run.Context.afcf().ajix();
                    }
                    fits = false;
                    break;
                }
            }
            // Reached for spaces and fitting clusters alike. It advances the character count, the
            // text position and the glyph index by the cluster's sizes.
            metrics.alxs += cluster.syx();
            position += cluster.syx();
            glyphIndex += cluster.syy();
            if (source.IsAfterWhitespace(position))
            {
                // LineMetrics is a struct, since it is initialised with default and then its
                // fields are written, so this stores an independent copy for LayoutLine to roll
                // back to.
                lastBreak = metrics;
            }
        }

        return fits;
    }
    /// <summary>
    /// Returns the width of the first placeholder found in the table, trying '?' before '■' before
    /// ' '. Returns 0 when none of them exists.
    /// </summary>
    private static double GetFallbackWidth(ItemStyle widths)
    {
        for (int i = 0; i < PlaceholderChars.Count; i++)
        {
            char ch = PlaceholderChars[i];
            if (widths.TryGetValue(ch, out doy glyph))
            {
                return glyph.ahlr();
            }
        }
        return 0;
    }


    /// <exclude />
    private sealed class BreakCache
    {
        /// <summary>
        /// Code points and bidi levels are rebuilt only when a source different from this one is
        /// passed in.
        /// </summary>
        private TextSource2 cachedSource;
        private bool hasBidi;
        private readonly cjv bidiInput = new();
        private readonly BidiResolver resolver = new();
        /// <summary>
        /// One entry per code point, used both as the bidi input and to tell one-unit from two-unit
        /// characters.
        /// </summary>
        private readonly ItemList<int> codePoints = new();
        /// <summary>
        /// One entry per UTF-16 unit, giving the index of its code point. For "a😀b", codePoints
        /// holds 3 values and this list holds [0,1,1,2].
        /// </summary>
        private readonly ItemList<int> codePointIndices = new();


        /// <exclude />
        public BreakCache()
        {
        }


        [SuppressMessage("ReSharper", "RedundantAssignment")]
        public int GetBreakRun(TextSource2 source, int start, int length, out int runLength)
        {
            int index;

            // All later lookups assume these lists match the current source's text.
            if (source != cachedSource)
            {
                cachedSource = source;
                var text = source.GetText();

                // Get text's code points and their mapping.
                codePoints.odg();
                codePointIndices.odg();
                int position = 0;
                int codePointIndex = 0;
                while (position < text.Length)
                {
                    var codePoint = Utf16Helpers.ReadCodePoint(text, position, out var charLength, out _);
                    codePoints.odb(codePoint);
                    codePointIndices.odb(codePointIndex);
                    if (charLength > 1)
                    {
                        codePointIndices.odb(codePointIndex);
                    }
                    position += charLength;
                    codePointIndex++;
                }

                bidiInput.zrn(new ArraySlice<int>(codePoints.ocv(), 0, codePoints.Count), (sbyte)source.GetSource().goa());
                // When neither zro() nor a nonzero paragraph direction applies, resolution is
                // skipped and every run reports level 0 with its full length.
                hasBidi = bidiInput.zro() || source.GetSource().goa() != 0;
                if (hasBidi)
                {
                    resolver.Resolve(bidiInput);
                }
            }

            if (hasBidi)
            {
                // Extends code point by code point, adding 1 or 2 UTF-16 units each, while the
                // resolved level stays equal to the level at start. The level is returned and
                // runLength is the matching span. Example: levels [0,0,1] with length 3 give
                // runLength 2 and level 0.
                index = codePointIndices[start];
                var levels = resolver.GetResultLevels();
                sbyte level = levels[index];
                runLength = Utf16Helpers.IsBmp(codePoints[index]) ? 1 : 2;
                while (runLength < length)
                {
                    index++;
                    if (levels[index] != level)
                    {
                        break;
                    }
                    runLength += Utf16Helpers.IsBmp(codePoints[index]) ? 1 : 2;
                }
                return level;
            }
            runLength = length;
            return 0;
        }
    }
}

internal sealed partial class BufferSet : IDisposable, IReadOnlyList<BufferSet.BufferSegment>
{
    /// <summary>
    /// Set to null by Dispose, which also makes a second Dispose call return at once.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BufferSet.BufferSegment[] segments;
    /// <summary>
    /// The sum of each segment's length minus one. CloseRing repeats the first element as the last,
    /// so segments of 5, 4 and 4 elements give 10 distinct points.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int totalCount;

    private BufferSet(BufferSegment[] items)
    {
        this.segments = items;
        totalCount = items.Sum(segment => segment.GetLastIndex());
    }

    public int GetTotalCount()
    {
        return totalCount;
    }

    /// <summary>
    /// Counts segments, not elements; GetTotalCount gives the element total.
    /// </summary>
    public int Count
    {
        get { return segments.Length; }
    }

    public BufferSegment this[int index]
    {
        get { return segments[index]; }
    }


    /// <summary>
    /// Both paths read the first item unconditionally and build one BufferSegment per item. A glyph
    /// provider's items are copied through ampu(allocator) and closed here. Other argument sets go
    /// through fmc for each segment's memory. Only a set with exactly one item gets the shift step.
    /// </summary>
    public static BufferSet Create(IArgumentSet arguments, MemoryAllocatorBase allocator)
    {
        if (arguments is IGlyphProvider2 glyphProvider)
        {
            var list = glyphProvider.GetGlyphs();
            bool isSingle = list.Count == 1;
            var resultArray = new BufferSegment[list.Count];
            var owner = list[0].ampu(allocator);
            CloseRing(owner.Memory.Span, isSingle);
            resultArray[0] = new BufferSegment(owner);

            for (int i = 1; i < list.Count; i++)
            {
                owner = list[i].ampu(allocator);
                CloseRing(owner.Memory.Span, false);
                resultArray[i] = new BufferSegment(owner);
            }

            return new BufferSet(resultArray);
        }
        else
        {
            var memories = arguments.GetSegments().Select(segment => segment.__n389f1cb6629abfc745c7952c()).ToArray();
            bool isSingle = memories.Length == 1;
            var resultArray = new BufferSegment[memories.Length];

            resultArray[0] = fmc(memories[0], isSingle, allocator);

            for (int i = 1; i < memories.Length; i++)
            {
                resultArray[i] = fmc(memories[i], false, allocator);
            }

            return new BufferSet(resultArray);
        }
    }


    /// <summary>
    /// Disposes every segment's memory owner and drops the array, so the set cannot be read
    /// afterwards.
    /// </summary>
    public void Dispose()
    {
        if (segments == null)
        {
            return;
        }
        foreach (var segment in segments)
        {
            segment.Dispose();
        }
        segments = null;
    }

    public IEnumerator<BufferSegment> GetEnumerator()
    {
        return segments.AsEnumerable().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }


    /// <summary>
    /// Requires a non-empty span. The last slot is overwritten with the first value, closing the
    /// ring before the optional nz.imo call.
    /// </summary>
    internal static void CloseRing(Span<Argument> values, bool applyShift)
    {
        values[values.Length - 1] = values[0];
        if (applyShift)
        {
            nz.imo(values, 1);
        }
    }


    /// <summary>
    /// Owns one rented memory block and releases it on Dispose.
    /// </summary>
    internal sealed class BufferSegment : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Buffers.IMemoryOwner<Argument> owner;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private System.Memory<Argument> memory;

        internal BufferSegment(System.Buffers.IMemoryOwner<Argument> owner)
        {
            this.owner = owner;
            memory = owner.Memory;
        }

        /// <summary>
        /// Returns an empty span once the segment is disposed, because memory is reset to default.
        /// </summary>
        public ReadOnlySpan<Argument> GetSpan()
        {
            return memory.Span;
        }

        /// <summary>
        /// Returns -1 after Dispose and 0 for a single-element block.
        /// </summary>
        public int GetLastIndex()
        {
            return memory.Length - 1;
        }


        public void Dispose()
        {
            owner?.Dispose();
            owner = null;
            memory = default;
        }
    }
}

/// <exclude />
internal sealed class ColorTransform
{
    private static readonly string NewLine = Environment.NewLine;
    private static readonly int FirstChannel = 0;
    private static readonly int SecondChannel = 1;
    private static readonly int ThirdChannel = 2;
    /// <summary>
    /// Per-channel maximum input values. Each is used as the clamp limit in Linearize and sizes its
    /// curve at value + 1 entries.
    /// </summary>
    private int[] inputRanges;
    private int[] outputRanges;
    private float[][] linearBuffers;
    /// <summary>
    /// One lookup curve per channel, indexed by the clamped input value from 0 to inputRanges[i].
    /// </summary>
    private dpe[] curves = new dpe[3];
    /// <summary>
    /// A row-major 3×3 matrix. Row i is already multiplied by ranges[i], so products land directly
    /// on output-table indices.
    /// </summary>
    private double[] matrix;
    /// <summary>
    /// Its ztz array is the final lookup shared by all three output channels.
    /// </summary>
    private aox gammaTable;

    /// <exclude />
    public ColorTransform(SampleEntry entry, int[] inputs, int[] outputs)
    {
        // Only an entry whose ComputeLength is exactly 1 is accepted.
        if (entry.ComputeLength() != 1)
        {
            throw new ArgumentException(StringResources.GetString(1104310965));
        }
        inputRanges = inputs;
        outputRanges = outputs;
        for (int i = 0; i < 3; i++)
        {
            curves[i] = dpe.ahms(entry.points[i], inputs[i] + 1);
        }
        matrix = ComputeMatrix(entry, inputs);
        // The table is sized from the first channel's range alone and is used for every channel.
        gammaTable = aox.nut(inputs[0], inputs[0], 0.0031308, 12.92, 1.055, 0.4166666666666667, 0.055);
    }

    /// <exclude />
    public override string ToString()
    {
        int i, j;
        // The outer builder wraps the indented inner text. The curves, the matrix rows and the
        // table description are added in that order.
        var stringBuilder = new System.Text.StringBuilder(StringResources.GetString(1104311028));
        var stringBuilder2 = new System.Text.StringBuilder(StringResources.GetString(1104307869));
        stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104310800)).Append(Convert.ToString(0.4166666666666667));
        stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104310798)).Append(Convert.ToString(1.055));
        stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104310819)).Append(Convert.ToString(0.055));
        stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104310855)).Append(Convert.ToString(inputRanges[0])).Append(StringResources.GetString(1104334798)).Append(Convert.ToString(inputRanges[1])).Append(StringResources.GetString(1104334798)).Append(Convert.ToString(inputRanges[2]));
        stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104310899)).Append(Convert.ToString(outputRanges[0])).Append(StringResources.GetString(1104334798)).Append(Convert.ToString(outputRanges[1])).Append(StringResources.GetString(1104334798)).Append(Convert.ToString(outputRanges[2]));
        stringBuilder2.Append(NewLine).Append(NewLine).Append(StringResources.GetString(1104310889)).Append(NewLine).Append(BoxSource.IndentLines(StringResources.GetString(1104307869), StringResources.GetString(1104311196) + curves[0].ToString())).Append(NewLine).Append(BoxSource.IndentLines(StringResources.GetString(1104307869), StringResources.GetString(1104311177) + curves[1].ToString())).Append(NewLine).Append(BoxSource.IndentLines(StringResources.GetString(1104307869), StringResources.GetString(1104311226) + curves[2].ToString()));
        stringBuilder2.Append(NewLine).Append(NewLine).Append(StringResources.GetString(1104311255));
        for (i = 0; i < 3; i++)
        {
            stringBuilder2.Append(NewLine).Append(StringResources.GetString(1104307869));
            for (j = 0; j < 3; j++)
            {
                stringBuilder2.Append(matrix[3 * i + j] + StringResources.GetString(1104311236));
            }
        }
        stringBuilder2.Append(']');
        stringBuilder2.Append(NewLine).Append(NewLine).Append(gammaTable.ToString());
        stringBuilder.Append(BoxSource.IndentLines(StringResources.GetString(1104307869), stringBuilder2)).Append(']');
        return stringBuilder.Append(']').ToString();
    }

    /// <summary>
    /// Forms M, whose rows are the fua, fub and fuc values (after Descriptor2.fue) and whose
    /// columns are the three channels. It returns C × M with each row i scaled by ranges[i], where
    /// C is the fixed coefficient matrix below.
    /// </summary>
    private double[] ComputeMatrix(SampleEntry colorEffectModel, int[] ranges)
    {
        double num = Descriptor2.fue(colorEffectModel.widths[FirstChannel].fua);
        double num2 = Descriptor2.fue(colorEffectModel.widths[SecondChannel].fua);
        double num3 = Descriptor2.fue(colorEffectModel.widths[ThirdChannel].fua);
        double num4 = Descriptor2.fue(colorEffectModel.widths[FirstChannel].fub);
        double num5 = Descriptor2.fue(colorEffectModel.widths[SecondChannel].fub);
        double num6 = Descriptor2.fue(colorEffectModel.widths[ThirdChannel].fub);
        double num7 = Descriptor2.fue(colorEffectModel.widths[FirstChannel].fuc);
        double num8 = Descriptor2.fue(colorEffectModel.widths[SecondChannel].fuc);
        double num9 = Descriptor2.fue(colorEffectModel.widths[ThirdChannel].fuc);
        return new double[]
        {
            ranges[0]*(3.1337*num+-1.6173*num4+-0.4907*num7),
            ranges[0]*(3.1337*num2+-1.6173*num5+-0.4907*num8),
            ranges[0]*(3.1337*num3+-1.6173*num6+-0.4907*num9),
            ranges[1]*(-0.9785*num+1.9162*num4+0.0334*num7),
            ranges[1]*(-0.9785*num2+1.9162*num5+0.0334*num8),
            ranges[1]*(-0.9785*num3+1.9162*num6+0.0334*num9),
            ranges[2]*(0.072*num+-0.229*num4+1.4056*num7),
            ranges[2]*(0.072*num2+-0.229*num5+1.4056*num8),
            ranges[2]*(0.072*num3+-0.229*num6+1.4056*num9)
        };
    }

    /// <summary>
    /// Linear buffers are kept between calls and regrown only when smaller than width × height (jve
    /// × jvf). A target payload is replaced when missing or shorter than the source's. Results are
    /// written densely, row after row, in the same order Linearize filled the buffers.
    /// </summary>
    public void ConvertPixels(IntGrid[] source, IntGrid[] target)
    {
        int pixel;
        int value;
        int[][] targetData;
        int bufferIndex;
        int[][] sourceData = new int[3][];
        targetData = new int[3][];
        if (linearBuffers == null || linearBuffers[0].Length < source[0].jve*source[0].jvf)
        {
            float[][] buffers = new float[3][];
            for (bufferIndex = 0; bufferIndex < 3; bufferIndex++)
            {
                buffers[bufferIndex] = new float[source[0].jve*source[0].jvf];
            }
            linearBuffers = buffers;
        }
        for (pixel = 0; pixel < 3; pixel++)
        {
            sourceData[pixel] = (int[])source[pixel].GetPayload();
            targetData[pixel] = (int[])target[pixel].GetPayload();
            if (targetData[pixel] == null || targetData[pixel].Length < sourceData[pixel].Length)
            {
                targetData[pixel] = new int[sourceData[pixel].Length];
                target[pixel].SetPayload(targetData[pixel]);
            }
            Linearize(source[pixel], linearBuffers[pixel], inputRanges[pixel], curves[pixel]);
        }
        float[] firstLinear = linearBuffers[FirstChannel];
        float[] secondLinear = linearBuffers[SecondChannel];
        float[] thirdLinear = linearBuffers[ThirdChannel];
        int[] firstTarget = targetData[FirstChannel];
        int[] secondTarget = targetData[SecondChannel];
        var thirdTarget = targetData[ThirdChannel];
        var table = gammaTable.ztz;
        pixel = 0;
        for (var row = 0; row < source[0].jvf; row++)
        {
            for (int rowEnd = pixel+source[0].jve; pixel < rowEnd; pixel++)
            {
                var x = firstLinear[pixel];
                var y = secondLinear[pixel];
                var z = thirdLinear[pixel];
                // Adding 0.5 then truncating rounds the mixed value. An index below 0 maps to
                // table[0] and one past the end maps to the last entry, so a value of -3 yields
                // table[0].
                value = (int)(matrix[0]*x+matrix[1]*y+matrix[2]*z+0.5);
                if (value < 0)
                {
                    firstTarget[pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    firstTarget[pixel] = table[table.Length-1];
                }
                else
                {
                    firstTarget[pixel] = table[value];
                }
                value = (int)(matrix[3]*x+matrix[4]*y+matrix[5]*z+0.5);
                if (value < 0)
                {
                    secondTarget[pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    secondTarget[pixel] = table[table.Length-1];
                }
                else
                {
                    secondTarget[pixel] = table[value];
                }
                value = (int)(matrix[6]*x+matrix[7]*y+matrix[8]*z+0.5);
                if (value < 0)
                {
                    thirdTarget[pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    thirdTarget[pixel] = table[table.Length-1];
                }
                else
                {
                    thirdTarget[pixel] = table[value];
                }
            }
        }
    }

    /// <summary>
    /// Same steps as the integer version. The integer table entries are stored into float targets.
    /// </summary>
    public void ConvertPixels(FloatRectangle[] source, FloatRectangle[] target)
    {
        int pixel;
        int[] table;
        float[][] targetData;
        int value;
        float[][] sourceData = new float[3][];
        targetData = new float[3][];
        if (linearBuffers == null || linearBuffers[0].Length < source[0].jve*source[0].jvf)
        {
            float[][] buffers = new float[3][];
            for (value = 0; value < 3; value++)
            {
                buffers[value] = new float[source[0].jve*source[0].jvf];
            }
            linearBuffers = buffers;
        }
        for (pixel = 0; pixel < 3; pixel++)
        {
            sourceData[pixel] = (float[])source[pixel].GetPayload();
            targetData[pixel] = (float[])target[pixel].GetPayload();
            if (targetData[pixel] == null || targetData[pixel].Length < sourceData[pixel].Length)
            {
                targetData[pixel] = new float[sourceData[pixel].Length];
                target[pixel].SetPayload(targetData[pixel]);
            }
            Linearize(source[pixel], linearBuffers[pixel], inputRanges[pixel], curves[pixel]);
        }
        table = gammaTable.ztz;
        pixel = 0;
        int row;
        for (row = 0; row < source[0].jvf; row++)
        {
            for (int rowEnd = pixel+source[0].jve; pixel < rowEnd; pixel++)
            {
                // The same rounding and clamping as the integer path, reading the shared buffers
                // directly by channel.
                value = (int)(matrix[0]*linearBuffers[FirstChannel][pixel]+matrix[1]*linearBuffers[SecondChannel][pixel]+matrix[2]*linearBuffers[ThirdChannel][pixel]+0.5);
                if (value < 0)
                {
                    targetData[0][pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    targetData[0][pixel] = table[table.Length-1];
                }
                else
                {
                    targetData[0][pixel] = table[value];
                }
                value = (int)(matrix[3]*linearBuffers[FirstChannel][pixel]+matrix[4]*linearBuffers[SecondChannel][pixel]+matrix[5]*linearBuffers[ThirdChannel][pixel]+0.5);
                if (value < 0)
                {
                    targetData[1][pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    targetData[1][pixel] = table[table.Length-1];
                }
                else
                {
                    targetData[1][pixel] = table[value];
                }
                value = (int)(matrix[6]*linearBuffers[FirstChannel][pixel]+matrix[7]*linearBuffers[SecondChannel][pixel]+matrix[8]*linearBuffers[ThirdChannel][pixel]+0.5);
                if (value < 0)
                {
                    targetData[2][pixel] = table[0];
                }
                else if (value >= table.Length)
                {
                    targetData[2][pixel] = table[table.Length-1];
                }
                else
                {
                    targetData[2][pixel] = table[value];
                }
            }
        }
    }
    /// <summary>
    /// Walks the grid's sub-rectangle with jvg as the first element's offset and jvh as the row
    /// stride. With jvg 10 and jvh 8, the second row's third column reads index 20. Values are
    /// clamped to 0..maxValue before the curve lookup.
    /// </summary>
    private static void Linearize(IntGrid grid, float[] output, int maxValue, dpe curve)
    {
        int row, column;
        int[] data;
        var outputIndex = 0;
        data = (int[])grid.GetPayload();
        var lookup = curve.ahmr;
        for (row = grid.jvd; row < grid.jvd+grid.jvf; row++)
        {
            for (column = grid.jvc; column < grid.jvc+grid.jve; column++)
            {
                var dataIndex = grid.jvg+(row-grid.jvd)*grid.jvh+(column-grid.jvc);
                int clamped;
                if (data[dataIndex] > maxValue)
                {
                    clamped = maxValue;
                }
                else if (data[dataIndex] < 0)
                {
                    clamped = 0;
                }
                else
                {
                    clamped = data[dataIndex];
                }
                output[outputIndex++] = lookup[clamped];
            }
        }
    }
    private static void Linearize(FloatRectangle grid, float[] output, float maxValue, dpe curve)
    {
        int row, column;
        float clamped;
        float[] data;
        var outputIndex = 0;
        data = (float[])grid.GetPayload();
        var lookup = curve.ahmr;
        for (row = grid.jvd; row < grid.jvd+grid.jvf; row++)
        {
            for (column = grid.jvc; column < grid.jvc+grid.jve; column++)
            {
                var dataIndex = grid.jvg+(row-grid.jvd)*grid.jvh+(column-grid.jvc);
                if (data[dataIndex] > maxValue)
                {
                    clamped = maxValue;
                }
                else if (data[dataIndex] < 0.0)
                {
                    clamped = 0f;
                }
                else
                {
                    clamped = data[dataIndex];
                }
                // The clamped float is truncated to form the curve index, so 3.7 reads entry 3.
                output[outputIndex++] = lookup[(int)clamped];
            }
        }
    }
}
