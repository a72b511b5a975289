/*
 * Shapes text with HarfBuzz and reports the resulting glyphs, advances, offsets and
 * character-to-glyph mapping to the layout state returned by aylt(). PositionGlyphs splits the
 * requested range into script runs. For each run it builds the feature list from the font
 * attributes of the text runs, shapes the run in one reused HarfBuzz buffer, and emits the glyphs
 * in logical order for both directions. GetGlyphBounds measures the ink box of a shaped run from
 * HarfBuzz glyph extents. Fonts whose descriptor has a source are handed to the base class
 * instead.
 */
using GemBox.Drawing.Text.Formatting;
using HarfBuzzSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed partial class TextShaper : TextLayoutEngine
{
    /// <summary>
    /// This buffer is reused for every run and every call. PositionGlyphs clears it after each run,
    /// and Dispose releases it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly HarfBuzzSharp.Buffer buffer = new HarfBuzzSharp.Buffer();

    /// <summary>
    /// GetFeatures builds its result in this one list and returns it, so a returned list stays
    /// valid only until the next call.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ValueList<Feature> features = new ValueList<Feature>();

    /// <summary>
    /// A Unicode script lookup shared by all instances, used by ScriptRunEnumerator.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly UnicodeFunctions unicodeFunctions = UnicodeFunctions.Default;

    public TextShaper()
    {
    }

    [SpecialName]
    public override TextFormattingMode FormattingMode()
    {
        return TextFormattingMode.HarfBuzz;
    }

    /// <summary>
    /// Shapes text from start to start + length one script run at a time. Because start moves past
    /// each finished run, inside the loop it always points at the first character of the current
    /// run.
    /// </summary>
    protected override void PositionGlyphs(TextRunList runs, int start, int length)
    {
        TextContext2 context = aylt().jok();
        TextFont font = context.lyl();
        FontDescriptor2 fontDescriptor = font.GetFontDescriptor();
        // A descriptor with a source takes the base-class path, and no HarfBuzz shaping happens.
        if (fontDescriptor.GetSource() != null)
        {
            base.PositionGlyphs(runs, start, length);
            return;
        }

        bool useScaledAdvances = fontDescriptor.GetFace().__n9183cb5d553adf3ab4ce8f2f();
        Direction direction = context.lyr() == hwq.Ltr ? Direction.LeftToRight : Direction.RightToLeft;
        Language language = context.lyn().aoxh();
        string text = runs.GetText();
        // Counts the glyphs already emitted by earlier runs; the cluster mapping offsets its glyph
        // indexes by this amount.
        int glyphOffset = 0;
        ScriptRunEnumerator scriptRuns = new ScriptRunEnumerator(text, start, length).ToEnumerator();
        try
        {
            while (scriptRuns.MoveNext())
            {
                IndexedValue<Script> current = scriptRuns.Current;
                // Direction, script, language and flags are assigned for each run, because the
                // script differs per run and HarfBuzz's clear-contents call also resets these
                // properties.
                buffer.Direction = direction;
                buffer.Script = current.GetValue();
                buffer.Language = language;
                buffer.Flags = BufferFlags.Default;
                // Only the first run of a call that starts at index 0 gets BeginningOfText; for
                // later runs start has already moved on.
                if (start == 0)
                {
                    buffer.Flags |= BufferFlags.BeginningOfText;
                }

                if (start + current.GetIndex() == text.Length - 1)
                {
                    buffer.Flags |= BufferFlags.EndOfText;
                }

                // When AddUtf16 is given an item offset, HarfBuzz keeps cluster values as absolute
                // indexes into text. This is why the feature ranges and the cluster end index
                // below also use absolute positions.
                buffer.AddUtf16(text, start, current.GetIndex());
                ValueList<Feature> runFeatures = GetFeatures(runs, start, current.GetIndex());
                font.GetHarfBuzzFont().Shape(buffer, runFeatures, null);
                ReadOnlySpan<GlyphInfo> glyphInfos = buffer.GetGlyphInfoSpan();
                ReadOnlySpan<GlyphPosition> glyphPositions = buffer.GetGlyphPositionSpan();
                int glyphCount = glyphInfos.Length;
                aylt().joq(glyphCount);
                aylt().jon(current.GetIndex());
                if (direction == Direction.LeftToRight)
                {
                    for (int i = 0; i < glyphCount; i++)
                    {
                        GlyphInfo glyphInfo = glyphInfos[i];
                        GlyphPosition glyphPosition = glyphPositions[i];
                        int glyphId = (int)glyphInfo.Codepoint;
                        int advance = glyphPosition.XAdvance;
                        // Zero advances, which HarfBuzz typically gives combining marks, stay
                        // zero. Any other advance gets the descriptor's per-glyph scaled
                        // adjustment added, so a shaped 500 with a table entry of 12 becomes 512.
                        if (useScaledAdvances && advance != 0)
                        {
                            advance += fontDescriptor.GetScaledAdvanceTable()[glyphId];
                        }

                        aylt().jor(glyphId, advance, new IntPoint2(glyphPosition.XOffset, glyphPosition.YOffset),
                            (GlyphFlag)(byte)glyphInfo.GlyphFlags);
                    }

                    // The cluster walker is built with the run's absolute end index. When hzw
                    // reports true, the whole run goes to jop at once. Otherwise each character of
                    // a cluster is passed to joo together with the glyph index where that cluster
                    // starts.
                    ForwardClusters clusters = new ForwardClusters(glyphInfos, start + current.GetIndex());
                    if (clusters.hzw())
                    {
                        aylt().jop(text, start, current.GetIndex(), glyphOffset);
                    }
                    else
                    {
                        // glyphIndex continues from earlier runs, while charIndex starts at this
                        // run's first character. charIndex advances by each cluster's aoow() and
                        // glyphIndex by its aoox().
                        int glyphIndex = glyphOffset;
                        int charIndex = start;
                        while (clusters.hzv())
                        {
                            ClusterRun cluster = clusters.GetCurrentCluster();
                            for (int j = 0; j < cluster.aoow(); j++)
                            {
                                aylt().joo(text[charIndex + j], glyphIndex);
                            }

                            glyphIndex += cluster.aoox();
                            charIndex += cluster.aoow();
                        }
                    }
                }
                else
                {
                    // HarfBuzz returns right-to-left output in visual order, so walking it
                    // backwards reports glyphs in logical order, matching the left-to-right
                    // branch.
                    for (int i = glyphInfos.Length - 1; i >= 0; i--)
                    {
                        GlyphInfo glyphInfo = glyphInfos[i];
                        GlyphPosition glyphPosition = glyphPositions[i];
                        int glyphId = (int)glyphInfo.Codepoint;
                        int advance = glyphPosition.XAdvance;
                        // Horizontal offsets are negated for right-to-left output. When an advance
                        // table exists, the gap between the shaped advance and the table advance
                        // is added as well; a shaped 600 against a table value of 550 shifts the
                        // offset by 50.
                        int offsetX = -glyphPosition.XOffset;
                        WidthTable advanceTable = fontDescriptor.GetAdvanceTable();
                        if (advanceTable != null)
                        {
                            offsetX += advance - advanceTable[glyphId];
                        }

                        // The scaled adjustment is applied after the offset correction, so that
                        // correction uses HarfBuzz's own advance.
                        if (useScaledAdvances && advance != 0)
                        {
                            advance += fontDescriptor.GetScaledAdvanceTable()[glyphId];
                        }

                        aylt().jor(glyphId, advance, new IntPoint2(offsetX, glyphPosition.YOffset), (GlyphFlag)(byte)glyphInfo.GlyphFlags);
                    }

                    // The mapping is the same as in the left-to-right branch, except that the
                    // cluster walk starts from the last glyph.
                    ReverseClusters clusters = new ReverseClusters(glyphInfos, start + current.GetIndex());
                    if (clusters.iad())
                    {
                        aylt().jop(text, start, current.GetIndex(), glyphOffset);
                    }
                    else
                    {
                        int glyphIndex = glyphOffset;
                        int charIndex = start;
                        while (clusters.iac())
                        {
                            ClusterRun cluster = clusters.GetCurrentCluster();
                            for (int j = 0; j < cluster.aoow(); j++)
                            {
                                aylt().joo(text[charIndex + j], glyphIndex);
                            }

                            glyphIndex += cluster.aoox();
                            charIndex += cluster.aoow();
                        }
                    }
                }

                // Empties the buffer for the next run. start and glyphOffset then move past this
                // run's characters and glyphs.
                buffer.ClearContents();
                start += current.GetIndex();
                glyphOffset += glyphCount;
            }
        }
        finally
        {
            ((IDisposable)scriptRuns).Dispose();
        }
    }

    /// <summary>
    /// Takes the union of every inked glyph box in font units. The pen position comes from the
    /// run's advances, and each box is moved by its glyph's offset. The union is then scaled and
    /// flipped to y-down.
    /// </summary>
    internal override PreciseRect GetGlyphBounds(GlyphRun4 run)
    {
        TextFont textFont = run.Context.lyl();
        Font font = run.Context.lyl().GetHarfBuzzFont();
        int penX = 0;
        int left = int.MaxValue;
        int bottom = int.MaxValue;
        int right = int.MinValue;
        int top = int.MinValue;
        for (int i = 0; i < run.GetGlyphIds().Count; i++)
        {
            font.TryGetGlyphExtents((uint)run.GetGlyphIds()[i], out var extents);
            // Zero-width glyphs, such as spaces, add no ink and are skipped, but their advance
            // still moves the pen.
            if (extents.Width > 0)
            {
                int glyphLeft = extents.XBearing;
                // HarfBuzz extents are y-up: YBearing is the glyph's top and Height is negative,
                // so top + Height gives its bottom.
                int glyphTop = extents.YBearing;
                int glyphRight = glyphLeft + extents.Width;
                int glyphBottom = glyphTop + extents.Height;
                IntPoint2 offset = run.GetOffsets()[i];
                glyphLeft += penX + offset.GetColumn();
                glyphRight += penX + offset.GetColumn();
                glyphBottom += offset.GetRow();
                glyphTop += offset.GetRow();
                if (glyphLeft < left)
                {
                    left = glyphLeft;
                }

                if (glyphRight > right)
                {
                    right = glyphRight;
                }

                if (glyphBottom < bottom)
                {
                    bottom = glyphBottom;
                }

                if (glyphTop > top)
                {
                    top = glyphTop;
                }
            }

            penX += run.GetAdvanceWidths()[i];
        }

        // Any inked glyph moves all four limits, so this condition is false only when no glyph had
        // ink.
        if (left != int.MaxValue || bottom != int.MaxValue || right != int.MinValue || top != int.MinValue)
        {
            // Example: one glyph with XBearing 10, Width 500, YBearing 700 and Height -720 at pen
            // 0 gives left 10, right 510, top 700 and bottom -20. The rect is therefore (10, -700,
            // 500, 720), times the font scale, before bdxa is applied.
            return textFont.GetFontDescriptor().GetEffectiveFont().bdxa(new PreciseRect(left * textFont.GetScale(), (0 - top) * textFont.GetScale(),
                (right - left) * textFont.GetScale(), (top - bottom) * textFont.GetScale()), default,
                textFont.GetSize());
        }

        return PreciseRect.bgot;
    }

    /// <summary>
    /// Releases the HarfBuzz buffer, then calls joz on the layout state.
    /// </summary>
    public override void Dispose()
    {
        buffer.Dispose();
        aylt().joz();
    }

    /// <summary>
    /// Emits one Feature per setting of each attribute run, covering that run's absolute range with
    /// an exclusive end. For example, runs of 5 and 4 characters starting at index 10 give settings
    /// covering [10,15) and [15,19).
    /// </summary>
    private ValueList<Feature> GetFeatures(TextRunList runs, int start, int length)
    {
        features.bbqk();
        AttributeRunEnumerator attributeRuns = new AttributeRunEnumerator(runs, start, length).ToEnumerator();
        try
        {
            while (attributeRuns.MoveNext())
            {
                IndexedValue<FontCategory2> current = attributeRuns.Current;
                uint featureStart = (uint)start;
                uint featureEnd = featureStart + (uint)current.GetIndex();
                RunEnumerator<dkg> settings = current.GetValue().ahfx();
                try
                {
                    while (settings.MoveNext())
                    {
                        dkg setting = settings.Current;
                        features.bbqf(new Feature((Tag)(uint)setting.akpv(), setting.akpw(), featureStart, featureEnd));
                    }
                }
                finally
                {
                    settings.Dispose();
                }

                start += current.GetIndex();
            }
        }
        finally
        {
            ((IDisposable)attributeRuns).Dispose();
        }

        return features;
    }

    private ref partial struct ForwardClusters
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ReadOnlySpan<GlyphInfo> glyphs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ClusterRun cluster;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        /// <summary>
        /// Starts at the first glyph; end is the absolute index just past the run.
        /// </summary>
        public ForwardClusters(ReadOnlySpan<GlyphInfo> glyphInfos, int endIndex)
        {
            glyphs = glyphInfos;
            end = endIndex;
            cluster = default;
            index = 0;
        }

        public ClusterRun GetCurrentCluster() => cluster;
    }

    private ref partial struct ReverseClusters
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ReadOnlySpan<GlyphInfo> glyphs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ClusterRun cluster;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int index;

        public ReverseClusters(ReadOnlySpan<GlyphInfo> glyphInfos, int endIndex)
        {
            glyphs = glyphInfos;
            end = endIndex;
            cluster = default;
            // Starts at the last glyph, which comes first in logical order for right-to-left
            // output.
            index = glyphs.Length - 1;
        }

        public ClusterRun GetCurrentCluster() => cluster;
    }

    private struct AttributeRunEnumerator : IEnumerable<IndexedValue<FontCategory2>>, System.Collections.IEnumerable, IEnumerator<IndexedValue<FontCategory2>>,
        System.Collections.IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TextRunList runs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IndexedValue<FontCategory2> current;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        /// <summary>
        /// Enumerates the range as maximal stretches of text runs whose rmh() values compare equal,
        /// yielding each stretch's length and value. The struct returns itself as its enumerator.
        /// </summary>
        public AttributeRunEnumerator(TextRunList runs, int start, int length)
        {
            this.runs = runs;
            this.start = start;
            end = start + length;
            current = default;
            position = this.start;
        }

        public AttributeRunEnumerator ToEnumerator() => this;

        public IndexedValue<FontCategory2> Current => current;

        public bool MoveNext()
        {
            if (position >= end)
            {
                current = default;
                return false;
            }

            // The first run always starts a stretch, and later runs join it while rmh() compares
            // equal. For example, runs of 3, 2 and 4 characters with values A, A and B yield (5,
            // A) and then (4, B).
            int runStart = position;
            TextRun3 run = runs.SliceRunAt(position);
            FontCategory2 category = run.nbk().rmh();
            position += run.nbi();
            while (position < end)
            {
                run = runs.SliceRunAt(position);
                if (!run.nbk().rmh().Equals(category))
                {
                    break;
                }

                position += run.nbi();
            }

            current = new IndexedValue<FontCategory2>(position - runStart, category);
            return true;
        }

        IEnumerator<IndexedValue<FontCategory2>> IEnumerable<IndexedValue<FontCategory2>>.GetEnumerator() => this;
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current => current;

        void System.Collections.IEnumerator.Reset()
        {
            current = default;
            position = start;
        }

        void IDisposable.Dispose()
        {
        }
    }

    private struct ScriptRunEnumerator : IEnumerable<IndexedValue<Script>>, System.Collections.IEnumerable, IEnumerator<IndexedValue<Script>>,
        System.Collections.IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string text;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IndexedValue<Script> current;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;

        /// <summary>
        /// Splits the range into runs of a single Unicode script, with Common and Inherited
        /// characters joining the run around them.
        /// </summary>
        public ScriptRunEnumerator(string text, int start, int length)
        {
            this.text = text;
            this.start = start;
            end = start + length;
            current = default;
            position = this.start;
        }

        public ScriptRunEnumerator ToEnumerator() => this;

        public IndexedValue<Script> Current => current;

        public bool MoveNext()
        {
            if (position >= end)
            {
                current = default;
                return false;
            }

            int runStart = position;
            int codePoint;
            int codeUnitCount;
            bool isValid;
            Script script;
            // Skips leading Common or Inherited characters to find the run's real script;
            // undecodable code points count as Inherited. For "123abc", the digits are passed over
            // and 'a' sets the script to Latin.
            do
            {
                codePoint = Utf16Converter.DecodeCodePoint(text, position, out codeUnitCount, out isValid);
                script = (isValid ? unicodeFunctions.GetScript(codePoint) : Script.Inherited);
                position += codeUnitCount;
            }
            while ((script.Equals(Script.Inherited) || script.Equals(Script.Common)) && position < end);

            // Extends the run while characters match its script or are Common or Inherited, so
            // "123abc" becomes one Latin run of 6. In "ab" followed by a Han character, the Han
            // character starts a new run.
            while (position < end)
            {
                codePoint = Utf16Converter.DecodeCodePoint(text, position, out codeUnitCount, out isValid);
                Script nextScript = (isValid ? unicodeFunctions.GetScript(codePoint) : Script.Inherited);
                if (!nextScript.Equals(script) && !nextScript.Equals(Script.Inherited) &&
                    !nextScript.Equals(Script.Common))
                {
                    break;
                }

                position += codeUnitCount;
            }

            // A run whose script is still Inherited, which happens when the range holds no
            // character of a specific script, is reported as Common.
            if (script.Equals(Script.Inherited))
            {
                script = Script.Common;
            }

            // Lengths are counted in UTF-16 code units, so a surrogate pair counts as 2.
            current = new IndexedValue<Script>(position - runStart, script);
            return true;
        }

        IEnumerator<IndexedValue<Script>> IEnumerable<IndexedValue<Script>>.GetEnumerator() => this;
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        object System.Collections.IEnumerator.Current => current;

        void System.Collections.IEnumerator.Reset()
        {
            current = default;
            position = start;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
