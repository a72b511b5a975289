/*
 * Holds one laid-out line: its span in the paragraph text, its vertical metrics, and an array of
 * glyph entries whose positions the line itself rewrites. ReverseRunPositions lays the glyphs out
 * left to right in visual order, and Align shifts them for right, center or justified alignment.
 * ComputeBounds stores how far glyph ink overhangs the line box, and Draw renders glyph runs
 * against the baseline, then underlines and strikethroughs that are built on first use.
 * ReverseRunPositions and Align both walk the glyphs through RunOrderEnumerator, which turns
 * logical order into visual order for mixed-direction text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

// A single laid-out line of glyphs.
internal sealed class TextLine : LineLayout, IEnumerable<Glyph>
{
    /// <summary>
    /// Entries are replaced in place by ReverseRunPositions and OffsetGlyph, so glyph positions
    /// change after construction even though the array reference is readonly.
    /// </summary>
    private readonly Glyph[] glyphs;
    /// <summary>
    /// runs and elements are only handed out by index through LineLayout.GetRun and
    /// LineLayout.GetElement.
    /// </summary>
    private readonly TextRun4[] runs;
    private readonly ElementLocator[] elements;
    /// <summary>
    /// Both arrays stay null until HasDecorations or a Draw method first builds them; after that
    /// the cached arrays are reused.
    /// </summary>
    private UnderlineDecoration[] underlines;
    private UnderlineDecoration[] strikethroughs;
    private readonly int startIndex;
    private readonly int length;
    /// <summary>
    /// Characters at the line end that justification leaves out: Align counts and widens spaces
    /// only up to StartIndex + Length - TrailingLength.
    /// </summary>
    private readonly int trailingLength;
    private readonly int lineIndex;
    private double width;
    private readonly double ascent;
    private readonly double descent;
    private readonly double leading;
    private readonly double height;
    private readonly double baseline;
    /// <summary>
    /// Set from the constructor argument, then replaced by ComputeBounds with overhang distances
    /// when any glyph has non-empty bounds.
    /// </summary>
    private BoundingBox6 bounds;
    private readonly LayoutSettings3 paragraphProperties;

    internal TextLine(int startIndex, int length, int trailingLength, int lineIndex, double width, double ascent, double descent, double leading, double height, double baseline, BoundingBox6 bounds, LayoutSettings3 paragraphProperties, Glyph[] glyphs, TextRun4[] runs, ElementLocator[] elements)
    {
        this.startIndex = startIndex;
        this.length = length;
        this.trailingLength = trailingLength;
        this.lineIndex = lineIndex;
        SetWidth(width);
        this.ascent = ascent;
        this.descent = descent;
        this.leading = leading;
        this.height = height;
        this.baseline = baseline;
        SetBounds(bounds);
        this.paragraphProperties = paragraphProperties;
        this.glyphs = glyphs;
        this.runs = runs;
        this.elements = elements;
    }

    public int StartIndex()
    {
        return startIndex;
    }

    public int Length()
    {
        return length;
    }

    public int TrailingLength()
    {
        return trailingLength;
    }

    public int LineIndex()
    {
        return lineIndex;
    }

    public double Width()
    {
        return width;
    }

    private void SetWidth(double value)
    {
        width = value;
    }

    public double Ascent()
    {
        return ascent;
    }

    public double Descent()
    {
        return descent;
    }

    public double Leading()
    {
        return leading;
    }

    public double Height()
    {
        return height;
    }

    public double Baseline()
    {
        return baseline;
    }

    public BoundingBox6 Bounds()
    {
        return bounds;
    }

    private void SetBounds(BoundingBox6 value)
    {
        bounds = value;
    }

    public LayoutSettings3 GetParagraphProperties()
    {
        return paragraphProperties;
    }

    /// <summary>
    /// Counts glyph entries, not entries of the runs array.
    /// </summary>
    public int RunCount()
    {
        return glyphs.Length;
    }

    public Glyph this[int index]
    {
        get { return glyphs[index]; }
    }

    /// <summary>
    /// Builds and caches both decoration arrays on the first call, then reports whether either one
    /// is non-empty.
    /// </summary>
    public bool HasDecorations()
    {
        if (underlines == null)
            underlines = DecorationFactory.CreateUnderlines(this);
        if (strikethroughs == null)
            strikethroughs = DecorationFactory.CreateStrikethroughs(this);
        return underlines.Length != 0 || strikethroughs.Length != 0;
    }

    public override string ToString()
    {
        // The substring includes any trailing characters, since Length is used as it is.
        return GetParagraphProperties().GetText().Substring(StartIndex(), Length());
    }

    /// <summary>
    /// Walks the glyphs in visual order with a running x. An LTR glyph takes x as its position
    /// before its run width is added; an RTL glyph takes x after, so its position marks its right
    /// edge. For example, an LTR glyph of width 10 followed by an RTL glyph of width 20 gets x = 0
    /// and x = 30. Y positions are kept.
    /// </summary>
    internal void ReverseRunPositions()
    {
        double x = 0d;
        foreach (int index in GetRunOrder())
        {
            Glyph glyph = glyphs[index];
            bool leftToRight = glyph.GetDirection() == BidiDirection.LeftToRight;
            if (leftToRight)
                glyphs[index] = new Glyph(glyph.GetTextIndex(), glyph.GetTextLength(), glyph.GetKind(), PolygonGeometry2.CreateVector(x, glyph.GetPosition().Y), glyph.GetFont(), glyph.GetFontSize());
            x += glyph.GetRun().GetWidth();
            if (!leftToRight)
                glyphs[index] = new Glyph(glyph.GetTextIndex(), glyph.GetTextLength(), glyph.GetKind(), PolygonGeometry2.CreateVector(x, glyph.GetPosition().Y), glyph.GetFont(), glyph.GetFontSize());
        }
    }

    internal void Align(double availableWidth)
    {
        TextAlignment alignment = GetParagraphProperties().GetFormat().GetAlignment();
        BidiDirection direction = GetParagraphProperties().GetFormat().GetDirection();
        // In a right-to-left paragraph Left and Right swap, so a Left-aligned RTL line is shifted
        // right by the whole extra width while a Right-aligned one stays where it is.
        if (direction == BidiDirection.RightToLeft)
        {
            if (alignment == TextAlignment.Left)
                alignment = TextAlignment.Right;
            else if (alignment == TextAlignment.Right)
                alignment = TextAlignment.Left;
        }

        // A justified line that ends at the end of the paragraph text is not stretched. It falls
        // back to Left for LTR or Right for RTL, and because the RTL fallback comes after the swap
        // above, it shifts the line right.
        if (alignment == TextAlignment.Justify && StartIndex() + Length() == GetParagraphProperties().GetText().Length)
            alignment = direction == BidiDirection.LeftToRight ? TextAlignment.Left : TextAlignment.Right;

        if (alignment == TextAlignment.Left)
            return;

        // Extra is the free space on the line; zero means there is nothing to move or spread.
        double extra = availableWidth - Width();
        if (extra == 0d)
            return;

        if (alignment == TextAlignment.Justify)
        {
            string text = GetParagraphProperties().GetText();
            // Whitespace is counted by code point up to end, stepping by charCount so a surrogate
            // pair is read once; invalid sequences are never counted, and a line with no
            // whitespace is left untouched.
            int end = StartIndex() + Length() - TrailingLength();

            int spaceCount = 0;
            int charIndex = StartIndex();
            while (charIndex < end)
            {
                int charCount;
                bool isValid;
                int codePoint = Utf16Helper.ReadCodePoint(text, charIndex, out charCount, out isValid);
                if (isValid && TextCharacters.IsWhiteSpaceCodePoint(codePoint))
                    spaceCount++;
                charIndex += charCount;
            }

            if (spaceCount == 0)
                return;

            // Each counted space gets an equal share: 12 units over 3 spaces adds 4 to each.
            double spaceExtra = extra / spaceCount;
            double offset = 0d;
            // offset gathers the added space in visual order. An LTR glyph moves by the offset
            // gathered before it, and an RTL glyph by the offset that includes its own widened
            // spaces, matching the edges set by ReverseRunPositions.
            foreach (int index in GetRunOrder())
            {
                Glyph glyph = glyphs[index];
                bool leftToRight = glyph.GetDirection() == BidiDirection.LeftToRight;
                if (leftToRight)
                    OffsetGlyph(index, PolygonGeometry2.CreateVector(offset, 0f));

                if (glyph.GetKind() == GlyphKind.Glyphs)
                {
                    TextRun4 run = glyph.GetRun();
                    int textIndex = glyph.GetTextIndex();
                    int clusterIndex = 0;
                    // Whitespace clusters of the run are widened with SetAdvance until end is
                    // reached, so trailing characters get no extra advance; textIndex moves by
                    // each pair's first value and clusterIndex by its second.
                    foreach (IntPair cluster in run.GetRunEnumerator())
                    {
                        if (textIndex >= end)
                            break;

                        int charCount;
                        bool isValid;
                        int codePoint = Utf16Helper.ReadCodePoint(text, textIndex, out charCount, out isValid);
                        if (isValid && TextCharacters.IsWhiteSpaceCodePoint(codePoint))
                        {
                            run.SetAdvance(clusterIndex, 1, spaceExtra);
                            offset += spaceExtra;
                        }
                        textIndex += cluster.GetFirst();
                        clusterIndex += cluster.GetSecond();
                    }
                }

                if (!leftToRight)
                    OffsetGlyph(index, PolygonGeometry2.CreateVector(offset, 0f));
            }

            // After justification the line spans the full available width.
            SetWidth(availableWidth);
            return;
        }

        // Right moves every glyph by the whole extra width; any other alignment that reaches here
        // moves it by half. With 100 available and a width of 80, Right gives 20 and center gives
        // 10.
        Vector2 shift = PolygonGeometry2.CreateVector(extra / (alignment == TextAlignment.Right ? 1 : 2), 0f);
        for (int i = 0; i < glyphs.Length; i++)
            OffsetGlyph(i, shift);
    }

    /// <summary>
    /// Unions the bounds of every non-empty glyph after offsetting each by the glyph's position.
    /// Text runs are measured by the measurer, embedded objects supply their owner's bounds, and
    /// any other kind throws. If the union stays empty, the stored bounds are left as they were.
    /// </summary>
    internal void ComputeBounds(TextMeasurer measurer)
    {
        Bounds glyphBounds;
        Bounds total = global::Bounds.Empty;
        for (int i = 0; i < glyphs.Length; i++)
        {
            Glyph glyph = glyphs[i];
            switch (glyph.GetKind())
            {
                case GlyphKind.Glyphs:
                    glyphBounds = measurer.CreateRenderer(glyph.GetRun());
                    break;
                case GlyphKind.EmbeddedObject:
                    glyphBounds = glyph.GetElement().GetOwner().GetBounds(glyph.GetDirection() == BidiDirection.RightToLeft);
                    break;
                default:
                    throw new NotSupportedException();
            }

            if (!glyphBounds.IsEmpty())
            {
                glyphBounds.Offset(glyph.GetPosition().X, glyph.GetPosition().Y);
                if (total.IsEmpty())
                    total = glyphBounds;
                else
                    total = total.Union(glyphBounds);
            }
        }

        if (!total.IsEmpty())
        {
            // Each stored value is a difference between the line box and the ink union, positive
            // where ink lies outside the box: left and top subtract the union's edge from the
            // box's, and right and bottom subtract the box's edge from the union's. A union left
            // of -2 against a box left of 0 gives 2.
            Bounds lineBox = new Bounds(0d, -Baseline(), Width(), Height());
            SetBounds(new BoundingBox6(lineBox.GetLeft() - total.GetLeft(), lineBox.GetTop() - total.GetTop(), total.GetRight() - lineBox.GetRight(), total.GetBottom() - lineBox.GetBottom()));
        }
    }

    internal void Draw(DrawingContextBase context, Vector2 origin)
    {
        // Glyph positions are relative to the line's left edge and baseline, so each is moved by
        // origin.X and origin.Y + Baseline; embedded objects are not drawn here, and decorations
        // follow, drawn with the unshifted origin.
        double baselineY = origin.Y + Baseline();
        for (int i = 0; i < glyphs.Length; i++)
        {
            Glyph glyph = glyphs[i];
            Vector2 position = glyph.GetPosition();
            MatrixExtensions.Offset(ref position, origin.X, (float)baselineY);
            if (glyph.GetKind() == GlyphKind.Glyphs)
                context.DrawGlyphRun(glyph.GetRun(), position);
        }
        DrawDecorations(context, origin);
    }

    internal void DrawDecorations(DrawingContextBase context, Vector2 origin)
    {
        DrawUnderlines(context, origin);
        DrawStrikethroughs(context, origin);
    }

    private void DrawUnderlines(DrawingContextBase context, Vector2 origin)
    {
        if (underlines == null)
            underlines = DecorationFactory.CreateUnderlines(this);
        for (int i = 0; i < underlines.Length; i++)
            underlines[i].Draw(context, origin);
    }

    private void DrawStrikethroughs(DrawingContextBase context, Vector2 origin)
    {
        if (strikethroughs == null)
            strikethroughs = DecorationFactory.CreateStrikethroughs(this);
        for (int i = 0; i < strikethroughs.Length; i++)
            strikethroughs[i].Draw(context, origin);
    }

    /// <summary>
    /// Builds a new Glyph at the moved position, with the other constructor values read back from
    /// the old entry.
    /// </summary>
    private void OffsetGlyph(int index, Vector2 offset)
    {
        Glyph glyph = glyphs[index];
        glyphs[index] = new Glyph(glyph.GetTextIndex(), glyph.GetTextLength(), glyph.GetKind(), glyph.GetPosition() + offset, glyph.GetFont(), glyph.GetFontSize());
    }

    /// <summary>
    /// Returns a fresh enumerator on each call, so every foreach starts from the first visual
    /// glyph.
    /// </summary>
    internal RunOrderEnumerator GetRunOrder()
    {
        return new RunOrderEnumerator(this);
    }

    /// <summary>
    /// Enumerates the glyph array in logical order; both IEnumerable implementations return it.
    /// </summary>
    public FeatureEnumerator<Glyph> GetRunSpan()
    {
        return new FeatureEnumerator<Glyph>(glyphs, glyphs.Length);
    }

    IEnumerator<Glyph> IEnumerable<Glyph>.GetEnumerator()
    {
        return GetRunSpan();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetRunSpan();
    }

    TextLine LineLayout.GetLine()
    {
        return this;
    }

    TextRun4 LineLayout.GetRun(int index)
    {
        return runs[index];
    }

    ElementLocator LineLayout.GetElement(int index)
    {
        return elements[index];
    }

    // Enumerates glyph indices in visual order, reversing runs of opposite direction.
    internal struct RunOrderEnumerator : IEnumerable<int>, IEnumerator<int>
    {
        /// <summary>
        /// The paragraph direction chooses the walk: from index 0 upward for LTR, from the last
        /// index downward for RTL.
        /// </summary>
        private readonly BidiDirection direction;
        private readonly Glyph[] glyphs;
        private int current;
        /// <summary>
        /// position is the next logical index to visit, runLength is the size of the
        /// opposite-direction run being emitted (0 when none), and cursor is the next index inside
        /// that run.
        /// </summary>
        private int position;
        private int runLength;
        private int cursor;

        internal RunOrderEnumerator(TextLine line)
        {
            direction = line.GetParagraphProperties().GetFormat().GetDirection();
            glyphs = line.glyphs;
            current = -1;
            runLength = 0;
            position = direction == BidiDirection.LeftToRight ? 0 : glyphs.Length - 1;
            cursor = position;
        }

        /// <summary>
        /// Returns a copy of the struct, and foreach iterates that copy, so the original keeps its
        /// state.
        /// </summary>
        public RunOrderEnumerator GetEnumerator()
        {
            return this;
        }

        public int Current
        {
            get { return current; }
        }

        /// <summary>
        /// In an LTR paragraph with directions L R R R L, indices come out as 0, 3, 2, 1, 4. A run
        /// of two or more RTL glyphs is emitted from its last index back to its first, and then
        /// position jumps past it; a run of one is emitted as it is.
        /// </summary>
        public bool MoveNext()
        {
            if (direction == BidiDirection.LeftToRight)
            {
                // current goes back to -1 at the end, as it is before the first MoveNext; an empty
                // glyph array ends at once.
                if (position >= glyphs.Length)
                {
                    current = -1;
                    return false;
                }
                if (runLength == 0)
                {
                    current = position;
                    if (glyphs[current].GetDirection() == BidiDirection.LeftToRight)
                    {
                        position++;
                    }
                    else
                    {
                        runLength = 1;
                        for (int i = position + 1; i < glyphs.Length && glyphs[i].GetDirection() == BidiDirection.RightToLeft; i++)
                            runLength++;
                        if (runLength == 1)
                        {
                            runLength = 0;
                            position++;
                        }
                        else
                        {
                            cursor = position + runLength - 1;
                            current = cursor;
                            cursor--;
                        }
                    }
                }
                else
                {
                    current = cursor;
                    if (cursor == position)
                    {
                        position += runLength;
                        runLength = 0;
                    }
                    else
                    {
                        cursor--;
                    }
                }
            }
            else
            {
                // This branch mirrors the LTR walk from the end: directions R L L R give 3, 1, 2,
                // 0, with LTR runs emitted in ascending order.
                if (position < 0)
                {
                    current = -1;
                    return false;
                }
                if (runLength == 0)
                {
                    current = position;
                    if (glyphs[current].GetDirection() == BidiDirection.RightToLeft)
                    {
                        position--;
                    }
                    else
                    {
                        runLength = 1;
                        for (int i = position - 1; i >= 0 && glyphs[i].GetDirection() == BidiDirection.LeftToRight; i--)
                            runLength++;
                        if (runLength == 1)
                        {
                            runLength = 0;
                            position--;
                        }
                        else
                        {
                            cursor = position - runLength + 1;
                            current = cursor;
                            cursor++;
                        }
                    }
                }
                else
                {
                    current = cursor;
                    if (cursor == position)
                    {
                        position -= runLength;
                        runLength = 0;
                    }
                    else
                    {
                        cursor++;
                    }
                }
            }
            return true;
        }

        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }

        object IEnumerator.Current
        {
            get { return current; }
        }

        /// <summary>
        /// Restores the constructor state so the walk can start over.
        /// </summary>
        void IEnumerator.Reset()
        {
            current = -1;
            runLength = 0;
            position = direction == BidiDirection.LeftToRight ? 0 : glyphs.Length - 1;
            cursor = position;
        }

        void IDisposable.Dispose()
        {
        }
    }
}
