/*
 * Formats one line at a time with WPF's TextFormatter over a TextSource2 and turns the result into
 * line metrics for the sink that advn() returns. CreateTextLine wraps the source in the nested
 * LineTextSource and formats the line. It then draws the line into a reused DrawingGroup with the
 * baseline at y = 0 and walks the collected glyph runs in order, handing each one to the
 * GlyphBuffer from advo() and then to the sink, with embedded objects placed between runs by text
 * position. Embedded objects get their positions only while the line is drawn, through
 * EmbeddedObjectRun.Draw, so drawing must come before that walk. The last formatted line and its
 * break are kept between calls so the next line can continue from them, and Dispose releases both.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

internal sealed class GlyphRunTextLine : BoundsBuilder
{
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TypefaceCacheStore typefaceStore;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Dictionary<TypefaceKey, CachedTypeface> cachedTypefaces;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Dictionary<XmlLanguage, ColorSpec> languageSpecs;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly DrawingGroup drawingGroup;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ItemList<GlyphRunDrawing> glyphRunDrawings;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool isDisplayMode;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double pixelsPerDip;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TextFormatter textFormatter;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private LineTextSource textSource;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::System.Windows.Media.TextFormatting.TextLine currentLine;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private global::System.Windows.Media.TextFormatting.TextLineBreak lineBreak;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int lineStart;
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private FormatContext formatContext;

    internal GlyphRunTextLine(bool displayMode, FormatContext context, double dipScale)
    {
        cachedTypefaces = new Dictionary<TypefaceKey, CachedTypeface>();
        typefaceStore = new TypefaceCacheStore();
        languageSpecs = new Dictionary<XmlLanguage, ColorSpec>();
        glyphRunDrawings = new ItemList<GlyphRunDrawing>();
        CodecRuntime.osl.osr(true, true);
        drawingGroup = new DrawingGroup();
        isDisplayMode = displayMode;
        // Display mode snaps glyph metrics to device pixels; Ideal mode keeps them unsnapped.
        textFormatter = TextFormatter.Create(displayMode ? global::System.Windows.Media.TextFormattingMode.Display : global::System.Windows.Media.TextFormattingMode.Ideal);
        formatContext = context;
        pixelsPerDip = dipScale;
    }

    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly static CultureSpecificCharacterBufferRange emptyPrecedingText = new CultureSpecificCharacterBufferRange(null, CharacterBufferRange.Empty);
    [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Func<bool> compatibilityPreference = (Func<bool>)Delegate.CreateDelegate(typeof(Func<bool>), typeof(System.Windows.CoreCompatibilityPreferences).GetMethod(StringResources.GetString(1104250644), global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Static)!);

    [global::System.Runtime.CompilerServices.SpecialNameAttribute]
    public override GemBox.Drawing.Text.Formatting.TextFormattingMode __n6679940a2458d578d1debb89()
    {
        // Maps the formatting mode chosen at construction onto the library's enum.
        if (!isDisplayMode)
            return GemBox.Drawing.Text.Formatting.TextFormattingMode.WPF;
        return GemBox.Drawing.Text.Formatting.TextFormattingMode.WPFDisplay;
    }

    /// <summary>
    /// Formats the line that starts at firstTextPosition within width and returns what advn().rwn
    /// builds from the LineMetrics filled in here; a caller stepping line by line through one
    /// source gets a continuation break, and any other call starts from the stored break or from
    /// none.
    /// </summary>
    public override TextLine2 CreateTextLine(TextSource2 textParam, int firstTextPosition, double width, RunPropertiesProvider paragraphAgent)
    {
        global::System.Windows.Media.TextFormatting.TextLine value;
        LineMetrics structAccessor;
        GlyphRun horizontalRun;
        TextLineBreak textLineBreak = null;
        // Continuation case: the source is the same and advn().rwe() equals the start, so
        // formatting resumes from the previous line's break.
        if (ReferenceEquals(advn().Source(), textParam) && advn().rwe() == firstTextPosition)
        {
            textLineBreak = currentLine.GetTextLineBreak();
        }
        else
        {
            // A new source gets a new adapter, which also drops its run cache and embedded
            // objects; the same source restarted at lineStart reuses the break stored for that
            // start; any other position starts with no break.
            if (!ReferenceEquals(advn().Source(), textParam))
                textSource = new LineTextSource(textParam, formatContext, pixelsPerDip, paragraphAgent);
            else if (firstTextPosition == lineStart)
                textLineBreak = lineBreak;
            // Only this path passes the source and start to rwl; the continuation path leaves the
            // sink as it is.
            advn().rwl(textParam, firstTextPosition);
        }

        // Paragraph properties come from textParam.omg().gon with the same context and scale as
        // the runs; passing the adapter's run cache lets WPF reuse runs across lines of one
        // source.
        value = textFormatter.FormatLine(textSource, firstTextPosition, width, textParam.omg().gon(formatContext, pixelsPerDip), textLineBreak, textSource.GetRunCache());

        // The old line is disposed only at this point, after the continuation branch has read its
        // break.
        currentLine?.Dispose();
        currentLine = value;

        // The stored break is released only when it is not the one just used, because the reuse
        // branch passes that same object back to FormatLine.
        if (!ReferenceEquals(lineBreak, textLineBreak))
            lineBreak?.Dispose();
        lineBreak = textLineBreak;

        lineStart = firstTextPosition;

        // Must come before the embedded-object walk, because EmbeddedObjectRun.Draw is where each
        // object records its position.
        DrawLine(value);

        // Counters and measurements start from zero for each line.
        structAccessor = default;

        EmbeddedObjectRun object2;
        int num;
        int i;
        global::System.Windows.Media.GlyphRunDrawing glyphRunDrawing;
        GlyphTypeface glyphTypeface;
        string fontName;
        EmbeddedFontUri embeddedFontUri;
        bool useCompatibility;

        // FindEmbeddedObject returns the first embedded index at or after rwg(), or -1. While that
        // index equals rwg(), an object sits at the current position and is emitted with the
        // origin recorded during drawing, counted in alxp and alxr. The loop ends only when rwg()
        // no longer matches.
        num = textSource.FindEmbeddedObject(advn().rwg(), out object2);
        while (num == advn().rwg())
        {
            advn().rwm(object2.GetPosition(), new global::EmbeddedObjectRun(advn().rwj(), object2.GetEmbeddedSource()));
            ++structAccessor.alxp;
            ++structAccessor.alxr;
            num = textSource.FindEmbeddedObject(advn().rwg(), out object2);
        }

        // Each glyph run goes through the GlyphBuffer from advo() in three calls (font and style,
        // characters with cluster map, glyph data) before rwm receives it with its baseline
        // origin.
        for (i = 0; i < glyphRunDrawings.Count; i++)
        {
            glyphRunDrawing = glyphRunDrawings[i];
            horizontalRun = glyphRunDrawing.GlyphRun;
            glyphTypeface = horizontalRun.GlyphTypeface;

            fontName = horizontalRun.DeviceFontName;
            GlyphBuffer glyphBuffer = advo();
            // Fonts behind an EmbeddedFontUri supply their typeface through ahaq(); all others are
            // looked up by URI and style simulations in the per-instance cache.
            embeddedFontUri = glyphTypeface.FontUri as EmbeddedFontUri;
            // The last argument is 0 for even bidi levels and 1 for odd ones, odd levels being
            // right-to-left under the Unicode bidi algorithm; a device font name, when present, is
            // also resolved to a family through FontManager.
            glyphBuffer.quu(embeddedFontUri != null ? embeddedFontUri.ahaq() : GetCachedTypeface(new TypefaceKey(glyphTypeface.FontUri, glyphTypeface.StyleSimulations)), fontName != null ? FontManager.FindFontFamilyByName(fontName) : null, fontName, horizontalRun.FontRenderingEmSize, GetLanguageSpec(horizontalRun.Language), (PaletteEntry)glyphRunDrawing.ForegroundBrush, (Paint)(horizontalRun.BidiLevel % 2 == 0 ? 0 : 1));

            advo().qvc(horizontalRun.Characters, horizontalRun.ClusterMap);

            advo().qvd(horizontalRun.GlyphIndices, horizontalRun.AdvanceWidths, horizontalRun.GlyphOffsets);

            DrawingSink drawingSink = advn();
            Point baselineOrigin = horizontalRun.BaselineOrigin;
            // Only runs that rwm accepts are counted, in alxp and alxq; the origin is relative to
            // the line drawn with its baseline at y = 0.
            if (drawingSink.rwm(GeometryExtensions.ToVector2(in baselineOrigin), advo().qve(), false))
            {
                ++structAccessor.alxp;
                ++structAccessor.alxq;
            }

            // Embedded objects that come right after this glyph run are emitted before the next
            // run, keeping the output in text order.
            while (num == advn().rwg())
            {
                advn().rwm(object2.GetPosition(), new global::EmbeddedObjectRun(advn().rwj(), object2.GetEmbeddedSource()));
                ++structAccessor.alxp;
                ++structAccessor.alxr;
                num = textSource.FindEmbeddedObject(advn().rwg(), out object2);
            }
        }

        // Newline characters are taken out of both the length and the trailing-whitespace count:
        // "ab", a space and CR LF, with Length 5, NewlineLength 2 and TrailingWhitespaceLength 3,
        // give alxs 3 and alxt 1.
        structAccessor.alxu = value.NewlineLength;
        structAccessor.alxs = value.Length - structAccessor.alxu;
        structAccessor.alxt = value.TrailingWhitespaceLength - structAccessor.alxu;

        structAccessor.alxv = value.Width;

        // Trailing-whitespace width is forced to 0 when no whitespace is left once the newline is
        // removed.
        structAccessor.alxw = structAccessor.alxt == 0 ? 0 : value.WidthIncludingTrailingWhitespace - structAccessor.alxv;

        structAccessor.alxx = value.TextHeight;
        structAccessor.alxy = value.TextBaseline;

        structAccessor.alxz = value.Height;
        structAccessor.alya = value.Baseline;

        // Ink overhangs are computed only when advp() is true; otherwise they stay 0.
        if (advp())
        {
            // AdjustInkGaps writes these same four fields from an ink rectangle, where each one is
            // positive when ink passes that side of the line box: alyb left, alyc right, alyd
            // above, alye below.
            structAccessor.alyb = -value.OverhangLeading;
            structAccessor.alyc = -value.OverhangTrailing;

            structAccessor.alye = value.OverhangAfter;
            // Example: Extent 20, OverhangAfter 2 and Height 16 give alyd 2.
            structAccessor.alyd = value.Extent - structAccessor.alye - structAccessor.alxz;

            // Adjustment runs only when the ink box has positive width and height, and only if the
            // compatibility preference is on or the formatter is in display mode; the preference
            // is queried for every such line and also decides em-size scaling.
            if (structAccessor.alyb + structAccessor.alxv + structAccessor.alyc > 0.0 && structAccessor.alyd + structAccessor.alxz + structAccessor.alye > 0.0)
            {
                if ((useCompatibility = compatibilityPreference.Invoke()) || isDisplayMode)
                    AdjustInkGaps(ref structAccessor, useCompatibility, drawingGroup);
            }
        }

        // The filled metrics are passed by readonly reference, and the sink's result is what this
        // method returns.
        return advn().rwn(in structAccessor, false);
    }

    /// <summary>
    /// Tightens or recomputes the overhangs from the drawn line. With no glyph runs, a is left
    /// unchanged. With glyph runs only and no em scaling, each overhang shrinks by 1. With runs of
    /// one em size and scaling on, each shrinks by min(em/7, 1), so 14 gives 1 and 3.5 gives 0.5.
    /// Mixed em sizes or any non-glyph drawing switch to measuring the actual ink.
    /// </summary>
    private static void AdjustInkGaps(ref LineMetrics a, bool scaleByEmSize, DrawingGroup c)
    {
        double num, num2;
        bool hasGlyphRun = false;
        bool line = false;
        num2 = 0.0;

        // The scan stops once both a glyph run and a non-glyph drawing have been seen, or once a
        // run's em size differs from the first one (num2 becomes -1).
        foreach (Drawing item in EnumerateDrawings(c))
        {
            global::System.Windows.Media.GlyphRunDrawing glyphRunDrawing = item as GlyphRunDrawing;
            if (glyphRunDrawing != null)
            {
                hasGlyphRun = true;
                if (line)
                    break;
                if (!scaleByEmSize)
                    continue;

                // num2 stays 0 until the first run sets it, so an em size of 0 counts as unset.
                if (num2 == 0.0)
                {
                    num2 = glyphRunDrawing.GlyphRun.FontRenderingEmSize;
                    continue;
                }

                if (glyphRunDrawing.GlyphRun.FontRenderingEmSize == num2)
                    continue;

                num2 = -1.0;
                break;
            }

            line = true;
            if (hasGlyphRun)
                break;
        }

        if (hasGlyphRun)
        {
            if (line)
                num = -1.0;
            else if (scaleByEmSize)
            {
                num = num2 < 0.0 ? -1 : Math.Min(num2 / 7.0, 1.0);
            }
            else
                num = 1.0;
        }
        else
            num = 0.0;

        // Positive case: all four overhangs are reduced by the same amount, for example by 1 on
        // each side.
        if (num > 0.0)
        {
            num = -num;

            a.alyb += num;
            a.alyc += num;

            a.alyd += num;
            a.alye += num;
            return;
        }

        // Measured case: the union of each glyph run's ink box, shrunk per run by min(em/7, 1) or
        // by 1, together with the Bounds of every other drawing.
        if (num < 0.0)
        {
            global::System.Windows.Rect rect = global::System.Windows.Rect.Empty;

            Rect local;
            global::System.Windows.Media.GlyphRunDrawing glyphRunDrawing;
            global::System.Windows.Media.GlyphRun glyphRun;
            foreach (Drawing item in EnumerateDrawings(c))
            {
                glyphRunDrawing = item as GlyphRunDrawing;
                if (glyphRunDrawing != null)
                {
                    glyphRun = glyphRunDrawing.GlyphRun;
                    local = glyphRun.ComputeInkBoundingBox();

                    if (!local.IsEmpty)
                    {
                        num = -(scaleByEmSize ? Math.Min(glyphRun.FontRenderingEmSize / 7.0, 1) : 1);
                        local.Inflate(num, num);
                    }
                }
                else
                    local = item.Bounds;

                // The first non-empty rectangle seeds the union, and empty ones are skipped.
                if (rect.IsEmpty)
                    rect = local;
                else if (!local.IsEmpty)
                    rect.Union(local);
            }

            if (!rect.IsEmpty)
            {
                // Because the line was drawn at (0, -Baseline), x = 0 is the leading edge, the top
                // edge lies at -alya and the bottom edge at alxz - alya. Example: Baseline 12,
                // Height 16, Top -14 and Bottom 5 give alyd 2 and alye 1; an empty rectangle
                // leaves a unchanged.
                a.alyb = -rect.Left;
                a.alyc = rect.Right - a.alxv;

                a.alyd = -rect.Top - a.alya;
                a.alye = rect.Bottom - (a.alxz - a.alya);
            }
        }
    }

    /// <summary>
    /// Renders the line into drawingGroup with its baseline on y = 0, then rebuilds
    /// glyphRunDrawings from it; the list returned is that shared field.
    /// </summary>
    private ItemList<GlyphRunDrawing> DrawLine(global::System.Windows.Media.TextFormatting.TextLine a)
    {
        using (DrawingContext drawingContext = drawingGroup.Open())
            a.Draw(drawingContext, new Point(0, -a.Baseline), InvertAxes.None);

        // odg() runs on the shared list before CollectGlyphRuns adds this line's runs.
        glyphRunDrawings.odg();
        CollectGlyphRuns(drawingGroup, glyphRunDrawings);
        return glyphRunDrawings;
    }

    /// <summary>
    /// Depth-first walk that passes every GlyphRunDrawing to b.odb in drawing order; nested groups
    /// are entered and other drawing types are skipped.
    /// </summary>
    private static void CollectGlyphRuns(DrawingGroup a, ItemList<GlyphRunDrawing> b)
    {
        for (int i = 0; i < a.Children.Count; i++)
        {
            Drawing drawing = a.Children[i];
            GlyphRunDrawing glyphRunDrawing = drawing as GlyphRunDrawing;
            if (glyphRunDrawing != null)
            {
                b.odb(glyphRunDrawing);
                continue;
            }

            DrawingGroup childGroup = drawing as DrawingGroup;
            if (childGroup != null)
                CollectGlyphRuns(childGroup, b);
        }
    }

    /// <summary>
    /// Lazily yields every drawing that is not a group, flattening nested groups in drawing order;
    /// AdjustInkGaps enumerates it twice.
    /// </summary>
    private static global::System.Collections.Generic.IEnumerable<Drawing> EnumerateDrawings(DrawingGroup a)
    {
        for (int i = 0; i < a.Children.Count; i++)
        {
            Drawing child = a.Children[i];
            global::System.Windows.Media.DrawingGroup childGroup = child as global::System.Windows.Media.DrawingGroup;
            if (childGroup != null)
            {
                foreach (global::System.Windows.Media.Drawing item in EnumerateDrawings(childGroup))
                    yield return item;
                continue;
            }

            yield return child;
        }
    }

    /// <summary>
    /// Calls typefaceStore.qyf only on the first request for a key; later calls get the cached
    /// instance.
    /// </summary>
    private CachedTypeface GetCachedTypeface(TypefaceKey key)
    {
        CachedTypeface value;
        if (!cachedTypefaces.TryGetValue(key, out value))
            cachedTypefaces.Add(key, value = typefaceStore.qyf(key));

        return value;
    }

    /// <summary>
    /// Returns null for a null language without caching it; otherwise builds one ColorSpec per
    /// language from its IETF tag through ColorSpec.tcv and reuses it.
    /// </summary>
    private ColorSpec GetLanguageSpec(XmlLanguage a)
    {
        ColorSpec result;
        if (a == null)
            return null;

        if (!languageSpecs.TryGetValue(a, out result))
            languageSpecs.Add(a, result = ColorSpec.tcv(a.IetfLanguageTag));

        return result;
    }

    /// <summary>
    /// Releases the formatter, the last line and its stored break; the line and break fields are
    /// set to null so a second call skips them.
    /// </summary>
    public override void Dispose()
    {
        textFormatter.Dispose();

        if (currentLine != null)
        {
            currentLine.Dispose();
            currentLine = null;
        }

        if (lineBreak != null)
        {
            lineBreak.Dispose();
            lineBreak = null;
        }
    }

    /// <summary>
    /// Adapts a TextSource2 to WPF's TextSource, turning each element into a WPF run whose
    /// properties come from nlk(formatContext, pixelsPerDip), and keeps embedded objects so
    /// CreateTextLine can find them after drawing.
    /// </summary>
    private sealed class LineTextSource : TextSource
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TextSource2 source;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly FormatContext formatContext;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly double pixelsPerDip;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly RunPropertiesProvider propertiesProvider;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private ItemList<int> embeddedIndices;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private ItemList<EmbeddedObjectRun> embeddedObjects;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly global::System.Windows.Media.TextFormatting.TextRunCache runCache;

        public LineTextSource(TextSource2 textParam, FormatContext context, double dipScale, RunPropertiesProvider provider)
        {
            source = textParam;
            formatContext = context;
            pixelsPerDip = dipScale;
            propertiesProvider = provider;
            runCache = new TextRunCache();
            // NaN means no scale was given, so the base PixelsPerDip keeps its default.
            if (!double.IsNaN(dipScale))
                base.PixelsPerDip = dipScale;
        }

        public global::System.Windows.Media.TextFormatting.TextRunCache GetRunCache()
        {
            return runCache;
        }

        /// <summary>
        /// Asks bgo.sbr for the element at the index and wraps it by kind; any kind outside the
        /// four handled ones throws InvalidOperationException.
        /// </summary>
        public override global::System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
        {
            TextRun2 info = bgo.sbr(source, textSourceCharacterIndex, false, propertiesProvider);
            switch (info.GetFormat())
            {
                case FontFace2.Characters:
                    return new TextCharacters(source.omf(), info.GetStartIndex(), info.GetLength(), info.GetStyle().nlk(formatContext, pixelsPerDip));
                case FontFace2.EmbeddedObject:
                    if (embeddedIndices == null)
                    {
                        embeddedIndices = new ItemList<int>();
                        embeddedObjects = new ItemList<EmbeddedObjectRun>();
                    }

                    // Each character index gets one EmbeddedObjectRun, created on the first
                    // request and returned again afterwards, so the instance that WPF draws, and
                    // whose position it records, is the one FindEmbeddedObject hands back.
                    int num = embeddedIndices.odh(textSourceCharacterIndex);
                    EmbeddedObjectRun textEmbeddedObject;
                    if (num < 0)
                    {
                        // A negative odh result is complemented into a slot, and both lists get
                        // the new entry at that slot so they stay parallel.
                        num = ~num;
                        embeddedIndices.odc(num, textSourceCharacterIndex);
                        embeddedObjects.odc(num, textEmbeddedObject = new EmbeddedObjectRun(new CharacterBufferReference(source.omf(), info.GetStartIndex()), info.GetLength(), info.GetStyle().nlk(formatContext, pixelsPerDip), source.oml(textSourceCharacterIndex)));
                    }
                    else
                        textEmbeddedObject = embeddedObjects[num];

                    return textEmbeddedObject;
                case FontFace2.EndOfLine:
                    return new TextEndOfLine(info.GetLength(), info.GetStyle().nlk(formatContext, pixelsPerDip));
                case FontFace2.EndOfParagraph:
                    return new TextEndOfParagraph(info.GetLength(), info.GetStyle().nlk(formatContext, pixelsPerDip));
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Answers WPF's request for the text before a limit: nothing for a zero-length element, a
        /// span of the right length with no characters for non-character elements, and otherwise
        /// the element's characters with the culture from nkr().tda().
        /// </summary>
        public override global::System.Windows.Media.TextFormatting.TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
        {
            TextRun2 elementInfo = source.omk(textSourceCharacterIndexLimit);

            if (elementInfo.GetLength() == 0)
                return new TextSpan<CultureSpecificCharacterBufferRange>(0, null);

            if (elementInfo.GetFormat() != FontFace2.Characters)
                return new TextSpan<CultureSpecificCharacterBufferRange>(elementInfo.GetLength(), emptyPrecedingText);

            return new TextSpan<CultureSpecificCharacterBufferRange>(elementInfo.GetLength(), new CultureSpecificCharacterBufferRange(elementInfo.GetStyle().nkr().tda(), new CharacterBufferRange(elementInfo.GetSource().omf(), elementInfo.GetStartIndex(), elementInfo.GetLength())));
        }

        /// <summary>
        /// No text-effect offset applies, so each index maps to itself.
        /// </summary>
        public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
        {
            return textSourceCharacterIndex;
        }

        /// <summary>
        /// Returns the first recorded embedded index at or after a, with its object in b, or -1 and
        /// null when none is left. Example: with recorded indices 3 and 9 and a = 5, if odh reports
        /// the complement of slot 1, then 9 and its object are returned.
        /// </summary>
        public int FindEmbeddedObject(int a, out EmbeddedObjectRun b)
        {
            // WPF has not yet asked for any embedded object on this source.
            if (embeddedIndices == null)
            {
                b = null;
                return -1;
            }

            int num = embeddedIndices.odh(a);
            if (num >= 0)
            {
                b = embeddedObjects[num];
                return embeddedIndices[num];
            }

            num = ~num;
            if (num < embeddedIndices.Count)
            {
                b = embeddedObjects[num];
                return embeddedIndices[num];
            }

            b = null;
            return -1;
        }
    }

    /// <summary>
    /// WPF embedded-object run backed by an InlineObject; sizing, break rules and bounds come from
    /// the inline object, while Draw only records where WPF places it.
    /// </summary>
    private sealed class EmbeddedObjectRun : TextEmbeddedObject
    {
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly InlineObject inlineObject;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly CharacterBufferReference characterBufferReference;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int length;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly TextRunProperties properties;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private Vector2 position;

        internal EmbeddedObjectRun(CharacterBufferReference reference, int runLength, TextRunProperties runProperties, InlineObject embedded)
        {
            characterBufferReference = reference;
            length = runLength;
            properties = runProperties;
            inlineObject = embedded;
        }

        public InlineObject GetEmbeddedSource()
        {
            return inlineObject;
        }

        public override CharacterBufferReference CharacterBufferReference => characterBufferReference;

        public override int Length => length;

        public override TextRunProperties Properties => properties;

        public override LineBreakCondition BreakBefore
        {
            get
            {
                return ToLineBreakCondition(GetEmbeddedSource().__nfedc971e5abe1fb45a3a7ef9());
            }
        }

        public override LineBreakCondition BreakAfter
        {
            get
            {
                return ToLineBreakCondition(GetEmbeddedSource().__n3b3ff5c8c5787669d4f0b34a());
            }
        }

        public override bool HasFixedSize => GetEmbeddedSource().__nba9edd89c73aee782c470723();

        public Vector2 GetPosition()
        {
            return position;
        }

        private void SetPosition(Vector2 a)
        {
            position = a;
        }

        /// <summary>
        /// The inline object measures itself against the remaining paragraph width; size.akxy() and
        /// size.akya() become width and height and the out value becomes the baseline, in the order
        /// TextEmbeddedObjectMetrics takes them.
        /// </summary>
        public override TextEmbeddedObjectMetrics Format(double remainingParagraphWidth)
        {
            DoubleSize size = GetEmbeddedSource().__nb12349ca07779aaf789a96a4(remainingParagraphWidth, out double num);
            return new TextEmbeddedObjectMetrics(size.akxy(), size.akya(), num);
        }

        /// <summary>
        /// The inline object's box, computed from rotated, is cast to a WPF Rect.
        /// </summary>
        public override Rect ComputeBoundingBox(bool rotated, bool sideways)
        {
            return (Rect)GetEmbeddedSource().__n4d21b5ee23504df05a6424ac(rotated);
        }

        /// <summary>
        /// Nothing is drawn here; the origin WPF supplies is stored so CreateTextLine can read it
        /// after DrawLine.
        /// </summary>
        public override void Draw(DrawingContext drawingContext, Point origin, bool rightToLeft, bool sideways)
        {
            SetPosition(GeometryExtensions.ToVector2(in origin));
        }

        /// <summary>
        /// Maps each of the four cef values to the WPF condition with the same name; any other
        /// value throws.
        /// </summary>
        private static LineBreakCondition ToLineBreakCondition(cef a)
        {
            switch (a)
            {
                case cef.BreakRestrained:
                    return LineBreakCondition.BreakRestrained;
                case cef.BreakPossible:
                    return LineBreakCondition.BreakPossible;
                case cef.BreakDesired:
                    return LineBreakCondition.BreakDesired;
                case cef.BreakAlways:
                    return LineBreakCondition.BreakAlways;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
