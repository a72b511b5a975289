internal sealed partial class TextLineRenderer : TextFormatter2 {

    /// <summary>
    /// Builds CacheEntry values for GetCacheEntry on a miss; the results are kept in auqx, keyed by
    /// font URI and style simulations.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly cha cacheEntryFactory;

    /// <summary>
    /// Caches one parsed LanguageTag per XmlLanguage, so each glyph run's language is converted
    /// only once.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Collections.Generic.Dictionary<System.Windows.Markup.XmlLanguage, LanguageTag> languageTags;

    /// <summary>
    /// Scratch drawing reused for every line: CollectGlyphRuns redraws the current line into it,
    /// and AdjustOverhangs later reads the same drawing, so both see only the latest line.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Windows.Media.DrawingGroup lineDrawing;

    /// <summary>
    /// Flattened glyph-run drawings of the latest line in drawing order, refilled by
    /// CollectGlyphRuns and walked by FormatLine to record glyph runs.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly ValueList<System.Windows.Media.GlyphRunDrawing> glyphRunDrawings;

    /// <summary>
    /// True selects WPF Display formatting and also lets AdjustOverhangs run when the compatibility
    /// flag is off.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly bool displayMode;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly double pixelsPerDip;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Windows.Media.TextFormatting.TextFormatter formatter;

    /// <summary>
    /// Recreated only when FormatLine receives a different runs object, so its run cache and
    /// embedded-object instances carry over between lines of the same runs.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextLineRenderer.LineTextSource textSource;

    /// <summary>
    /// Kept after each call so that a following call continuing at the recording context's position
    /// can take its line break; it is disposed when replaced.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Windows.Media.TextFormatting.TextLine lastLine;

    /// <summary>
    /// The break the latest line was formatted from, reused when the same runs are formatted again
    /// at lastPosition.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Windows.Media.TextFormatting.TextLineBreak lastLineBreak;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int lastPosition;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextContent2 textContent;

    internal TextLineRenderer(bool displayMode, TextContent2 textContent, double pixelsPerDip) {
        this.auqx = new System.Collections.Generic.Dictionary<EntryKey, CacheEntry>();
        this.cacheEntryFactory = new cha();
        this.languageTags = new System.Collections.Generic.Dictionary<System.Windows.Markup.XmlLanguage, LanguageTag>();
        this.glyphRunDrawings = new ValueList<System.Windows.Media.GlyphRunDrawing>();
        che.PrintPolicy.adpz(true, true);
        this.lineDrawing = new System.Windows.Media.DrawingGroup();
        this.displayMode = displayMode;
        this.formatter = System.Windows.Media.TextFormatting.TextFormatter.Create(
            displayMode
                ? System.Windows.Media.TextFormattingMode.Display
                : System.Windows.Media.TextFormattingMode.Ideal
        );
        this.textContent = textContent;
        this.pixelsPerDip = pixelsPerDip;
    }

    /// <summary>
    /// Preceding-text range with no culture and no characters, returned by GetPrecedingText for
    /// runs that are not plain characters.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange
    EmptyPrecedingText = new System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange(
        (System.Globalization.CultureInfo)null,
        System.Windows.Media.TextFormatting.CharacterBufferRange.Empty
    );

    /// <summary>
    /// Bound once, when the type is initialized, to a non-public static method of
    /// CoreCompatibilityPreferences through reflection; that method must exist with a
    /// Func&lt;bool&gt; shape or type initialization fails. FormatLine calls it on each line to
    /// choose the overhang mode.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static System.Func<bool>
        compatibilityFlag =
            (System.Func<bool>)System.Delegate.CreateDelegate(
                typeof(System.Func<bool>),
                typeof(System.Windows.CoreCompatibilityPreferences).GetMethod(
                    ResourceStrings.ResolveString(1898200539),
                    System.Reflection.BindingFlags.NonPublic
                    | System.Reflection.BindingFlags.Static
                )
            );

    [System.Runtime.CompilerServices.SpecialName]
    public override GemBox.Drawing.Text.Formatting.TextFormattingMode
        GetFormattingMode() {
            if (!this.displayMode)
                return GemBox.Drawing.Text.Formatting.TextFormattingMode.WPF;
            return GemBox.Drawing.Text.Formatting.TextFormattingMode.WPFDisplay;
        }

    /// <summary>
    /// Formats one line from position with WPF and replays its glyph runs and embedded objects into
    /// the recording context from ayls() in drawing order. It fills a LayoutRequest with the line's
    /// lengths and metrics and returns what BuildLine makes of it. The line break carried between
    /// calls depends on the previous call's runs and position.
    /// </summary>
    public override BidiRunCollection
        FormatLine(
            TextRunList runs,
            int position,
            double width,
            FontResolver2 fontResolver
        ) {
            System.Windows.Media.TextFormatting.TextLine textLine;
            System.Windows.Media.TextFormatting.TextLineBreak textLineBreak = null;
            // Three cases pick the starting break. The same runs at the context's current position
            // continue the previous line and take its break. New runs get a fresh text source and
            // no break. The same runs at lastPosition reformat that line with the break it started
            // from, and any other position starts with no break.
            if ((object)ayls().GetDocumentStore() == (object)runs
                && ayls().GetPosition() == position)
                textLineBreak = this.lastLine.GetTextLineBreak();
            else {
                if ((object)ayls().GetDocumentStore() != (object)runs)
                    this.textSource = new TextLineRenderer.LineTextSource(runs, this.textContent, this.pixelsPerDip, fontResolver);
                else if (position == this.lastPosition)
                    textLineBreak = this.lastLineBreak;
                // The continuing case skips this reset, since the context already stands at this
                // runs object and position.
                ayls().Reset(runs, position);
            }
            // Paragraph properties come from the runs' locale for this content and pixel density;
            // the text source's run cache lets WPF reuse runs across lines.
            textLine =
                this.formatter.FormatLine(
                    (System.Windows.Media.TextFormatting.TextSource)this.textSource,
                    position,
                    width,
                    runs.GetLocale().alsm(this.textContent, this.pixelsPerDip),
                    textLineBreak,
                    this.textSource.GetRunCache()
                );
            // The old line is disposed only after the new line has been formatted.
            this.lastLine?.Dispose();
            this.lastLine = textLine;
            // When the reuse case passed the same break in, that break is kept as lastLineBreak
            // and must not be disposed.
            if ((object)this.lastLineBreak != (object)textLineBreak)
                this.lastLineBreak?.Dispose();
            this.lastLineBreak = textLineBreak;
            this.lastPosition = position;
            // Drawing the line also runs each embedded object's Draw, which records its origin for
            // GetPosition below.
            this.CollectGlyphRuns(textLine);
            LayoutRequest request = default(LayoutRequest);
            TextLineRenderer.EmbeddedObjectRun embeddedObject;
            // Finds the first embedded object at or after the context's length, or -1 when there
            // is none; objects sitting exactly at that length are appended before the first glyph
            // run. The loop ends only once appending moves the length past the object.
            int objectPosition = this.textSource.FindEmbeddedObject(ayls().GetLength(), out embeddedObject);
            while (objectPosition == ayls().GetLength()) {
                ayls().AppendInlineObject(
                    embeddedObject.GetPosition(),
                    new BidiRunResolver(ayls().GetEntryCount(), embeddedObject.GetModel())
                );
                // jyj goes up for every appended entry, jyl for inline objects and jyk for
                // accepted glyph runs.
                request.jyj++;
                request.jyl++;
                objectPosition = this.textSource.FindEmbeddedObject(ayls().GetLength(), out embeddedObject);
            }
            // Each glyph run is loaded into the aylt() buffer in three steps: font and style, then
            // characters with the cluster map, then glyph indices, advances and offsets. It is
            // then appended at its baseline origin.
            for (int j = 0; j < this.glyphRunDrawings.Count; j++) {
                System.Windows.Media.GlyphRunDrawing drawing = this.glyphRunDrawings[j];
                System.Windows.Media.GlyphRun glyphRun = drawing.GlyphRun;
                System.Windows.Media.GlyphTypeface glyphTypeface = glyphRun.GlyphTypeface;
                string pdfFontName = glyphRun.DeviceFontName;
                GlyphBuffer v = aylt();
                // When FontUri is a GlyphTypefaceKey, its simulated style is used directly; other
                // typefaces go through GetCacheEntry, keyed by URI and style simulations, so
                // simulated variants of one font file stay distinct.
                GlyphTypefaceKey typefaceKey = (object)glyphTypeface.FontUri as GlyphTypefaceKey;
                // The device font is loaded only when the run names one; direction comes from the
                // parity of the bidi level, so level 2 gives LeftToRight and level 1 gives
                // RightToLeft.
                v.jom(
                    (object)typefaceKey != null
                        ? typefaceKey.GetSimulatedStyle()
                        : this.GetCacheEntry(
                            new EntryKey(glyphTypeface.FontUri, glyphTypeface.StyleSimulations)
                        ),
                    pdfFontName != null ? FontLoader.adcr(pdfFontName) : null,
                    pdfFontName,
                    glyphRun.FontRenderingEmSize,
                    this.GetLanguageTag(glyphRun.Language),
                    (Brush4)drawing.ForegroundBrush,
                    glyphRun.BidiLevel % 2 == 0 ? BidiDirection.LeftToRight : BidiDirection.RightToLeft
                );
                aylt().jou(glyphRun.Characters, glyphRun.ClusterMap);
                aylt().jov(glyphRun.GlyphIndices, glyphRun.AdvanceWidths, glyphRun.GlyphOffsets);
                RecordingContext cs = ayls();
                System.Windows.Point point = glyphRun.BaselineOrigin;
                // Counters move only when AppendGlyphRun returns true, so a rejected run leaves
                // them unchanged.
                if (cs.AppendGlyphRun(MatrixExtensions.FromWpfPoint(in point), aylt().jow(), false)) {
                    request.jyj++;
                    request.jyk++;
                }
                // After each glyph run, objects located at the new length are appended, which
                // keeps inline objects interleaved with glyph runs in text order.
                while (objectPosition == ayls().GetLength()) {
                    ayls().AppendInlineObject(
                        embeddedObject.GetPosition(),
                        new BidiRunResolver(ayls().GetEntryCount(), embeddedObject.GetModel())
                    );
                    request.jyj++;
                    request.jyl++;
                    objectPosition = this.textSource.FindEmbeddedObject(ayls().GetLength(), out embeddedObject);
                }
            }
            // Lengths exclude the newline: for a line of Length 10 that ends in a two-character
            // newline and has TrailingWhitespaceLength 3, jym is 8 and jyn is 1.
            request.jyo = textLine.NewlineLength;
            request.jym = textLine.Length - request.jyo;
            request.jyn = textLine.TrailingWhitespaceLength - request.jyo;
            request.jyp = textLine.Width;
            // Width of the trailing whitespace beyond Width, forced to 0 when there is none
            // besides the newline.
            request.jyq = request.jyn == 0
                ? 0
                : textLine.WidthIncludingTrailingWhitespace - request.jyp;
            request.jyr = textLine.TextHeight;
            request.jys = textLine.TextBaseline;
            request.jyt = textLine.Height;
            request.jyu = textLine.Baseline;
            // Overhangs are filled only when aylu() returns true. The signs of the leading and
            // trailing overhangs are flipped, and jyx takes whatever part of Extent is not covered
            // by Height and OverhangAfter.
            if (this.aylu()) {
                request.jyv = -textLine.OverhangLeading;
                request.jyw = -textLine.OverhangTrailing;
                request.jyy = textLine.OverhangAfter;
                request.jyx = textLine.Extent - request.jyy - request.jyt;
                // Adjustment needs an ink box with positive width and height. The compatibility
                // flag, read on every call, selects em-size scaling, while display mode alone uses
                // a fixed inflation.
                if (request.jyv + request.jyp + request.jyw > 0
                    && request.jyx + request.jyt + request.jyy > 0) {
                    bool flag = compatibilityFlag();
                    if (flag || this.displayMode)
                        TextLineRenderer.AdjustOverhangs(
                            ref request,
                            flag,
                            this.lineDrawing
                        );
                }
            }
            return ayls().BuildLine(in request, false);
        }

        /// <summary>
        /// Corrects the overhangs in request from the drawn line, after a first pass classifies the
        /// leaf drawings. With glyph runs only and one em size, every overhang is reduced by
        /// min(em/7, 1) when scaling, or by 1 otherwise. Mixed content or differing em sizes switch
        /// to recomputing the overhangs from measured bounds, and no glyph runs leaves request
        /// untouched.
        /// </summary>
        private static void AdjustOverhangs(ref LayoutRequest request, bool scaleByEmSize, System.Windows.Media.DrawingGroup group) {
            double inflation;
            double emSize = 0;
            bool hasGlyphs = false;
            bool hasOther = false;
            // The scan stops as soon as both glyph and other drawings have been seen, or when
            // scaling finds a second em size; emSize -1 marks that mismatch.
            foreach (System.Windows.Media.Drawing child in TextLineRenderer.EnumerateDrawings(group)) {
                System.Windows.Media.GlyphRunDrawing drawing = child as System.Windows.Media.GlyphRunDrawing;
                if ((object)drawing != null) {
                    hasGlyphs = true;
                    if (hasOther)
                        break;
                    if (!scaleByEmSize)
                        continue;
                    // An em size of 0 on the first run leaves emSize at 0, so the next run sets it
                    // instead; if every size is 0 the inflation is 0 and nothing changes.
                    if (emSize == 0) {
                        emSize = drawing.GlyphRun.FontRenderingEmSize;
                        continue;
                    }
                    if (drawing.GlyphRun.FontRenderingEmSize == emSize)
                        continue;
                    emSize = -1;
                    break;
                }
                hasOther = true;
                if (hasGlyphs)
                    break;
            }
            if (hasGlyphs) {
                if (hasOther)
                    inflation = -1;
                else if (scaleByEmSize) {
                    if (emSize < 0)
                        inflation = -1;
                    else
                        inflation = System.Math.Min(emSize / 7, 1.0);
                }
                else
                    inflation = 1.0;
            }
            else
                inflation = 0.0;
            // Example: a uniform em size of 3.5 gives inflation 0.5, so each of the four overhangs
            // drops by 0.5; sizes of 7 or more are capped at 1.
            if (inflation > 0.0) {
                inflation = -inflation;
                request.jyv += inflation;
                request.jyw += inflation;
                request.jyx += inflation;
                request.jyy += inflation;
                return;
            }
            // Union of the glyph runs' ink boxes, each shrunk by its own em-size inflation, and
            // the plain Bounds of other drawings.
            if (inflation < 0.0) {
                System.Windows.Rect bounds = System.Windows.Rect.Empty;
                foreach (System.Windows.Media.Drawing child in TextLineRenderer.EnumerateDrawings(group)) {
                    System.Windows.Rect rect;
                    System.Windows.Media.GlyphRunDrawing drawing =
                        child as System.Windows.Media.GlyphRunDrawing;
                    if ((object)drawing != null) {
                        System.Windows.Media.GlyphRun glyphRun = drawing.GlyphRun;
                        rect = glyphRun.ComputeInkBoundingBox();
                        if (!rect.IsEmpty) {
                            double shrink =
                                -(scaleByEmSize ? System.Math.Min(glyphRun.FontRenderingEmSize / 7, 1.0) : 1.0);
                            rect.Inflate(shrink, shrink);
                        }
                    } else
                        rect = child.Bounds;
                    if (bounds.IsEmpty)
                        bounds = rect;
                    else if (!rect.IsEmpty)
                        bounds.Union(rect);
                }
                // The line was drawn with its baseline at y 0, so the line box's top lies at
                // -Baseline and its bottom at Height - Baseline. Example: Baseline 12, Height 16,
                // Width 100 and ink bounds from (-1,-13) to (101,5) give 1 for all four overhangs.
                if (!bounds.IsEmpty) {
                    request.jyv = -bounds.Left;
                    request.jyw = bounds.Right - request.jyp;
                    request.jyx = -bounds.Top - request.jyu;
                    request.jyy = bounds.Bottom - (request.jyt - request.jyu);
                }
            }
        }

        /// <summary>
        /// Draws the line with origin (0, -Baseline) so that its baseline lands on y 0 in
        /// lineDrawing, then rebuilds glyphRunDrawings from that fresh drawing.
        /// </summary>
        private ValueList<System.Windows.Media.GlyphRunDrawing>
        CollectGlyphRuns(System.Windows.Media.TextFormatting.TextLine line) {
            using (System.Windows.Media.DrawingContext context = this.lineDrawing.Open())
                line.Draw(context, new System.Windows.Point(0, -line.Baseline), System.Windows.Media.TextFormatting.InvertAxes.None);
            this.glyphRunDrawings.bbqk();
            TextLineRenderer.CollectGlyphRunDrawings(this.lineDrawing, this.glyphRunDrawings);
            return this.glyphRunDrawings;
        }

        /// <summary>
        /// Depth-first walk that appends glyph-run drawings in drawing order and descends into
        /// nested groups; other kinds of drawing are skipped.
        /// </summary>
        private static void CollectGlyphRunDrawings(System.Windows.Media.DrawingGroup group, ValueList<System.Windows.Media.GlyphRunDrawing> result) {
            for (int index = 0; index < group.Children.Count; ++index) {
                System.Windows.Media.Drawing child = group.Children[index];
                System.Windows.Media.GlyphRunDrawing glyphRunDrawing =
                    child as System.Windows.Media.GlyphRunDrawing;
                if ((object)glyphRunDrawing != null) {
                    result.bbqf(glyphRunDrawing);
                    continue;
                }
                System.Windows.Media.DrawingGroup drawingGroup =
                    child as System.Windows.Media.DrawingGroup;
                if ((object)drawingGroup != null)
                    TextLineRenderer.CollectGlyphRunDrawings(drawingGroup, result);
            }
        }

        /// <summary>
        /// Lazily yields leaf drawings depth-first, never the groups themselves; AdjustOverhangs
        /// walks it twice, and each walk sees the same sequence.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Media.Drawing>
        EnumerateDrawings(
            System.Windows.Media.DrawingGroup group
        ) {
            for (int index = 0; index < group.Children.Count; index++) {
                System.Windows.Media.Drawing child = group.Children[index];
                if (child is System.Windows.Media.DrawingGroup childGroup) {
                    foreach (System.Windows.Media.Drawing nested in TextLineRenderer.EnumerateDrawings(childGroup))
                        yield return nested;
                }
                else {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// Creates an entry once per key through cacheEntryFactory and returns the stored entry
        /// afterwards.
        /// </summary>
        private CacheEntry GetCacheEntry(EntryKey key) {
            CacheEntry entry;
            if (!this.auqx.TryGetValue(key, out entry))
                this.auqx.Add(key, entry = this.cacheEntryFactory.adpn(key));
            return entry;
        }

        private LanguageTag GetLanguageTag(System.Windows.Markup.XmlLanguage language) {
            // A null language gives a null tag; otherwise the IETF tag is parsed once per
            // XmlLanguage.
            if ((object)language == null)
                return null;
            LanguageTag tag;
            if (!this.languageTags.TryGetValue(language, out tag))
                this.languageTags.Add(language, tag = LanguageTag.FromTag(language.IetfLanguageTag));
            return tag;
        }

        /// <summary>
        /// Frees the formatter and the kept line and break; the fields are nulled so that a repeat
        /// call skips them.
        /// </summary>
        public override void Dispose() {
            this.formatter.Dispose();
            if ((object)this.lastLine != null) {
                this.lastLine.Dispose();
                this.lastLine = (System.Windows.Media.TextFormatting.TextLine)null;
            }

            if ((object)this.lastLineBreak != null) {
                this.lastLineBreak.Dispose();
                this.lastLineBreak = (System.Windows.Media.TextFormatting.TextLineBreak)null;
            }
        }

        /// <summary>
        /// WPF text source over a TextRunList. It maps each character index to a WPF run, keeps one
        /// EmbeddedObjectRun per object position and supplies the preceding text as context.
        /// </summary>
        private sealed class LineTextSource : System.Windows.Media.TextFormatting.TextSource {

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly TextRunList runs;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly TextContent2 textContent;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly double pixelsPerDip;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly FontResolver2 fontResolver;

            /// <summary>
            /// Sorted object positions, aligned by index with embeddedObjects; both lists are
            /// created on the first embedded object, so FindEmbeddedObject reports -1 until then.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private ValueList<int> objectPositions;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private ValueList<TextLineRenderer.EmbeddedObjectRun> embeddedObjects;

            /// <summary>
            /// A single cache for the life of the source, handed to every FormatLine call on the
            /// same runs.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly System.Windows.Media.TextFormatting.TextRunCache runCache;

            public LineTextSource(
                TextRunList runs,
                TextContent2 textContent,
                double pixelsPerDip,
                FontResolver2 fontResolver
            ) {
                this.runs = runs;
                this.textContent = textContent;
                this.pixelsPerDip = pixelsPerDip;
                this.fontResolver = fontResolver;
                this.runCache = new System.Windows.Media.TextFormatting.TextRunCache();
                // A NaN density leaves the base PixelsPerDip at its default.
                if (!double.IsNaN(pixelsPerDip))
                    this.PixelsPerDip = pixelsPerDip;
            }

            public System.Windows.Media.TextFormatting.TextRunCache
            GetRunCache() {
                return this.runCache;
            }

            public override System.Windows.Media.TextFormatting.TextRun
            GetTextRun(
                int textSourceCharacterIndex
            ) {
                // The run kind decides which WPF run is built; characters are exposed as a slice
                // of the whole text, with nbh as the offset and nbi as the length.
                TextRun3 run =
                    TextEngine.MatchRun(this.runs, textSourceCharacterIndex, false, this.fontResolver);
                switch (run.nbj()) {
                case RunKind.Characters:
                    return new System.Windows.Media.TextFormatting.TextCharacters(
                        this.runs.GetText(),
                        run.nbh(),
                        run.nbi(),
                        run.nbk().rmw(this.textContent, this.pixelsPerDip)
                    );
                case RunKind.EmbeddedObject: {
                    if (this.objectPositions == null) {
                        this.objectPositions = new ValueList<int>();
                        this.embeddedObjects = new ValueList<TextLineRenderer.EmbeddedObjectRun>();
                    }
                    TextLineRenderer.EmbeddedObjectRun embeddedObject;
                    // A negative search result is complemented into the insertion index, and the
                    // same index is used for embeddedObjects so the two lists stay aligned. A
                    // known position returns the stored instance, which matters because Draw
                    // records its origin on that instance and FormatLine reads it back.
                    int index = this.objectPositions.bbql(textSourceCharacterIndex);
                    if (index < 0) {
                        index = ~index;
                        this.objectPositions.bbqg(index, textSourceCharacterIndex);
                        this.embeddedObjects.bbqg(
                            index,
                            embeddedObject = new TextLineRenderer.EmbeddedObjectRun(
                                new System.Windows.Media.TextFormatting.CharacterBufferReference(
                                    this.runs.GetText(),
                                    run.nbh()
                                ),
                                run.nbi(),
                                run.nbk().rmw(this.textContent, this.pixelsPerDip),
                                this.runs.FindSource(textSourceCharacterIndex)
                            )
                        );
                    } else
                        embeddedObject = this.embeddedObjects[index];
                    return embeddedObject;
                }
                case RunKind.EndOfLine:
                    return new System.Windows.Media.TextFormatting.TextEndOfLine(
                        run.nbi(),
                        run.nbk().rmw(this.textContent, this.pixelsPerDip)
                    );
                case RunKind.EndOfParagraph:
                    return new System.Windows.Media.TextFormatting.TextEndOfParagraph(
                        run.nbi(),
                        run.nbk().rmw(this.textContent, this.pixelsPerDip)
                    );
                default:
                    throw new System.InvalidOperationException();
                }
            }

            public override System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange>
            GetPrecedingText(int textSourceCharacterIndexLimit) {
                // A zero-length run yields an empty span with no range; character runs give their
                // culture and characters, and any other kind gives only its length with
                // EmptyPrecedingText.
                TextRun3 run = this.runs.GetRunEndingAt(textSourceCharacterIndexLimit);
                if (run.nbi() == 0)
                    return new System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange>(
                        0,
                        (System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange)null
                    );
                switch (run.nbj()) {
                case RunKind.Characters:
                    return new System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange>(
                        run.nbi(),
                        new System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange(
                            run.nbk().rmd().ResolveCultureInfo(),
                            new System.Windows.Media.TextFormatting.CharacterBufferRange(
                                run.nbl().GetText(),
                                run.nbh(),
                                run.nbi()
                            )
                        )
                    );
                default:
                    return new System.Windows.Media.TextFormatting.TextSpan<System.Windows.Media.TextFormatting.CultureSpecificCharacterBufferRange>(
                        run.nbi(),
                        TextLineRenderer.EmptyPrecedingText
                    );
                }
            }

            public override int
            GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex) {
                return textSourceCharacterIndex;
            }

            public int
            FindEmbeddedObject(
                int position,
                out TextLineRenderer.EmbeddedObjectRun embeddedObject
            ) {
                // Returns the position of the first object at or after position, or -1. Example:
                // with objects at 3 and 9, position 5 gives 9, 9 gives 9, and 10 gives -1.
                if (this.objectPositions == null) {
                    embeddedObject = null;
                    return -1;
                }
                int index1 = this.objectPositions.bbql(position);
                if (index1 >= 0) {
                    embeddedObject = this.embeddedObjects[index1];
                    return this.objectPositions[index1];
                } else {
                    int index2 = ~index1;
                    if (index2 < this.objectPositions.Count) {
                        embeddedObject = this.embeddedObjects[index2];
                        return this.objectPositions[index2];
                    } else {
                        embeddedObject = null;
                        return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Embedded object handed to WPF that asks its BidiParagraph for size, baseline, bounds and
        /// break rules; its Draw only records the origin it is drawn at.
        /// </summary>
        private sealed class EmbeddedObjectRun : System.Windows.Media.TextFormatting.TextEmbeddedObject {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly BidiParagraph model;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly System.Windows.Media.TextFormatting.CharacterBufferReference characterBufferReference;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly int length;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly System.Windows.Media.TextFormatting.TextRunProperties properties;

            /// <summary>
            /// Zero until Draw runs; FormatLine reads it right after CollectGlyphRuns has drawn the
            /// line.
            /// </summary>
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private System.Numerics.Vector2 position;

            internal EmbeddedObjectRun(System.Windows.Media.TextFormatting.CharacterBufferReference characterBufferReference, int length, System.Windows.Media.TextFormatting.TextRunProperties properties, BidiParagraph model) {
                this.characterBufferReference = characterBufferReference;
                this.length = length;
                this.properties = properties;
                this.model = model;
            }

            public BidiParagraph GetModel() {
                return this.model;
            }

            public override System.Windows.Media.TextFormatting.CharacterBufferReference
                CharacterBufferReference =>
                this.characterBufferReference;

            public override int
                Length => this.length;

            public override System.Windows.Media.TextFormatting.TextRunProperties
                Properties =>
                this.properties;

            public override System.Windows.LineBreakCondition
                BreakBefore => TextLineRenderer.EmbeddedObjectRun.ToLineBreakCondition(
                    this.GetModel().__n56eb1ca0bfe6f413ca3a892b()
                );

            public override System.Windows.LineBreakCondition
                BreakAfter => TextLineRenderer.EmbeddedObjectRun.ToLineBreakCondition(
                    this.GetModel().__n6dde5393b11f39df51f4f8ac()
                );

            public override bool
                HasFixedSize =>
                this.GetModel().__n5b2105ab8ae60f3a114c5e45();

            public System.Numerics.Vector2 GetPosition() {
                return this.position;
            }

            private void
            SetPosition(
                System.Numerics.Vector2 value
            ) {
                this.position = value;
            }

            public override System.Windows.Media.TextFormatting.TextEmbeddedObjectMetrics
            Format(double remainingParagraphWidth) {
                double baseline;
                // Size and baseline come from the model, measured against the width left in the
                // paragraph.
                DoubleSize size = this.GetModel().__n923113057e2fa483a1f5eb58(remainingParagraphWidth, out baseline);
                return new System.Windows.Media.TextFormatting.TextEmbeddedObjectMetrics(size.GetWidth(), size.GetHeight(), baseline);
            }

            public override System.Windows.Rect ComputeBoundingBox(
                bool rightToLeft,
                bool sideways
            ) {
                // sideways is not used; only the direction reaches the model.
                return (System.Windows.Rect)
                    this.GetModel().__ncef2b1cd6fd75f055734d239(rightToLeft);
            }

            public override void Draw(
                System.Windows.Media.DrawingContext drawingContext,
                System.Windows.Point origin,
                bool rightToLeft,
                bool sideways
            ) {
                // Nothing is rendered here; the origin, relative to a baseline at y 0, is kept so
                // that FormatLine can place the object.
                this.SetPosition(MatrixExtensions.FromWpfPoint(in origin));
            }

            private static System.Windows.LineBreakCondition
            ToLineBreakCondition(
                LineBreakPolicy policy
            ) {
                // Maps each policy to the WPF condition of the same name; any other value throws.
                switch (policy) {
                case LineBreakPolicy.BreakRestrained:
                    return System.Windows.LineBreakCondition.BreakRestrained;
                case LineBreakPolicy.BreakPossible:
                    return System.Windows.LineBreakCondition.BreakPossible;
                case LineBreakPolicy.BreakDesired:
                    return System.Windows.LineBreakCondition.BreakDesired;
                case LineBreakPolicy.BreakAlways:
                    return System.Windows.LineBreakCondition.BreakAlways;
                default:
                    throw new System.InvalidOperationException();
                }
            }
        }
    }
