/*
 * Describes a slice of shared shaped text: a character range and a glyph range inside a
 * ShapedText, together with the OrderSnapshot whose font, style and scale apply. The run reads its
 * slices from that shared data, places glyphs and draws them into path geometry, and measures and
 * hit-tests itself. It can also be merged with a neighbour, sliced, cloned into its own data or
 * reshaped. The two nested enumerators walk the per-character glyph indices in clusters, pairing
 * each cluster's character count with the number of glyphs it spans; FillGlyphs relies on that
 * pairing to match glyphs to characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;

/// <summary>
/// Represents a contiguous segment of shared character and glyph data.
/// </summary>
internal readonly struct GlyphRun3
{
    /// <summary>
    /// Offsets into the ShapedText character data. The glyph indices read for these characters are
    /// absolute glyph positions, which is why GetGlyphOffset subtracts glyphStart.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int charStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int charLength;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int glyphStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int glyphLength;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ShapedText data;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly OrderSnapshot owner;

    internal GlyphRun3(OrderSnapshot sf, int charStart, int charLength, int glyphStart, int glyphLength, ShapedText tc)
    {
        owner = sf;
        this.charStart = charStart;
        this.charLength = charLength;
        this.glyphStart = glyphStart;
        this.glyphLength = glyphLength;
        data = tc;
    }

    /// <summary>
    /// Fills one PlacedGlyphRun per glyph. A pen starts at the style offset divided by DPI. Each
    /// glyph's point is its (x, -y) advance entry times font size over row height, plus the pen,
    /// and the pen then moves by the scaled value from GetOffsetIndices. With size 12 and row
    /// height 1000 the ratio is 0.012, so an entry (500, 200) lands at (6, -2.4) from the pen.
    /// </summary>
    internal void FillGlyphs(Span<PlacedGlyphRun> glyphRuns, TextStyle2 glyphRunsMatrix)
    {
        FontFace ph = glyphRunsMatrix.GetFontFace();
        SheetDataBase sl = ph.GetData();
        float scaleRatio = ph.GetSize() / sl.GetRowHeight();

        VariationAxis mo = new();
        mo.SetIndex(0);
        mo.SetScale(1);
        mo.SetFontFace(ph);
        mo.SetScriptPosition(ScriptPosition3.None);
        mo.SetGeometry(Geometry.None);

        int charsIndex = 0;
        int repeatTimes = 0;

        Vector2 vec02 = glyphRunsMatrix.GetOffset() / glyphRunsMatrix.GetDpi();

        bool isRTL = Owner.Status() == TextDirection4.RightToLeft;

        ItemList<char> chars = GetCharacters();
        ItemList<int> foundGlyphIndices = GetAdvanceIndices();
        ItemList<GlyphPoint> glyphPoints = GetAdvances();
        ItemList<int> glyphAdvances = GetOffsetIndices();

        var enumerator = GetRunEnumerator();
        enumerator.MoveNext();

        for (int i = 0; i < glyphRuns.Length; i++)
        {
            try
            {
                // When the current cluster's glyphs are used up, this skips the cluster's
                // characters and loads the next cluster. For clusters (2, 1) then (1, 2), glyph 0
                // uses character 0, glyph 1 uses character 2, and glyph 2 stays on character 2.
                if (repeatTimes >= enumerator.Current.GetY())
                {
                    charsIndex += enumerator.Current.GetX();
                    enumerator.MoveNext();
                    repeatTimes = 0;
                }

                char currentChar = chars[charsIndex];

                // A high surrogate is combined with the following char into one code point.
                CodePoint codePoint = char.IsHighSurrogate(currentChar)
                                    ? new CodePoint(currentChar, chars[charsIndex + 1])
                                    : new CodePoint(currentChar);

                // Only a cluster's first glyph carries its real character; later glyphs of the
                // same cluster get the replacement character.
                if (repeatTimes != 0)
                    codePoint = new CodePoint('�');

                GlyphRun pn = sl.GetRuns(codePoint, (ushort)foundGlyphIndices[i], ScriptPosition3.None, Geometry.None, TextDirection3.HorizontalTopBottom, ColrFormat.None)[0].WithSource(mo);

                GlyphPoint currentGlyphPoint = glyphPoints[i];
                var currentGlyphPath = new Vector2((float)currentGlyphPoint.GetX(), (float)-currentGlyphPoint.GetY()) * scaleRatio + vec02;
                var advance = glyphAdvances[i] * scaleRatio;

                // For right-to-left text, the glyph is moved left by its own scaled advance width
                // and the pen moves left; otherwise the pen moves right.
                if (isRTL)
                {
                    currentGlyphPath.X -= pn.GetAdvanceWidth() * scaleRatio;
                    vec02.X -= advance;
                }
                else
                {
                    vec02.X += advance;
                }

                glyphRuns[i] = new PlacedGlyphRun(new SizedGlyphRun(pn, ph.GetSize()), currentGlyphPath, currentGlyphPath, Vector2.Zero, 0, 0, GlyphOrientation.Horizontal, false);
            }
            catch (Exception)
            {
            }

            // Counted even when the glyph's body throws, since the catch lets the loop go on; this
            // keeps the cluster bookkeeping aligned with the glyph index.
            repeatTimes += 1;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public OrderSnapshot Owner => owner;
    public Coordinate GetRunLengths() => new(charLength, glyphLength);
    public RunEnumerator GetRunEnumerator() => new(this);
    public ReverseRunEnumerator GetReverseRunEnumerator() => new(this);
    public ItemList<char> GetCharacters() => data.GetCharacters(charStart, charLength);
    internal ItemList<int> GetGlyphIndices() => data.GetGlyphIndices(charStart, charLength);
    /// <summary>
    /// True only when the character and glyph counts match and each character's glyph index is one
    /// more than the previous. For example, [4, 5, 6] passes but [4, 4, 5] does not.
    /// </summary>
    internal bool IsContiguous()
    {
        if (glyphLength != charLength)
            return false;

        ItemList<int> cm = GetGlyphIndices();

        int c2 = cm[0];
        for (int i = 1; i < cm.Count; i++)
        {
            int c1 = cm[i];

            if (c1 - c2 != 1)
                return false;

            c2 = c1;
        }

        return true;
    }
    public ItemList<int> GetAdvanceIndices() => data.GetAdvanceIndices(glyphStart, glyphLength);
    public ItemList<int> GetOffsetIndices() => data.GetOffsetIndices(glyphStart, glyphLength);
    public ItemList<GlyphPoint> GetAdvances() => data.GetAdvances(glyphStart, glyphLength);
    internal ItemList<GlyphOffset> GetOffsets() => data.GetOffsets(glyphStart, glyphLength);
    /// <summary>
    /// Width of the glyph range in data units, scaled by the owner's font scale.
    /// </summary>
    internal double GetWidth() => data.GetWidth(glyphStart, glyphLength) * Owner.Info().GetScale();

    public PathGeometry ToPath(Matrix3x2 vv)
    {
        PathGeometry.PathGeometrySink ss = new PathGeometry().Open().SetFillRule(FillRule3.Nonzero);
        this.ToPath(ss, vv);
        return ss.Close();
    }

    /// <summary>
    /// Draws every run, each with its own matrix, into one shared nonzero-fill geometry.
    /// </summary>
    public static PathGeometry ToPath(IEnumerable<(GlyphRun3 ui, Matrix3x2 m)> tuis)
    {
        PathGeometry.PathGeometrySink ss = new PathGeometry().Open().SetFillRule(FillRule3.Nonzero);
        foreach ((GlyphRun3 ui, Matrix3x2 m) in tuis)
            ui.ToPath(ss, m);
        return ss.Close();
    }

    /// <summary>
    /// Splits the matrix. Its translation becomes the style offset that FillGlyphs starts the pen
    /// from, and the remaining linear part is pushed on the sink only when it is not the identity,
    /// then popped after drawing. The rented buffer of glyphLength slots is released in finally
    /// even if drawing throws.
    /// </summary>
    internal void ToPath(PathGeometry.PathGeometrySink ss, Matrix3x2 vv)
    {
        Vector2 v2 = vv.Translation;
        vv.Translation = default;

        bool y2 = !vv.IsIdentity;
        if (y2)
            ss = ss.PushTransform(vv);

        var size = new Buffer2<PlacedGlyphRun>(glyphLength);
        try
        {
            Span<PlacedGlyphRun> size1 = size.GetSpan();
            TextStyle2 bz = new(Owner.Info().GetTypeface());
            bz.SetOffset(v2);

            FillGlyphs(size1, bz);

            CallbackAdapter x = new(ss);
            var span = size1;
            for (int index = 0; index < span.Length; index++)
            {
                PlacedGlyphRun size01 = span[index];

                size01.GetFont().Draw(x, size01.GetMargin(), size01.GetPadding(), size01.GetOrientation(), bz);
            }

            if (y2)
                ss = ss.PopTransform();
        }
        finally
        {
            size.Release();
        }
    }

    /// <summary>
    /// Uses the style's anchor measurement, shifted to the given point, when an anchor exists and
    /// its measurement is not empty. Otherwise it falls back to the same rectangle GetBounds
    /// builds. The result is then passed through the style's aligner together with the layout.
    /// </summary>
    internal ClipRegion HitTest(Vector2 vector2, Converter2 zw)
    {
        FontHandle xn = Owner.Info();

        ClipRegion size2 = ClipRegion.Empty;

        FontDescriptor eg = xn.GetStyle().GetAnchor();
        if (eg != null)
        {
            size2 = eg.Measure(this, xn.GetScale());

            if (!size2.IsEmpty())
                size2.Offset(vector2.X, vector2.Y);
        }
        else
        {
            Side2 eu = xn.GetStyle().GetSide();
            if (eu != null)
            {
                var tuis_count = eu.GetItems().Count;
            }
        }

        if (size2.IsEmpty())
        {
            double d1 = xn.GetLineHeight(zw, out double d2);
            size2 = new ClipRegion(vector2.X, vector2.Y - d2, GetWidth(), d1);
        }

        return xn.GetStyle().GetAligner().Align(size2, vector2, xn.GetLayout());
    }

    /// <summary>
    /// Builds a rectangle from the point, moved up by the out value of GetLineHeight, with the run
    /// width and the line height. A point (10, 50), out value 11, line height 14 and width 30 give
    /// (10, 39, 30, 14).
    /// </summary>
    internal ClipRegion GetBounds(Vector2 vector2, Converter2 zw)
    {
        double d1 = Owner.Info().GetLineHeight(zw, out double d2);

        return new ClipRegion(vector2.X, vector2.Y - d2, GetWidth(), d1);
    }


    /// <summary>
    /// Converts character a's absolute glyph index into one relative to this run.
    /// </summary>
    internal int GetGlyphOffset(int a) => GetGlyphIndices()[a] - glyphStart;


    /// <summary>
    /// Copies this run's characters and glyphs into a new ShapedText, rebasing each character's
    /// glyph index to start at 0, so the clone spans all of its own data.
    /// </summary>
    internal GlyphRun3 Clone()
    {
        ShapedText tc = new();

        tc.ReserveCharacters(charLength);
        for (int i = 0; i < charLength; i++)
            tc.AddCharacter(GetCharacters()[i], GetGlyphOffset(i));


        tc.ReserveGlyphs(glyphLength);
        for (int i = 0; i < glyphLength; i++)
            tc.AddGlyph(GetAdvanceIndices()[i], GetOffsetIndices()[i], GetAdvances()[i], GetOffsets()[i]);

        return new(tc.Source.Rebind(Owner), 0, charLength, 0, glyphLength, tc);
    }

    public override string ToString()
    {
        return ItemList<char>.ToText(GetCharacters());
    }
    
    /// <summary>
    /// True when both runs share the same owner and data by reference, and this run ends exactly
    /// where the other begins in both characters and glyphs.
    /// </summary>
    internal bool IsSameRun(in GlyphRun3 ui)
    {
        return ReferenceEquals(owner, ui.Owner) && ReferenceEquals(data, ui.data) && (charStart + charLength == ui.charStart) && (glyphStart + glyphLength == ui.glyphStart);
    }

    /// <summary>
    /// Extends the lengths without checking adjacency, so the result fits only where IsSameRun
    /// holds. For example, chars 0+5 appended with 5+3 give 0+8.
    /// </summary>
    internal GlyphRun3 Append(in GlyphRun3 ui)
    {
        return new GlyphRun3(Owner, charStart, charLength + ui.charLength, glyphStart, glyphLength + ui.glyphLength, data);
    }

    /// <summary>
    /// glyphIndex is relative to the run and is shifted by glyphStart before data is read.
    /// </summary>
    internal double GetElasticWidth(int glyphIndex, int elasticCoefficient)
    {
        int glyphIndexWithOffset = glyphStart + glyphIndex;
        return data.GetWidth(glyphIndexWithOffset, elasticCoefficient) * Owner.Info().GetScale();
    }

    /// <summary>
    /// The decrement is given in scaled units and is divided by the font scale before conversion to
    /// fixed point; a scale of 0.5 turns 2 into 4.
    /// </summary>
    internal void ShrinkGlyph(int glyphIndex, int elasticCoefficient, double decrement)
    {
        int glyphIndexWithOffset = glyphStart + glyphIndex;
        data.Shrink(glyphIndexWithOffset, elasticCoefficient, FixedPoint.FromDouble(decrement / Owner.Info().GetScale()));
    }

    internal void AdjustGlyph(int glyphIndex, int elasticCoefficient, double increment, double decrement)
    {
        double vm = Owner.Info().GetScale();
        int glyphIndexWithOffset = glyphStart + glyphIndex;

        data.Adjust(glyphIndexWithOffset, elasticCoefficient, FixedPoint.FromDouble(increment / vm), FixedPoint.FromDouble(decrement / vm));
    }

    /// <summary>
    /// The start deltas are added to the current starts, while the two length arguments are used as
    /// the new lengths.
    /// </summary>
    internal GlyphRun3 Slice(int charStartDelta, int charLengthDelta, int glyphStartDelta, int glyphLengthDelta)
    {
        return new GlyphRun3(Owner, charStart + charStartDelta, charLengthDelta, glyphStart + glyphStartDelta, glyphLengthDelta, data);
    }
    
    /// <summary>
    /// Reshapes the shared data with the owner's style settings, layout, account and direction. It
    /// then returns a run over the same ranges whose owner is read from data afterwards.
    /// </summary>
    internal GlyphRun3 WithTransform(Brush3 maxGeneratedSegmentLength)
    {
        FontHandle xn = Owner.Info();

        TextStyleSet sh = xn.GetStyle();
        data.Reshape(sh.GetAnchor(), sh.GetSide(), sh.GetVariant(), xn.GetLayout(), Owner.Account(), maxGeneratedSegmentLength, Owner.Status());
        return new GlyphRun3(data.GetOwner(), charStart, charLength, glyphStart, glyphLength, data);
    }

    /// <summary>
    /// Walks the per-character glyph indices forward, grouping equal neighbours. Each pair is
    /// (characters in the group, next group's glyph index minus this group's), using glyphEnd in
    /// place of the next index for the last group. With indices [0, 0, 1, 3] and glyphEnd 4 it
    /// yields (2, 1), (1, 2), (1, 1).
    /// </summary>
    public struct RunEnumerator : IEnumerable<Coordinate>, IEnumerator<Coordinate>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ItemList<int> glyphIndices;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphEnd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Coordinate current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        internal RunEnumerator(GlyphRun3 vm)
        {
            glyphIndices = vm.GetGlyphIndices();
            glyphEnd = vm.glyphStart + vm.glyphLength;
            current = default;
            position = 0;
        }

        /// <summary>
        /// Returns a copy of the struct, so a foreach over it advances the copy, not this value.
        /// </summary>
        public RunEnumerator GetEnumerator() => this;
        public Coordinate Current => current;

        public bool MoveNext()
        {
            if (position >= glyphIndices.Count)
            {
                current = default;
                return false;
            }

            int firstOccurrencesCount = 1;
            int nextGroupGlyphIndexIncrement = 1;
            int groupCurrentGlyphIndex = glyphIndices[position];
            position++;

            while (position < glyphIndices.Count)
            {
                int secCurrentGlyphIndex = glyphIndices[position];

                if (secCurrentGlyphIndex == groupCurrentGlyphIndex)
                {
                    firstOccurrencesCount++;
                    position++;
                    continue;
                }

                nextGroupGlyphIndexIncrement = secCurrentGlyphIndex - groupCurrentGlyphIndex;
                current = new Coordinate(firstOccurrencesCount, nextGroupGlyphIndexIncrement);
                return true;
            }

            nextGroupGlyphIndexIncrement = glyphEnd - groupCurrentGlyphIndex;
            current = new Coordinate(firstOccurrencesCount, nextGroupGlyphIndexIncrement);
            return true;
        }

        IEnumerator<Coordinate> IEnumerable<Coordinate>.GetEnumerator() => this;

        IEnumerator IEnumerable.GetEnumerator() => this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            current = default;
            position = 0;
        }

        void IDisposable.Dispose()
        {
        }
    }

    /// <summary>
    /// Uses the same grouping, walked from the last character back. The second value is the
    /// previously reported group's index minus this group's, where the previous index starts at
    /// glyphEnd. With indices [0, 0, 1, 3] and glyphEnd 4 it yields (1, 1), (1, 2), (2, 1).
    /// </summary>
    public struct ReverseRunEnumerator : IEnumerable<Coordinate>, IEnumerator<Coordinate>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ItemList<int> glyphIndices;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int glyphEnd;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Coordinate current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int previousGlyphIndex;

        internal ReverseRunEnumerator(GlyphRun3 vm)
        {
            glyphIndices = vm.GetGlyphIndices();
            glyphEnd = vm.glyphStart + vm.glyphLength;
            current = default;
            position = glyphIndices.Count - 1;
            previousGlyphIndex = glyphEnd;
        }

        public ReverseRunEnumerator GetEnumerator() => this;
        public Coordinate Current => current;

        public bool MoveNext()
        {
            if (position < 0)
            {
                current = default;
                return false;
            }

            int firstOccurrencesCount = 1;
            int nextGroupGlyphIndexIncrement = 1;
            int groupCurrentGlyphIndex = glyphIndices[position];
            position--;

            while (position >= 0)
            {
                int secCurrentGlyphIndex = glyphIndices[position];

                if (secCurrentGlyphIndex == groupCurrentGlyphIndex)
                {
                    firstOccurrencesCount++;
                    position--;
                    continue;
                }

                nextGroupGlyphIndexIncrement = previousGlyphIndex - groupCurrentGlyphIndex;
                current = new Coordinate(firstOccurrencesCount, nextGroupGlyphIndexIncrement);
                previousGlyphIndex = groupCurrentGlyphIndex;
                return true;
            }

            nextGroupGlyphIndexIncrement = previousGlyphIndex - groupCurrentGlyphIndex;
            current = new Coordinate(firstOccurrencesCount, nextGroupGlyphIndexIncrement);
            previousGlyphIndex = groupCurrentGlyphIndex;
            return true;
        }

        IEnumerator<Coordinate> IEnumerable<Coordinate>.GetEnumerator() => this;

        IEnumerator IEnumerable.GetEnumerator() => this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object IEnumerator.Current => Current;

        void IEnumerator.Reset()
        {
            current = default;
            position = glyphIndices.Count - 1;
            previousGlyphIndex = glyphEnd;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
