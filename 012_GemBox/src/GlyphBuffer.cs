/*
 * Collects the characters and glyphs of successive text runs in shared growing lists. Each run is
 * the slice between charStart/glyphStart and the current list ends. The Add methods append to the
 * current run. CreateRun wraps that slice in a GlyphRun2 and moves both starts forward, so the
 * next Add call begins a new run. The span, sum and shift methods later read or adjust slices by
 * absolute index. The font is interned lazily from the mutable source and cached until AddSource
 * replaces the settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

// <summary>
// Collects characters and glyphs of text runs used in rendering.
// </summary>
internal sealed class GlyphBuffer
{
    /// <summary>
    /// First entry of the current run in chars and charIndices; CreateRun and ShapeText move it to
    /// chars.Count.
    /// </summary>
    private Int32 charStart;
    /// <summary>
    /// First entry of the current run in the four glyph lists; character-to-glyph indices are
    /// stored absolute by adding this value.
    /// </summary>
    private Int32 glyphStart;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LayoutSource font;
    internal readonly Interner resolver = new Interner();
    /// <summary>
    /// chars and charIndices are parallel: one entry per UTF-16 unit, holding the absolute index of
    /// the glyph it maps to.
    /// </summary>
    private readonly ItemList<Char> chars = new ItemList<Char>();
    private readonly ItemList<Int32> charIndices = new ItemList<Int32>();
    /// <summary>
    /// glyphIds, advances, offsets and flags are parallel, with one entry per glyph.
    /// </summary>
    private readonly ItemList<Int32> glyphIds = new ItemList<Int32>();
    private readonly ItemList<Int32> advances = new ItemList<Int32>();
    private readonly ItemList<GlyphPoint> offsets = new ItemList<GlyphPoint>();
    private readonly ItemList<GlyphFlags> flags = new ItemList<GlyphFlags>();
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private LayoutSource source = new LayoutSource();
    public GlyphBuffer()
    {
    }
    #region Properties
    // <summary>
    // Gets the shared font source of the current run.
    // </summary>
    public LayoutSource GetFont()
    {
        // Interning happens once per AddSource, not on every call.
        if (this.font == null)
            this.font = this.resolver.Intern(this.source);
        return this.font;
    }
    // <summary>
    // Summary advance of the current run.
    // </summary>
    internal Double MeasureAdvance()
    {
        // Advances are stored as integers divided by the size ratio (see AddGlyphMetrics), so
        // multiplying restores the size; e.g. advances 500 + 600 with ratio 0.01 give 11.0.
        return this.SumAdvances(this.glyphStart, this.glyphIds.Count - this.glyphStart) * this.GetFont().GetFontSpec().GetSizeRatio();
    }
    #endregion
    public void AddSource(CachedTypeface typeface, DefaultItem item, String text, Double size, ColorSpec color, PaletteEntry palette, Paint paint)
    {
        this.source.Set(typeface, item, text, size, color, palette, paint);
        // Forces the next GetFont to intern the new settings instead of returning the previous
        // run's font.
        this.font = null;
    }
    public void AddSegment(Int32 count)
    {
        this.chars.Reserve(count);
        this.charIndices.Reserve(count);
    }
    public void AddCharacter(Char character, Int32 glyphIndex)
    {
        this.chars.Add(character);
        // glyphIndex is relative to the run; with glyphStart 10 and glyphIndex 2 the stored index
        // is 12.
        this.charIndices.Add(this.glyphStart + glyphIndex);
    }
    public void AddText(String text, Int32 start, Int32 length, Int32 glyphIndex)
    {
        this.chars.Reserve(length);
        this.charIndices.Reserve(length);
        // Converted to absolute once; character i then maps to glyph glyphIndex + i, one glyph per
        // character.
        glyphIndex += this.glyphStart;
        for (Int32 i = 0; i < length; i++)
        {
            this.chars.Add(text[start + i]);
            this.charIndices.Add(glyphIndex + i);
        }
    }
    public void AddGlyphSlot(Int32 count)
    {
        this.glyphIds.Reserve(count);
        this.advances.Reserve(count);
        this.offsets.Reserve(count);
        this.flags.Reserve(count);
    }
    public void AddGlyph(Int32 glyphId, Int32 advance, GlyphPoint offset, GlyphFlags glyphFlags)
    {
        this.glyphIds.Add(glyphId);
        this.advances.Add(advance);
        this.offsets.Add(offset);
        this.flags.Add(glyphFlags);
    }
    /// <summary>
    /// Emits characters and glyphs per code point: a variation selector attaches to the previous
    /// glyph and makes no glyph of its own; other code points make one glyph each, looked up in
    /// charMap.
    /// </summary>
    internal void ProcessCodePoints(String text, Int32 start, Int32 length, CharacterMapEntry charMap, FontNameRecord advanceWidths)
    {
        Int32 glyphIndex = 0;
        Int32 codePoint, glyphId;
        CodePointClassifier.CodePointEnumerator enumerator = new CodePointClassifier.CodePointEnumerator(text, start, length);
        while (enumerator.MoveNext())
        {
            codePoint = enumerator.Current;
            if (!enumerator.GetCurrentIsPair())
            {
                // In this branch the value is cast to one Char and always gets glyph id 0 with
                // advanceWidths[0].
                this.AddCharacter((Char)codePoint, glyphIndex++);
                this.AddGlyph(0, advanceWidths[0], default(GlyphPoint), GlyphFlags.None);
            }
            else if (CodePointClassifier.IsVariationSelector(codePoint))
            {
                // Points at the glyph just emitted; when nothing was emitted yet it uses index 0,
                // which the fallback after the loop guarantees exists.
                this.AddCodePoint(codePoint, glyphIndex > 0 ? glyphIndex - 1 : 0);
            }
            else
            {
                this.AddCodePoint(codePoint, glyphIndex);
                if (enumerator.HasLookahead())
                {
                    this.AddCodePoint(enumerator.GetLookaheadCodePoint(), glyphIndex);
                    // First tries the pair of this code point and its lookahead, then the code
                    // point alone, and falls back to glyph 0.
                    if (!charMap.TryGetValue(codePoint, enumerator.GetLookaheadCodePoint(), out glyphId) && !charMap.TryGetValue(codePoint, out glyphId))
                        glyphId = 0;
                }
                else if (!charMap.TryGetValue(codePoint, out glyphId))
                {
                    glyphId = 0;
                }
                this.AddGlyph(glyphId, advanceWidths[glyphId], default(GlyphPoint), GlyphFlags.None);
                glyphIndex++;
            }
        }
        // Text made only of variation selectors yields characters but no glyph, so glyph 0 is
        // added for their indices to point at.
        if (glyphIndex == 0 && length > 0)
            this.AddGlyph(0, advanceWidths[0], default(GlyphPoint), GlyphFlags.None);
    }
    private void AddCodePoint(Int32 codePoint, Int32 glyphIndex)
    {
        // A code point up to 0xFFFF fits in one Char; larger ones are split into a surrogate pair,
        // both mapped to the same glyph.
        if (codePoint <= 0xFFFF)
        {
            this.AddCharacter((Char)codePoint, glyphIndex);
            return;
        }
        Char highSurrogate, lowSurrogate;
        Utf16Helpers.ToSurrogates(codePoint, out highSurrogate, out lowSurrogate);
        this.AddCharacter(highSurrogate, glyphIndex);
        this.AddCharacter(lowSurrogate, glyphIndex);
    }
    public void AddCharMap(IList<Char> characters, IList<UInt16> clusterMap)
    {
        this.chars.AddRange(characters);
        // Each cluster-map entry is a run-relative glyph index; without a map, character i is
        // assumed to map to glyph i.
        if (clusterMap != null)
        {
            Int32 count = clusterMap.Count;
            this.charIndices.Reserve(count);
            for (Int32 i = 0; i < count; i++)
                this.charIndices.Add(this.glyphStart + clusterMap[i]);
            return;
        }
        Int32 charCount = characters.Count;
        this.charIndices.Reserve(charCount);
        for (Int32 i = this.glyphStart, end = this.glyphStart + charCount; i < end; i++)
            this.charIndices.Add(i);
    }
    public void AddGlyphMetrics(IList<UInt16> glyphIndices, IList<Double> advanceWidths, IList<System.Windows.Point> glyphOffsets)
    {
        Int32 count = glyphIndices.Count;
        this.glyphIds.Reserve(count);
        for (Int32 i = 0; i < count; i++)
            this.glyphIds.Add(glyphIndices[i]);
        // Dividing by the size ratio stores metrics in size-independent integers; e.g. advance
        // 12.0 at ratio 0.012 becomes 1000.
        Double scale = 1d / this.GetFont().GetFontSpec().GetSizeRatio();
        this.advances.Reserve(count);
        for (Int32 i = 0; i < count; i++)
            this.advances.Add(MathExtensions.RoundToInt(advanceWidths[i] * scale));
        this.offsets.Reserve(count);
        if (glyphOffsets != null && glyphOffsets.Count > 0)
        {
            for (Int32 i = 0; i < count; i++)
            {
                System.Windows.Point offset = glyphOffsets[i];
                this.offsets.Add(new GlyphPoint(MathExtensions.RoundToInt(offset.X * scale), MathExtensions.RoundToInt(offset.Y * scale)));
            }
        }
        else
        {
            // No offsets supplied, so every glyph gets a default offset.
            this.offsets.AddDefault(count);
        }
        this.flags.Reserve(count);
        this.flags.AddDefault(count);
    }
    public GlyphRun2 CreateRun()
    {
        // The run only records start and length and keeps this buffer, so it reads the shared
        // lists rather than copies.
        GlyphRun2 run = new GlyphRun2(this.GetFont(), this.charStart, this.chars.Count - this.charStart, this.glyphStart, this.glyphIds.Count - this.glyphStart, this);
        this.charStart = this.chars.Count;
        this.glyphStart = this.glyphIds.Count;
        return run;
    }
    internal Int32 GetGlyphCount()
    {
        return this.glyphIds.Count - this.glyphStart;
    }
    internal GlyphRun2 ShapeText(String text, FontSpec fontSpec, PaletteEntry palette, Paint paint, ColorSpec color)
    {
        // Clears only the glyph lists; chars keep earlier entries, so the new run's characters
        // begin at charStart while its glyphs begin at 0.
        this.glyphIds.Clear();
        this.glyphStart = 0;
        this.advances.Clear();
        this.offsets.Clear();
        this.flags.Clear();
        FontDescriptor2 descriptor = fontSpec.GetDescriptor();
        CharacterMapEntry charMap = descriptor.GetCharacterMap();
        FontNameRecord advanceWidths = descriptor.GetAdvanceWidths();
        // One character per UTF-16 unit and at most one glyph per unit, so text.Length covers
        // both.
        this.AddSegment(text.Length);
        this.AddGlyphSlot(text.Length);
        this.ProcessCodePoints(text, 0, text.Length, charMap, advanceWidths);
        this.source.Set(fontSpec, color, palette, paint);
        GlyphRun2 run = new GlyphRun2(this.source, this.charStart, this.chars.Count - this.charStart, 0, this.glyphIds.Count, this);
        this.charStart = this.chars.Count;
        return run;
    }
    internal ArrayHelper<Char> GetCharSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<Char>(this.chars, start, length);
    }
    internal ArrayHelper<Int32> GetCharIndexSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<Int32>(this.charIndices, start, length);
    }
    internal ArrayHelper<Int32> GetGlyphIdSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<Int32>(this.glyphIds, start, length);
    }
    internal ArrayHelper<Int32> GetAdvanceSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<Int32>(this.advances, start, length);
    }
    internal ArrayHelper<GlyphPoint> GetOffsetSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<GlyphPoint>(this.offsets, start, length);
    }
    internal ArrayHelper<GlyphFlags> GetFlagSpan(Int32 start, Int32 length)
    {
        return new ArrayHelper<GlyphFlags>(this.flags, start, length);
    }
    /// <summary>
    /// start is an absolute index; the result is in the stored integer units, not scaled by size.
    /// </summary>
    internal Int32 SumAdvances(Int32 start, Int32 length)
    {
        Int32 sum = 0;
        for (Int32 i = 0; i < length; i++)
            sum += this.advances[start + i];
        return sum;
    }
    internal void AddAdvances(Int32 start, Int32 length, Int32 delta)
    {
        for (Int32 i = 0; i < length; i++)
            this.advances[start + i] += delta;
    }
    internal Boolean TryExtendLastAdvance(Int32 delta)
    {
        Int32 last = this.advances.Count - 1;
        // Changes only a glyph of the current run and never makes an advance negative; e.g. 300
        // with delta -400 returns false and leaves it at 300.
        if (last >= this.glyphStart)
        {
            Int32 advance = this.advances[last] + delta;
            if (advance >= 0)
            {
                this.advances[last] = advance;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Adds the deltas to each offset in the absolute range in place.
    /// </summary>
    internal void ShiftOffsets(Int32 start, Int32 length, Int32 deltaX, Int32 deltaY)
    {
        for (Int32 i = 0; i < length; i++)
        {
            GlyphPoint offset = this.offsets[start + i];
            this.offsets[start + i] = new GlyphPoint(offset.GetX() + deltaX, offset.GetY() + deltaY);
        }
    }
}
