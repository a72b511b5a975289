/*
 * Lays out a block of formatted text for rendering. Text and formatting are collected in a
 * ParagraphBuilder. GetMeasure builds the paragraph once and caches it, and GetLines passes that
 * result through a lazily created TextMeasurer to split it into TextLine objects, kept in a
 * LineCollection that caches width, height and bounds. Setters that change text or formatting
 * clear both caches, while wrap, formatting mode and tab settings affect only measuring and clear
 * only the line cache. After Dispose, any path that needs the measurer throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

internal sealed class TextLayout : IDisposable, IRenderable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    readonly ParagraphBuilder format;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    StrokeSettings fillBrush;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    StrokeSettings figureBrush;
    /// <summary>
    /// Used by GetTabSpace whenever no explicit tab stops are set.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double defaultTabWidth;
    /// <summary>
    /// Values are chosen per line index, with the last value reused for later lines.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    double[] tabSpaces;

    // Lazily initialized:
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    TextMeasurer measureWithFontSubstitution;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool wordWrap;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    bool disposed;

    // Build & Measure caches:
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    LayoutSettings3 measureBuildResult;
    /// <summary>
    /// Null means stale; GetLines rebuilds the collection on next use.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    LineCollection lines;

    public TextLayout()
    {
        // Defaults: a font named by a resource string, size 12, the culture from cbzj, the default
        // ColorValue4 at opacity 1.0, left-to-right direction, left alignment and zero for the two
        // trailing values.
        var builder = new ParagraphBuilder();
        var font = new FontDescriptor3(ResourceStrings.GetString(-1865300480));
        double size = 12.0;
        var culture = CultureKey.cbzj();
        ColorValue4 color = default;
        format = builder.ApplyFormats(font, size, culture, color.ToPaintColor(1.0, null, 0.0), FeatureSet.asea, null, null, BidiDirection.LeftToRight, TextAlignment.Left, 0.0, 0.0);
    }

    internal bool IsWordWrap()
    {
        return wordWrap;
    }

    internal void SetWordWrap(bool value)
    {
        // The method acts only on a real change. An existing measurer gets the new flag directly;
        // one created later picks it up in GetMeasureWithFontSubstitution. Only lines are cleared
        // because the built paragraph does not depend on wrapping.
        if (value != wordWrap)
        {
            wordWrap = value;
            measureWithFontSubstitution?.SetEnabled(value);
            lines = null;
        }
    }

    public TextShaperKind GetFormattingMode()
    {
        return (TextShaperKind)GetMeasureWithFontSubstitution().GetMode();
    }

    public void SetFormattingMode(TextShaperKind value)
    {
        if (disposed)
            throw new ObjectDisposedException(ResourceStrings.GetString(-1864706155));

        // Replaces the measurer with one of the requested mode, converted between the two enums by
        // numeric value. The previous measurer is disposed and the wrap flag is carried over.
        measureWithFontSubstitution?.Dispose();
        measureWithFontSubstitution = TextMeasurer.Create((GemBox.Drawing.Text.Formatting.TextFormattingMode)value, this, double.NaN);
        measureWithFontSubstitution.SetEnabled(wordWrap);
        lines = null;
    }

    public double GetDefaultTab()
    {
        return defaultTabWidth;
    }

    public void SetDefaultTab(double value)
    {
        // The negated comparison rejects NaN as well as negative values.
        if (!(value >= 0))
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706162), value, ResourceStrings.GetString(-1864961970));

        defaultTabWidth = value;
        // Setting a default width discards any explicit tab stops, so GetTabSpace falls back to
        // this value.
        tabSpaces = null;
        lines = null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public double[] TabStops
    {
        get
        {
            // Hands out a copy of the stops, or null when none are set.
            return (double[])tabSpaces?.Clone();
        }

        [param: DisallowNull]
        set
        {
            // Both null and empty arrays throw ArgumentNullException.
            if (value == null || value.Length == 0)
                throw new ArgumentNullException(ResourceStrings.GetString(-1864706061));

            tabSpaces = value;
            lines = null;
        }
    }

    double GetTabSpace(int charIndex)
    {
        return tabSpaces != null ? tabSpaces[Math.Min(charIndex, tabSpaces.Length - 1)] : defaultTabWidth;
    }

    public ParagraphAlignment GetAlignment()
    {
        return (ParagraphAlignment)format.GetCharacterFormat().bjzp();
    }

    public void SetAlignment(ParagraphAlignment value)
    {
        // ParagraphAlignment and TextAlignment are cast to each other by numeric value.
        format.SetTextDecoration((TextAlignment)value);
        measureBuildResult = null;
        lines = null;
    }

    public double GetCharSpacing()
    {
        return format.GetCharacterFormat().bjzt();
    }

    public void SetCharSpacing(double value)
    {
        // The negated comparison rejects NaN and negative spacing.
        if (!(value >= 0))
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706056), value, ResourceStrings.GetString(-1864961970));

        format.SetCharacterSpacing(value);
        measureBuildResult = null;
        lines = null;
    }

    internal BidiDirection GetTextDirection()
    {
        return format.GetCharacterFormat().bjzn();
    }

    internal void SetTextDirection(BidiDirection value)
    {
        format.SetTextEffect(value);
        measureBuildResult = null;
        lines = null;
    }

    internal void SetRightToLeft()
    {
        SetTextDirection(BidiDirection.RightToLeft);
    }

    public EffectCollection GetSize()
    {
        return new EffectCollection(GetFontSize(), GetFontFamily());
    }

    public void SetSize(EffectCollection value)
    {
        // The family is applied before the size; each setter clears caches only if its own value
        // changes.
        ArgumentValidator.NotNull(value, ResourceStrings.GetString(-1865273197));

        SetFontFamily(value.azka());
        SetFontSize(value.azkb());
    }

    public FontDescriptor3 GetFontFamily()
    {
        return (FontDescriptor3)format.GetParagraphFormat().bcov();
    }

    public void SetFontFamily(FontDescriptor3 value)
    {
        // The comparison is by reference, so an equal but distinct FontDescriptor3 still counts as
        // a change. A null value throws once it differs from the current font.
        if (!ReferenceEquals(value, GetFontFamily()))
        {
            format.SetFontFamily(value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864706067)), true);
            measureBuildResult = null;
            lines = null;
        }
    }

    public double GetFontSize()
    {
        return format.GetParagraphFormat().bcox();
    }

    public void SetFontSize(double value)
    {
        // Validation runs only when the value differs from the current size, so reassigning the
        // current size is a no-op.
        if (value != GetFontSize())
        {
            if (!(NumericObject.ValidateNumber(value) > 0.0))
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706094), value, ResourceStrings.GetString(-1864707689));

            format.SetLeftIndent(value, true);
            measureBuildResult = null;
            lines = null;
        }
    }

    public alx GetFontStyle()
    {
        return (alx)format.GetParagraphFormat().bcov().__nf40b5f03c9dab0384841efe0();
    }

    public void SetFontStyle(alx value)
    {
        // Style, weight, decoration and the other font aspects all derive a new descriptor from
        // the current one and route it through SetFontFamily, so cache clearing happens in one
        // place.
        SetFontFamily(GetFontFamily().WithName(value ?? throw new ArgumentNullException(ResourceStrings.GetString(-1864706105))));
    }

    public djb GetFontColor()
    {
        return GetFontFamily().GetWeight();
    }

    public void SetFontColor(djb value)
    {
        SetFontFamily(GetFontFamily().WithWeight(value));
    }

    public ijz GetHighlight()
    {
        return GetFontFamily().GetStyle();
    }

    public void SetHighlight(ijz value)
    {
        SetFontFamily(GetFontFamily().WithStyle(value));
    }

    public bod GetFontEffect()
    {
        return GetFontFamily().GetDecoration();
    }

    public void SetFontEffect(bod value)
    {
        SetFontFamily(GetFontFamily().WithDecoration(value));
    }

    public CaseInsensitiveName GetLocale()
    {
        return new CaseInsensitiveName(format.GetParagraphFormat().bcoz().cbzl());
    }

    public void SetLocale(CaseInsensitiveName value)
    {
        format.SetAlignment(CultureKey.cbzn(value.ToString()), true);
        measureBuildResult = null;
        lines = null;
    }

    public double GetOpacity()
    {
        return format.GetParagraphFormat().bcpb().aykf();
    }

    public void SetOpacity(double value)
    {
        // The current color is read first so that aykq can produce it with only the opacity
        // replaced.
        var color = format.GetParagraphFormat().bcpb();

        // Accepts the closed range 0 to 1; NaN fails both comparisons and is rejected.
        if (!(value >= 0) || !(value <= 1))
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706100), value, StringFormatter.amem(0, 1));

        format.SetLineHeight(color.aykq(value), true);
        measureBuildResult = null;
        lines = null;
    }

    public ColorValue4 GetBrush()
    {
        Operand profile;
        return TypeConversions.ToColorWithProfile(format.GetParagraphFormat().bcpb(), out profile);
    }

    public void SetBrush(ColorValue4 value)
    {
        // Colors whose color space fails this check are rejected before any state changes.
        if (!value.GetColorSpace().__n93a1e5758468c4f47c6e2f4a())
            throw new ArgumentException(ResourceStrings.GetString(-1864704112));

        // The current opacity is kept by passing GetOpacity() into the new paint color.
        format.SetLineHeight(value.ToPaintColor(GetOpacity(), null, 0.0), true);
        measureBuildResult = null;
        lines = null;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public StrokeSettings Fill
    {
        get
        {
            return fillBrush;
        }

        set
        {
            fillBrush = value;
            // A null value clears the pen; otherwise a pen is created from the settings with this
            // layout.
            format.SetForeground(value?.CreatePen(this), true);
            measureBuildResult = null;
            lines = null;
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public StrokeSettings Outline
    {
        get
        {
            return figureBrush;
        }

        set
        {
            figureBrush = value;
            // Works like Fill, but the pen goes through SetHighlight.
            format.SetHighlight(value?.CreatePen(this), true);
            measureBuildResult = null;
            lines = null;
        }
    }

    internal FeatureSet GetFontFeatures()
    {
        return format.GetParagraphFormat().bcpd();
    }

    internal void SetFontFeatures(FeatureSet value)
    {
        format.SetBorder(value, true);
        measureBuildResult = null;
        lines = null;
    }

    internal void SetDiscretionaryLigatures()
    {
        SetFontFeatures(new FeatureSet(new[] { new FeatureSetting(OpenTypeFeature.dlig) }));
    }

    internal void SetNoKerning()
    {
        // A kern value of 0 switches OpenType kerning off, while dlig above is switched on with
        // its default value.
        SetFontFeatures(new FeatureSet(new[] { new FeatureSetting(OpenTypeFeature.kern, 0U) }));
    }

    TextMeasurer GetMeasureWithFontSubstitution()
    {
        // Throws after disposal, even if no measurer was ever created.
        if (disposed)
            throw new ObjectDisposedException(ResourceStrings.GetString(-1864706155));

        if (measureWithFontSubstitution == null)
        {
            // The first measurer uses the fallback variant in the Default mode. SetFormattingMode
            // replaces it with a mode-specific one.
            measureWithFontSubstitution = TextMeasurer.CreateFallback(this, false, double.NaN, GemBox.Drawing.Text.Formatting.TextFormattingMode.Default);
            measureWithFontSubstitution.SetEnabled(wordWrap);
        }

        return measureWithFontSubstitution;
    }

    internal LayoutSettings3 GetMeasure()
    {
        // Builds the paragraph once and reuses the result until a formatting or text change clears
        // it.
        return measureBuildResult ?? (measureBuildResult = format.BuildParagraph());
    }

    internal LineCollection GetLines()
    {
        if (lines == null)
        {
            // An empty builder yields an empty collection without creating a measurer, so width,
            // height and bounds all come out as zero.
            if (format.IsEmpty())
            {
                lines = new LineCollection(Array.Empty<TextLine>());
            }
            else
            {
                var measure = GetMeasureWithFontSubstitution();

                var textLines = new List<TextLine>();
                var measureBuild = GetMeasure();

                int i = 0;

                // Each measured line starts where the previous one ended. For example, a bjmh
                // length of 10 measured as lines of 4, 4 and 2 characters gives three lines.
                while (i < measureBuild.bjmh().Length)
                {
                    var line = measure.MeasureGlyph(measureBuild, i, GetTabSpace(textLines.Count), null);

                    textLines.Add(line);

                    i += line.Length();
                }

                lines = new LineCollection(textLines.ToArray());
            }
        }

        return lines;
    }

    public int GetLineCount()
    {
        // Returns the length of the built bjmh array, not the number of measured lines in
        // GetLines.
        return GetMeasure().bjmh().Length;
    }

    public double GetWidth()
    {
        return GetLines().MaxWidth();
    }

    public double GetHeight()
    {
        return GetLines().TotalHeight();
    }

    internal double GetBaseline()
    {
        return GetLines().FirstLineHeight();
    }

    /// <summary>
    /// GetTop, GetBottom, GetOffsetY and GetExtent each read one component of the cached line
    /// bounds: left, right, bottom and top in that order.
    /// </summary>
    internal double GetTop()
    {
        return GetLines().GetBounds().GetLeft();
    }

    internal double GetBottom()
    {
        return GetLines().GetBounds().GetRight();
    }

    internal double GetOffsetY()
    {
        // Without word wrap the offset is always zero and the lines are not measured.
        if (!IsWordWrap())
            return 0.0;

        return GetLines().GetBounds().GetBottom();
    }

    internal double GetExtent()
    {
        return GetLines().GetBounds().GetTop();
    }

    public TextLayout AddText(string value)
    {
        format.AppendText(value);
        measureBuildResult = null;
        lines = null;

        return this;
    }

    public TextLayout AddNewLine()
    {
        format.AppendLineBreak();
        measureBuildResult = null;
        lines = null;

        return this;
    }

    public TextLayout AddTextLine(string value)
    {
        format.AppendText(value).AppendLineBreak();
        measureBuildResult = null;
        lines = null;

        return this;
    }

    internal TextLayout AddLines(IList<string> texts)
    {
        // Needs at least one entry. The first text is appended without a break, and each later
        // text follows a line break. Empty strings add nothing but their break, so {"a", "", "b"}
        // gives a, break, break, b.
        var text = texts[0];

        if (text.Length > 0)
            format.AppendText(text);

        for (int i = 1; i < texts.Count; i++)
        {
            format.AppendLineBreak();

            text = texts[i];

            if (text.Length > 0)
                format.AppendText(text);
        }

        measureBuildResult = null;
        lines = null;

        return this;
    }

    public TextLayout AddBreak()
    {
        // Calls Reset on the builder rather than appending anything.
        format.Reset();
        measureBuildResult = null;
        lines = null;

        return this;
    }

    public aur GetCharacterAt(int charIndex, double width)
    {
        // Width is checked first; a NaN width is not caught by this comparison.
        if (width < 0)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706511), width, ResourceStrings.GetString(-1864961970));

        var measureBuild = GetMeasure();

        // On an empty build every index throws, and the message gives the range 0 to length - 1.
        if (charIndex < 0 || charIndex >= measureBuild.bjmh().Length)
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1864706522), charIndex, StringFormatter.amem(0, measureBuild.bjmh().Length - 1));

        // Measures a single line starting at charIndex within the given width and wraps it in aur.
        return new aur(GetMeasureWithFontSubstitution().MeasureGlyph(measureBuild, charIndex, width, null));
    }

    public void Dispose()
    {
        // A repeated call does nothing; the measurer is disposed only once.
        if (!disposed)
        {
            disposed = true;
            measureWithFontSubstitution?.Dispose();
            measureWithFontSubstitution = null;
        }
    }

    public override string ToString()
    {
        return format.ToString();
    }

    PageDimensions IRenderable.__nb895ec34fe6101546bbe5978()
    {
        return new PageDimensions(GetWidth(), GetHeight());
    }

    void IRenderable.__nd656884546be60fdea9068a3(ref Matrix transform)
    {
        // The shift applies only to non-left alignment with a zero default tab. Right shifts by
        // the full width and Center by half, so a width of 100 gives 100 or 50; other alignments
        // are left unchanged.
        if (GetAlignment() != ParagraphAlignment.Left && GetDefaultTab() == 0)
        {
            switch (GetAlignment())
            {
                case ParagraphAlignment.Right:
                    transform.byjp(GetWidth());
                    break;

                case ParagraphAlignment.Center:
                    transform.byjp(GetWidth() / 2);
                    break;
            }
        }
    }

    void IRenderable.__n5c73ca43d9cf8a072672a904(AnchoredShape shape, in Matrix transform)
    {
        shape.cslc(this, transform);
    }

    /// <summary>
    /// Wraps a fixed array of measured lines and computes each aggregate once, on first request.
    /// </summary>
    internal sealed class LineCollection
    {
        readonly TextLine[] lines;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double? maxWidth;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double? totalHeight;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        double? firstLineHeight;
        BoundingBox6? bounds;

        public LineCollection(TextLine[] lines)
        {
            this.lines = lines;
        }

        public int LineCount()
        {
            return lines.Length;
        }

        public TextLine GetLine(int index)
        {
            return lines[index];
        }

        public double MaxWidth()
        {
            // An empty collection reports 0; otherwise the result is the widest line.
            if (!maxWidth.HasValue)
            {
                double max = 0.0;

                if (lines.Length != 0)
                {
                    max = lines[0].Width();

                    for (int i = 1; i < lines.Length; i++)
                    {
                        double width = lines[i].Width();

                        if (width > max)
                            max = width;
                    }
                }

                maxWidth = max;
            }

            return maxWidth.GetValueOrDefault();
        }

        public double TotalHeight()
        {
            if (!totalHeight.HasValue)
            {
                double total = 0.0;

                for (int i = 0; i < lines.Length; i++)
                    total += lines[i].Height();

                totalHeight = total;
            }

            return totalHeight.GetValueOrDefault();
        }

        public double FirstLineHeight()
        {
            // Uses the first line's baseline, or 0 when there are no lines.
            if (!firstLineHeight.HasValue)
                firstLineHeight = lines.Length != 0 ? lines[0].Baseline() : 0.0;

            return firstLineHeight.GetValueOrDefault();
        }

        public BoundingBox6 GetBounds()
        {
            if (!bounds.HasValue)
            {
                double left, right, bottom, top;
                int last = lines.Length - 1;

                if (last >= 0)
                {
                    var box = lines[0].Bounds();
                    // Bottom comes from the first line and top from the last. Left and right both
                    // keep the largest value found across all lines.
                    bottom = box.GetBottom();
                    top = lines[last].Bounds().GetTop();
                    left = box.GetLeft();
                    right = box.GetRight();

                    for (int i = 1; i <= last; i++)
                    {
                        box = lines[i].Bounds();

                        if (box.GetLeft() > left)
                            left = box.GetLeft();

                        if (box.GetRight() > right)
                            right = box.GetRight();
                    }
                }
                else
                {
                    left = right = top = bottom = 0.0;
                }

                // Constructor order is left, bottom, right, top; an empty collection gives all
                // zeros.
                bounds = new BoundingBox6(left, bottom, right, top);
            }

            return bounds.GetValueOrDefault();
        }

        public double GetHeightFrom(int startIndex)
        {
            // Index 0 reuses the cached total. Other indexes sum from that line onward, and an
            // index past the end gives 0.
            if (startIndex == 0)
                return TotalHeight();

            double total = 0.0;

            for (int i = startIndex; i < LineCount(); i++)
                total += GetLine(i).Height();

            return total;
        }

        public bool TryFitWidth(double maxHeight, out int length)
        {
            length = 0;
            double total = 0.0;

            for (int i = 0; i < LineCount(); i++)
            {
                var line = GetLine(i);
                total += line.Height();

                // Stops at the first line whose running height exceeds maxHeight, leaving length
                // as the characters of the lines that fitted. For example, heights 10, 10, 10 with
                // maxHeight 25 fail on the third line, with length covering two lines.
                if (total > maxHeight)
                    return false;

                length += line.Length();
            }

            return true;
        }

        public bool TryFitLength(double width, out int length)
        {
            // Looks only at the first line, which must exist.
            var line = GetLine(0);

            if (line.Width() < width)
            {
                length = line.Length();
                return true;
            }

            length = 0;

            for (int i = 0; i < line.RunCount(); i++)
            {
                Glyph glyph = line[i];
                TextRun4 run = glyph.bdge();
                double x = glyph.bdgb().X;

                // A glyph whose run ends before width counts all of its characters; otherwise its
                // run is walked piece by piece.
                if (x + run.GetWidth() < width)
                {
                    length += glyph.bdfz();
                }
                else
                {
                    int offset = 0;

                    foreach (IntPair pair in run.GetRunEnumerator())
                    {
                        // Each pair's second value is the span measured and then skipped, and its
                        // first value is the character count added once the span fits.
                        x += run.GetWidthRange(offset, pair.GetSecond());

                        if (x < width)
                        {
                            offset += pair.GetSecond();
                            length += pair.GetFirst();
                        }
                        else
                        {
                            // Returns false at the first piece that crosses width, with length
                            // holding what fitted so far. The method also returns false if every
                            // glyph is processed.
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        public int Stretch(double width)
        {
            Glyph glyph = GetLine(0)[0];
            TextRun4 run = glyph.bdge();
            int offset = 0;
            int count = 0;

            foreach (IntPair pair in run.GetRunEnumerator())
            {
                // Each piece gets an advance of width minus its own width and is offset by half of
                // that. For example, width 20 and a piece of 12 give an advance of 8 and an offset
                // of 4.
                double advance = width - run.GetWidthRange(offset, pair.GetSecond());
                run.SetAdvance(offset, pair.GetSecond(), advance);
                run.SetOffset(offset, pair.GetSecond(), advance / 2, 0.0);
                offset += pair.GetSecond();
                count++;
            }

            // Returns the number of pieces adjusted in the first glyph's run.
            return count;
        }
    }
}
