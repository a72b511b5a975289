/// <summary>
/// Holds several independent helpers used in PDF and font handling. A row-filter stream replaces
/// each sample after a row's first pixel with its difference from the sample one pixel to the left,
/// kept within the sample's bit range, and then writes the row to the wrapped stream. A font
/// resolver turns a family and style key into an interned descriptor. It tries, in order, its own
/// per-name selections, a result cache, the system fonts and an optional fallback callback, and it
/// stores each outcome, failures included. A text-state record tracks which text parameters were
/// explicitly set and supplies the equality and hashing used for sharing. The remaining types adapt
/// typed resources to an untyped base, read and write a fixed-layout font table, and hold a
/// process-wide string-info provider.
/// </summary>
internal sealed class PredictorStream : FilterStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int colors;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int bitsPerComponent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int columns;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] rowBuffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int[] previousSamples;
    public PredictorStream(int colors, int bitsPerComponent, int columns, System.IO.Stream stream, bool leaveOpen = false) : base(stream, leaveOpen)
    {
        this.colors = colors;
        this.bitsPerComponent = bitsPerComponent;
        this.columns = columns;
        // Rounds the row's bit count up to whole bytes. For example, 3 colors × 1 bit × 5 columns
        // = 15 bits gives (15 + 7) / 8 = 2 bytes.
        rowBuffer = new byte[(colors * bitsPerComponent * columns + 7) / 8];
        previousSamples = new int[colors];
        SetBuffer(new System.ArraySegment<byte>(rowBuffer));
    }
    /// <summary>
    /// Works on rowBuffer in place, then writes the whole buffer to the base stream. The first
    /// pixel's samples are left as they are. Every later sample becomes current minus its left
    /// neighbour, masked to the bit depth. Depth 3, and any depth without a case, writes the row
    /// unchanged.
    /// </summary>
    protected override void DecodeRows()
    {
        int current, previous;
        switch (bitsPerComponent)
        {
        case 1:
            {
                BitCursor2 bits = new BitCursor2(rowBuffer, 0, 7);
                for (int sample = 0; sample < colors; sample++)
                {
                    // The first pixel is only read to seed previousSamples and is never written,
                    // so its samples stay literal.
                    previousSamples[sample] = bits.GetBit();
                    bits.MoveNext();
                }
                for (int pixel = 1; pixel < columns; pixel++)
                {
                    for (int sample = 0; sample < colors; sample++)
                    {
                        previous = previousSamples[sample];
                        // The original value is stored before the slot is overwritten, so the next
                        // pixel subtracts the true neighbour rather than a difference.
                        previousSamples[sample] = current = bits.GetBit();
                        // C# % keeps the sign of the dividend, and & 1 folds negatives into range.
                        // For example, current 0 and previous 1 give -1 % 2 = -1, and -1 & 1 = 1.
                        bits.SetValue((current - previous) % 2 & 1);
                        bits.MoveNext();
                    }
                }
                break;
            }
        case 2:
            {
                BitCursor pairs = new BitCursor(rowBuffer, 0, 6);
                for (int sample = 0; sample < colors; sample++)
                {
                    previousSamples[sample] = pairs.CurrentValue();
                    pairs.MoveNext();
                }
                for (int pixel = 1; pixel < columns; pixel++)
                {
                    for (int sample = 0; sample < colors; sample++)
                    {
                        previous = previousSamples[sample];
                        previousSamples[sample] = current = pairs.CurrentValue();
                        // Same wraparound for two-bit samples: 0 - 3 = -3, -3 % 4 = -3, and -3 & 3
                        // = 1.
                        pairs.SetValue((current - previous) % 4 & 3);
                        pairs.MoveNext();
                    }
                }
                break;
            }
        case 4:
            {
                NibbleCursor nibbles = new NibbleCursor(rowBuffer, 0, 4);
                for (int sample = 0; sample < colors; sample++)
                {
                    previousSamples[sample] = nibbles.CurrentNibble();
                    nibbles.MoveNext();
                }
                for (int pixel = 1; pixel < columns; pixel++)
                {
                    for (int sample = 0; sample < colors; sample++)
                    {
                        previous = previousSamples[sample];
                        previousSamples[sample] = current = nibbles.CurrentNibble();
                        // Four-bit example: 2 - 15 = -13, -13 % 16 = -13, and -13 & 15 = 3.
                        nibbles.SetValue((current - previous) % 16 & 15);
                        nibbles.MoveNext();
                    }
                }
                break;
            }
        case 8:
            {
                ByteCursor bytes = new ByteCursor(rowBuffer, 0);
                for (int sample = 0; sample < colors; sample++)
                {
                    previousSamples[sample] = bytes.GetByte();
                    bytes.MoveNext();
                }
                for (int pixel = 1; pixel < columns; pixel++)
                {
                    for (int sample = 0; sample < colors; sample++)
                    {
                        previous = previousSamples[sample];
                        current = bytes.GetByte();
                        previousSamples[sample] = current;
                        // In the default unchecked context the byte cast keeps the low eight bits
                        // of a negative remainder. For example, 10 - 200 = -190 is stored as 66.
                        bytes.SetByte((byte)((current - previous) % 256));
                        bytes.MoveNext();
                    }
                }
                break;
            }
        case 16:
            {
                BigEndianCursor words = new BigEndianCursor(rowBuffer, 0);
                for (int sample = 0; sample < colors; sample++)
                {
                    previousSamples[sample] = words.CurrentValue();
                    words.MoveNext();
                }
                for (int pixel = 1; pixel < columns; pixel++)
                {
                    for (int sample = 0; sample < colors; sample++)
                    {
                        previous = previousSamples[sample];
                        previousSamples[sample] = current = words.CurrentValue();
                        // Sixteen-bit example: 5 - 65535 = -65530, and -65530 & 65535 = 6.
                        words.SetValue((current - previous) % 65536 & 65535);
                        words.MoveNext();
                    }
                }
                break;
            }
        // Three-bit samples skip differencing and go straight to the write below.
        case 3:
            break;
        }
        // Runs after every depth, so the row reaches the base stream whether or not it was
        // differenced.
        StreamExtensions2.WriteBlock(GetBaseStream(), rowBuffer);
    }
    /// <summary>
    /// Zeroes the buffer from index to its end, then processes it as a full row. A partly filled
    /// row is therefore padded with zero bytes before being differenced and written.
    /// </summary>
    protected override void ClearFromIndex(int index)
    {
        for (int position = index; position < rowBuffer.Length; position++)
        {
            rowBuffer[position] = 0;
        }
        DecodeRows();
    }
}
/// <summary>
/// Resolves font keys to interned FontDescriptor2 and TextFont instances. The descriptors field
/// keeps one result per key, including null for keys nothing could satisfy, so each key is searched
/// once.
/// </summary>
internal sealed class FontResolver2
{
    internal readonly System.Uri BaseUri;
    private FontSourceSet sourceSet;
    /// <summary>
    /// Maps a chosen face to the element passed on to descriptor creation. The default returns the
    /// face itself.
    /// </summary>
    private readonly System.Func<FaceSource, Element2> faceMapper;
    /// <summary>
    /// Optional. Receives the family name, italic, bold, code point and the element found so far
    /// (null when nothing was found), and returns the element to use.
    /// </summary>
    private readonly System.Func<string, bool, bool, int, Element2, Element2> fallbackResolver;
    /// <summary>
    /// Selections already matched, keyed by family name regardless of case. TryMatchFace fills it
    /// whenever a match came from a cache lookup.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, FontSelectionBase> selectionsByName = new System.Collections.Generic.Dictionary<string, FontSelectionBase>(System.StringComparer.OrdinalIgnoreCase);
    private readonly System.Collections.Generic.Dictionary<Property2, FontDescriptor2> descriptors = new System.Collections.Generic.Dictionary<Property2, FontDescriptor2>();
    private readonly GlyphBuffer glyphBuffer = new GlyphBuffer();
    private readonly TextFont scratchFont = new TextFont();
    private readonly ResultCache resultCache = new ResultCache();
    public FontResolver2(System.Uri baseUri, System.Func<string, System.Collections.Generic.IEnumerable<string>> substitutions = null, System.Func<FaceSource, Element2> faceMapper = null, System.Func<string, bool, bool, int, Element2, Element2> fallbackResolver = null)
    {
        BaseUri = baseUri;
        SetSourceSet(new FontSourceSet(this, substitutions));
        this.faceMapper = faceMapper ?? (face => face);
        this.fallbackResolver = fallbackResolver;
    }
    public FontSourceSet GetSourceSet()
    {
        return sourceSet;
    }
    private void SetSourceSet(FontSourceSet value)
    {
        sourceSet = value;
    }
    public TextFont GetFont(string familyName, bool italic, bool bold, double size)
    {
        return GetFont(Property2.Create(familyName, italic, bold), size);
    }
    /// <summary>
    /// Tries the key as given, then once more after the source set rewrites it, using code point -1
    /// both times. The exception message names the rewritten family. The failed first attempt
    /// leaves a null entry for the original key.
    /// </summary>
    public TextFont GetFont(Property2 key, double size)
    {
        FontDescriptor2 descriptor;
        if (TryGetFont(key, -1, out descriptor))
        {
            return GetFont(descriptor, size);
        }
        key = GetSourceSet().Resolve(key, 32);
        if (TryGetFont(key, -1, out descriptor))
        {
            return GetFont(descriptor, size);
        }
        throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898209751), key.GetFamilyName()));
    }
    /// <summary>
    /// Cache keys use the normalized family name. With a base URI the key text gets a fixed prefix,
    /// so URI-scoped and global entries for the same family stay distinct.
    /// </summary>
    private bool TryGetCachedSelection(System.Uri baseUri, string familyName, out FontSelectionBase selection)
    {
        familyName = Property2.NormalizeName(familyName);
        return resultCache.TryResolve(CacheKey.Create(baseUri, baseUri != null ? ResourceStrings.ResolveString(1898210842) + familyName : familyName), out selection);
    }

    internal bool TryGetFontEntry(Property2 key, out bool isKnown, out FontSelectionBase selection)
    {
        // isKnown is true only when the name came from selectionsByName. The || short-circuits, so
        // the cache is consulted only on a miss, and its hits are later recorded by name in
        // TryMatchFace.
        return (isKnown = selectionsByName.TryGetValue(key.GetFamilyName(), out selection)) || TryGetCachedSelection(BaseUri, key.GetFamilyName(), out selection);
    }
    /// <summary>
    /// On a miss in descriptors, tries in order: the name-based or URI-scoped selection, the global
    /// cache entry when a base URI is set, a system font with bold and italic simulation flags, and
    /// finally the fallback callback. The successful paths store their descriptor through
    /// CreateDescriptor. The last path stores whatever the fallback produced, null included.
    /// </summary>
    public bool TryGetFont(Property2 key, int codePoint, out FontDescriptor2 descriptor)
    {
        if (!descriptors.TryGetValue(key, out descriptor))
        {
            bool isKnown;
            FontSelectionBase selection;
            if (TryGetFontEntry(key, out isKnown, out selection) && TryMatchFace(key, codePoint, selection, isKnown, out descriptor))
            {
                return true;
            }
            // Repeats the cache lookup without the base URI. It passes isKnown as false, so a hit
            // is remembered by family name.
            if (BaseUri != null && TryGetCachedSelection(null, key.GetFamilyName(), out selection) && TryMatchFace(key, codePoint, selection, false, out descriptor))
            {
                return true;
            }
            // For example, a bold italic key asks the system loader for BoldSimulation |
            // ItalicSimulation.
            FontSimulation simulations = FontSimulation.None;
            if (key.IsBold())
            {
                simulations |= FontSimulation.BoldSimulation;
            }
            if (key.IsItalic())
            {
                simulations |= FontSimulation.ItalicSimulation;
            }
            CacheEntry systemFace = FontLoader.LoadSystemFont(key.GetFamilyName(), simulations);
            if (systemFace != null)
            {
                descriptor = CreateDescriptor(key, codePoint, (FaceSource)systemFace);
                return true;
            }
            TryGetFallbackFont(key, codePoint, out descriptor);
            // Storing a null result makes later lookups for this key return false straight from
            // the dictionary. Add would throw on a duplicate key, which the outer TryGetValue
            // rules out.
            descriptors.Add(key, descriptor);
            return descriptor != null;
        }
        return descriptor != null;
    }
    public bool TryGetFallbackFont(Property2 key, int codePoint, out FontDescriptor2 descriptor)
    {
        if (fallbackResolver != null)
        {
            Element2 element = fallbackResolver.Invoke(key.GetFamilyName(), key.IsItalic(), key.IsBold(), codePoint, null);
            if (element != null)
            {
                // Uses the overload that does not record the key, because TryGetFont adds it
                // itself afterwards.
                descriptor = CreateDescriptor(FontExtensions.ResolveFont(element));
                return true;
            }
        }
        descriptor = null;
        return false;
    }
    /// <summary>
    /// For a non-fallback selection, takes the first face whose family name matches the key and
    /// reads the variant carrying the key's simulations. When bold is wanted and that variant is
    /// simulated, it checks the same family's variant without bold simulation. If that variant's
    /// weight is already Bold or more, it is used instead, so a real bold face wins over a
    /// synthetic one. The first matching candidate always ends the loop.
    /// </summary>
    internal bool TryMatchFace(Property2 key, int codePoint, FontSelectionBase selection, bool isKnown, out FontDescriptor2 descriptor)
    {
        CacheEntry face = null;
        if (!selection.IsFallback())
        {
            foreach (CacheEntry candidate in selection.GetFaces())
            {
                if (candidate.GetFamily().GetName().Equals(key.GetFamilyName(), System.StringComparison.OrdinalIgnoreCase))
                {
                    face = candidate.GetFamily()[key.GetSimulations()];
                    if (face == null || !key.IsBold() || !face.HasSimulation())
                    {
                        break;
                    }
                    CacheEntry regular = candidate.GetFamily()[key.GetSimulations() & ~FontSimulation.BoldSimulation];
                    if (regular == null)
                    {
                        break;
                    }
                    if (!(regular.GetStyle().GetWeight() >= GemBox.Drawing.FontWeights.Bold))
                    {
                        break;
                    }
                    face = regular;
                    break;
                }
            }
        }
        if (face == null)
        {
            // Reached when nothing matched exactly, or when the selection is a fallback: the face
            // collection picks the closest face for the key's query.
            face = selection.GetFaces().FindBestMatch(key.GetFaceQuery(selection)) as CacheEntry;
        }
        if (face != null)
        {
            if (key.IsBold())
            {
                // Adds synthetic bold only when all three hold: the face carries no simulations,
                // is not already synthetic bold, and is lighter than Bold.
                if ((int)face.GetDescriptor().GetSimulations() == 0 && !face.IsSyntheticBold())
                {
                    if (face.GetStyle().GetWeight() < GemBox.Drawing.FontWeights.Bold)
                    {
                        face = CacheEntry.CreateBoldSimulation(face);
                    }
                }
            }
            // isKnown skips the lookup for names that are already recorded. ContainsKey is still
            // checked because Add throws on duplicates.
            if (!isKnown && !selectionsByName.ContainsKey(key.GetFamilyName()))
            {
                selectionsByName.Add(key.GetFamilyName(), selection);
            }
            descriptor = CreateDescriptor(key, codePoint, (FaceSource)face);
            return true;
        }
        descriptor = null;
        return false;
    }
    private FontDescriptor2 CreateDescriptor(Property2 key, int codePoint, FaceSource source)
    {
        // The fallback callback gets the mapped element and may substitute another. The key is
        // then recorded, and Add throws if this key already has a descriptor.
        Element2 element = faceMapper.Invoke(source);
        if (fallbackResolver != null)
        {
            element = fallbackResolver.Invoke(key.GetFamilyName(), key.IsItalic(), key.IsBold(), codePoint, element);
        }
        FontDescriptor2 descriptor = CreateDescriptor(FontExtensions.ResolveFont(element));
        descriptors.Add(key, descriptor);
        return descriptor;
    }
    private FontDescriptor2 CreateDescriptor(FaceSource source)
    {
        // A fallback source is replaced by the best style match in its family's fallback. A source
        // with a collection name is treated as a CID font. The shared scratch descriptor is filled
        // and passed to the interner, and callers keep the interner's return value.
        CacheEntry face = (source.IsFallback() ? ((CustomFontFamily)(object)source.GetFamily()).ResolveFallback().GetFaces().FindBestMatch(source.GetStyle()) : source) as CacheEntry;
        CidFont cidFont = source.GetCollectionName() != null ? (CidFont)(object)source : null;
        FontDescriptor2 descriptor = scratchFont.GetFontDescriptor();
        descriptor.Initialize(face, cidFont, cidFont?.GetCollectionName());
        return glyphBuffer.Interner.Intern(descriptor);
    }
    internal TextFont GetFont(FontDescriptor2 descriptor, double size)
    {
        // Refills the single shared scratchFont on every call and interns it. Callers use the
        // returned instance.
        scratchFont.Assign(descriptor.GetFace(), descriptor.GetSource(), descriptor.GetName(), size);
        return glyphBuffer.Interner.Intern(scratchFont);
    }
    internal GlyphRun4 LayoutText(string text, TextFont font, Brush4 brush, BidiDirection direction, LanguageTag language)
    {
        return glyphBuffer.Shape(text, font, brush, direction, language);
    }
    internal TextFont ScaleFont(TextFont font, double size)
    {
        // The comparison is exact, so any different size, however small the change, goes through
        // GetFont and the interner.
        if (size == font.GetSize())
        {
            return font;
        }
        return GetFont(font.GetFontDescriptor(), size);
    }
}
/// <summary>
/// Text parameters for content drawing, with setFlags recording which of them were explicitly
/// assigned. Equality and hashing cover all values plus setFlags, so two states that hold the same
/// numbers but differ in what was set are distinct.
/// </summary>
internal sealed class TextState : CacheableItem<TextState>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly TextState Default;
    /// <summary>
    /// Set to CharacterSpacing | WordSpacing | HorizontalScaling | Font | Rise, value 87. These are
    /// the flags GetUnsetFlags can report.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly TextState.TextStateFlags trackedFlags;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double characterSpacing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double wordSpacing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double horizontalScaling;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double leading;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double fontSize;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private double rise;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private GemBox.Pdf.Content.Text.PdfBasicFont font;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private PaintMode renderingMode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool knockout;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextState.TextStateFlags setFlags;
    /// <summary>
    /// Cached result of GetOrCreateState, kept only on frozen instances.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private TextGlyphBox glyphBox;
    private TextState()
    {
    }
    static TextState()
    {
        TextState state = new TextState();
        state.characterSpacing = 0d;
        state.wordSpacing = 0d;
        state.horizontalScaling = 1d;
        state.leading = 0d;
        state.font = null;
        // NaN marks a missing size. Equality, hashing and the size helpers each handle it
        // separately.
        state.fontSize = double.NaN;
        state.renderingMode = PaintMode.Fill;
        state.rise = 0d;
        state.knockout = true;
        state.setFlags = TextState.TextStateFlags.None;
        // Frozen, which lets GetOrCreateState cache a glyph box on the shared default.
        state.SetFrozen(true);
        Default = state;
        trackedFlags = TextState.TextStateFlags.CharacterSpacing | TextState.TextStateFlags.WordSpacing | TextState.TextStateFlags.HorizontalScaling | TextState.TextStateFlags.Font | TextState.TextStateFlags.Rise;
    }
    /// <summary>
    /// A frozen state builds its glyph box once and caches it. An unfrozen state can still change,
    /// so it either delegates to the cache's shared instance, passing a null cache to stop the
    /// recursion, or builds a fresh box on each call.
    /// </summary>
    internal TextGlyphBox GetOrCreateState(PdfObjectCache cache)
    {
        if (IsFrozen())
        {
            if (glyphBox == null)
            {
                glyphBox = TextGlyphBox.Create(this, true);
            }
            return glyphBox;
        }
        if (cache != null)
        {
            return cache.GetShared(this).GetOrCreateState(null);
        }
        return TextGlyphBox.Create(this, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override ApplyScope GetTypeKind()
    {
        return ApplyScope.Text;
    }
    public double GetCharacterSpacing()
    {
        return characterSpacing;
    }
    public void SetCharacterSpacing(double value)
    {
        // The flag is marked on every call, even when the new value equals the old one.
        this.SetProperty<double>(ref characterSpacing, value);
        setFlags |= TextState.TextStateFlags.CharacterSpacing;
    }
    public double GetWordSpacing()
    {
        return wordSpacing;
    }
    public void SetWordSpacing(double value)
    {
        this.SetProperty<double>(ref wordSpacing, value);
        setFlags |= TextState.TextStateFlags.WordSpacing;
    }
    public double GetHorizontalScaling()
    {
        return horizontalScaling;
    }
    public void SetHorizontalScaling(double value)
    {
        this.SetProperty<double>(ref horizontalScaling, value);
        setFlags |= TextState.TextStateFlags.HorizontalScaling;
    }
    public double GetLeading()
    {
        return leading;
    }
    public void SetLeading(double value)
    {
        this.SetProperty<double>(ref leading, value);
        setFlags |= TextState.TextStateFlags.Leading;
    }
    public GemBox.Pdf.Content.Text.PdfBasicFont GetFont()
    {
        return font;
    }
    public void SetFont(GemBox.Pdf.Content.Text.PdfBasicFont value)
    {
        this.SetProperty<GemBox.Pdf.Content.Text.PdfBasicFont>(ref font, value);
        setFlags |= TextState.TextStateFlags.Font;
    }
    public double GetFontSize()
    {
        return fontSize;
    }
    public void SetFontSize(double value)
    {
        this.SetProperty<double>(ref fontSize, value);
        // Font size shares the Font flag with the font itself.
        setFlags |= TextState.TextStateFlags.Font;
    }
    public PaintMode GetRenderingMode()
    {
        return renderingMode;
    }
    public void SetRenderingMode(PaintMode value)
    {
        this.SetProperty<PaintMode>(ref renderingMode, value);
        setFlags |= TextState.TextStateFlags.RenderingMode;
    }
    public double GetRise()
    {
        return rise;
    }
    public void SetRise(double value)
    {
        this.SetProperty<double>(ref rise, value);
        setFlags |= TextState.TextStateFlags.Rise;
    }
    public bool GetKnockout()
    {
        return knockout;
    }
    public void SetKnockout(bool value)
    {
        this.SetProperty<bool>(ref knockout, value);
        setFlags |= TextState.TextStateFlags.Knockout;
    }
    public GemBox.Pdf.Content.Text.PdfBasicFont GetFontAndSize(out double size)
    {
        size = fontSize;
        return font;
    }
    private double ScaleFontSize(double size)
    {
        // Scales a size by one thousandth. For example, size 12 with horizontal scaling 1 gives
        // 0.012. Horizontal scaling applies only when there is no font or the font lacks vertical
        // metrics, and NaN stays NaN.
        if (!double.IsNaN(size))
        {
            if (font == null || !font.HasVerticalMetrics())
            {
                return size * 0.001d * horizontalScaling;
            }
            return size * 0.001d;
        }
        return double.NaN;
    }
    public double GetScaledFontSize()
    {
        return ScaleFontSize(fontSize);
    }
    private double GetAscentForSize(double size)
    {
        // With no font the width defaults to 225. For example, size 12 at scaling 1 gives 225 ×
        // 0.012 × 0.95 = 2.565.
        return System.Math.Abs(font?.GetDefaultWidth() ?? 225d) * ScaleFontSize(size) * 0.95d;
    }
    public double GetAscent()
    {
        return GetAscentForSize(fontSize);
    }
    /// <summary>
    /// Adjusts the size by the matrix's vertical-to-horizontal scale ratio, so scales 2 and 4
    /// double it. A zero scale on either axis falls back to the plain size, which avoids dividing
    /// by zero.
    /// </summary>
    public double GetAscentForSize(in GemBox.Pdf.Content.PdfMatrix matrix)
    {
        double scaleX = default(double);
        double scaleY = default(double);
        GemBox.Pdf.Content.PdfMatrix copy = matrix;
        copy.GetScale(out scaleX, out scaleY);
        if (!(scaleX == 0d) && !(scaleY == 0d))
        {
            return GetAscentForSize(fontSize * scaleY / scaleX);
        }
        return GetAscentForSize(fontSize);
    }
    public GemBox.Pdf.Content.PdfMatrix GetTextMatrix()
    {
        // With the default NaN size, both scale entries of the matrix are NaN.
        return new GemBox.Pdf.Content.PdfMatrix(fontSize * horizontalScaling, 0d, 0d, fontSize, 0d, rise);
    }
    public bool IsSet(TextState.TextStateFlags flags)
    {
        // True when any of the given flags is set. IsNotSet is true only when none of them is.
        return (setFlags & flags) != 0;
    }
    public bool IsNotSet(TextState.TextStateFlags flags)
    {
        return (setFlags & flags) == 0;
    }
    public void AddFlags(TextState.TextStateFlags flags)
    {
        this.SetProperty<TextState.TextStateFlags>(ref setFlags, setFlags | flags);
    }
    internal TextState.TextStateFlags GetUnsetFlags()
    {
        // For example, with setFlags = Font (16), ~16 & 87 = 71, meaning CharacterSpacing,
        // WordSpacing, HorizontalScaling and Rise are still unset. Leading, RenderingMode and
        // Knockout never appear in the result.
        return (TextState.TextStateFlags)(~(int)setFlags & (int)trackedFlags);
    }
    /// <summary>
    /// Returns false when none of the requested flags is set. A Font flag that is both requested
    /// and set counts as different whatever its value. CharacterSpacing, WordSpacing, Rise and
    /// Leading count only when set and unequal to Default. HorizontalScaling, RenderingMode and
    /// Knockout are not compared, so a request made only of those yields false.
    /// </summary>
    internal bool DiffersFromDefault(TextState.TextStateFlags flags)
    {
        if (IsNotSet(flags))
        {
            return false;
        }
        if ((flags & TextState.TextStateFlags.Font) == 0 || !IsSet(TextState.TextStateFlags.Font))
        {
            if ((flags & TextState.TextStateFlags.CharacterSpacing) == 0 || !IsSet(TextState.TextStateFlags.CharacterSpacing) || Comparers.Comparer2.Equals(characterSpacing, Default.characterSpacing))
            {
                if ((flags & TextState.TextStateFlags.WordSpacing) == 0 || !IsSet(TextState.TextStateFlags.WordSpacing) || Comparers.Comparer2.Equals(wordSpacing, Default.wordSpacing))
                {
                    if ((flags & TextState.TextStateFlags.Rise) == 0 || !IsSet(TextState.TextStateFlags.Rise) || Comparers.Comparer2.Equals(rise, Default.rise))
                    {
                        return (flags & TextState.TextStateFlags.Leading) != 0 && IsSet(TextState.TextStateFlags.Leading) && !Comparers.Comparer2.Equals(leading, Default.leading);
                    }
                }
            }
        }
        return true;
    }
    protected override bool IsEqualTo(TextState other)
    {
        // Fonts compare by reference, not by content.
        if (knockout == other.knockout && renderingMode == other.renderingMode && setFlags == other.setFlags && object.ReferenceEquals(font, other.font) && Comparers.Comparer2.Equals(characterSpacing, other.characterSpacing) && Comparers.Comparer2.Equals(wordSpacing, other.wordSpacing) && Comparers.Comparer2.Equals(horizontalScaling, other.horizontalScaling) && Comparers.Comparer2.Equals(leading, other.leading) && Comparers.Comparer2.Equals(rise, other.rise))
        {
            // A NaN size matches only another NaN size, so two unset sizes are equal.
            if (!double.IsNaN(fontSize))
            {
                return Comparers.Comparer2.Equals(fontSize, other.fontSize);
            }
            return double.IsNaN(other.fontSize);
        }
        return false;
    }
    protected override void AddToHash(ref System.HashCode hash)
    {
        hash.Add(Comparers.Comparer2.GetHashCode(characterSpacing));
        hash.Add(Comparers.Comparer2.GetHashCode(wordSpacing));
        hash.Add(Comparers.Comparer2.GetHashCode(horizontalScaling));
        hash.Add(Comparers.Comparer2.GetHashCode(leading));
        hash.Add(EqualityExtensions.GetSafeHashCode(font));
        // NaN sizes hash as 0, so states that IsEqualTo treats as equal also hash alike.
        hash.Add(double.IsNaN(fontSize) ? 0 : Comparers.Comparer2.GetHashCode(fontSize));
        hash.Add((int)renderingMode);
        hash.Add(Comparers.Comparer2.GetHashCode(rise));
        hash.Add(knockout.GetHashCode());
        hash.Add((int)setFlags);
    }
    public override TextState CloneState(PdfDocumentCopier copier)
    {
        TextState clone = base.CloneState(copier);
        // An unfrozen clone drops its glyph box so one is rebuilt from the clone's own values,
        // which may change. Frozen clones keep theirs.
        if (!clone.IsFrozen())
        {
            clone.glyphBox = null;
        }
        return clone;
    }
    protected override void ResolveFont(PdfDocumentCopier copier)
    {
        // Without a copier the font reference stays as it is. With one, a non-null font is
        // replaced by its copy for that copier.
        if (copier != null)
        {
            font = font?.CopyFor(copier);
        }
    }
    /// <summary>
    /// Combinable bit flags. Each setter ORs in its own bit, and SetFontSize uses Font.
    /// </summary>
    internal enum TextStateFlags : int
    {
        None = 0,
        CharacterSpacing = 1,
        WordSpacing = 2,
        HorizontalScaling = 4,
        Leading = 8,
        Font = 16,
        RenderingMode = 32,
        Rise = 64,
        Knockout = 128
    }
}
/// <summary>
/// Typed front over ContentResourceBase. The sealed overrides cast between the base's untyped
/// resource, wrapper and profile and the generic parameters, so a value of the wrong type fails
/// with InvalidCastException at the cast.
/// </summary>
internal abstract class ResourceHolder<TContent, TWrapper, TColorProfile> : ContentResourceBase where TContent : ContentNode2 where TWrapper : PageGeneratorBase<TContent, TColorProfile> where TColorProfile : ColorProfileBase, new()
{
    private TContent content;
    private TWrapper wrapper;
    public abstract void ApplyTo(BoundingBoxBase box, TColorProfile profile);
    protected ResourceHolder()
    {
    }
    public TContent GetResource()
    {
        return content;
    }
    private void SetResource(TContent value)
    {
        content = value;
    }
    public TWrapper GetWrapper()
    {
        return wrapper;
    }
    protected void SetWrapper(TWrapper value)
    {
        wrapper = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override sealed ContentNode2 GetResourceBase()
    {
        return (ContentNode2)GetResource();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override sealed void SetResourceBase(ContentNode2 value)
    {
        SetResource((TContent)value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override sealed RenderedItem GetWrapperBase()
    {
        return (RenderedItem)GetWrapper();
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override sealed void SetWrapperBase(RenderedItem value)
    {
        // Setting the wrapper also replaces the resource with the wrapper's content, keeping the
        // two paired. A null wrapper makes the GetContent call throw.
        SetWrapper((TWrapper)value);
        SetResource(GetWrapper().GetContent());
    }
    protected sealed override void ApplyBase(BoundingBoxBase box, ColorProfileBase profile)
    {
        ApplyTo(box, (TColorProfile)profile);
    }
}
/// <summary>
/// Font table holding a fixed 36-byte record of version, metric and caret fields. It reads and
/// writes the record field by field and keeps it whole when subsetting.
/// </summary>
internal sealed class MaxProfileTable : FontTable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int version;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short ascent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short descent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short lineGap;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short advanceHeightMax;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short minTopSideBearing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short minBottomSideBearing;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short yMaxExtent;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short caretSlopeRise;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short caretSlopeRun;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short caretOffset;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private short metricDataFormat;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal ushort maxComponentDepth;
    public MaxProfileTable()
    {
    }
    internal static FontTable Create()
    {
        return new MaxProfileTable();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetTag()
    {
        // Fixed tag value that identifies this table.
        return 1986553185u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool IsSupported()
    {
        return true;
    }
    /// <summary>
    /// Reads a four-byte version, ten signed 16-bit fields, four 16-bit values that are discarded,
    /// metricDataFormat, and an unsigned maxComponentDepth. The length argument is not consulted.
    /// </summary>
    internal override void WriteData(FieldReader reader, uint length)
    {
        version = reader.ReadInt32Alt();
        ascent = reader.ReadInt16();
        descent = reader.ReadInt16();
        lineGap = reader.ReadInt16();
        advanceHeightMax = reader.ReadInt16();
        minTopSideBearing = reader.ReadInt16();
        minBottomSideBearing = reader.ReadInt16();
        yMaxExtent = reader.ReadInt16();
        caretSlopeRise = reader.ReadInt16();
        caretSlopeRun = reader.ReadInt16();
        caretOffset = reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        metricDataFormat = reader.ReadInt16();
        maxComponentDepth = reader.ReadUInt16();
        // Version 65537 is stored as 69632, so BuildTable writes 69632 back out.
        if (version == 65537)
        {
            version = 69632;
        }
    }
    internal override uint BuildTable(PackedWriter writer, out System.Nullable<uint> checksum)
    {
        // 4 + 10×2 + 4×2 + 2 + 2 = 36 bytes, matching the fields written below.
        writer.SetLength(36u);
        writer.WriteInt32Signed(version);
        writer.WriteInt16(ascent);
        writer.WriteInt16(descent);
        writer.WriteInt16(lineGap);
        writer.WriteInt16(advanceHeightMax);
        writer.WriteInt16(minTopSideBearing);
        writer.WriteInt16(minBottomSideBearing);
        writer.WriteInt16(yMaxExtent);
        writer.WriteInt16(caretSlopeRise);
        writer.WriteInt16(caretSlopeRun);
        writer.WriteInt16(caretOffset);
        // The four discarded fields are written as zeros.
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(0);
        writer.WriteInt16(metricDataFormat);
        writer.WriteUInt16(maxComponentDepth);
        // No precomputed checksum is supplied.
        checksum = null;
        return writer.GetLength();
    }
    internal override FontTable CreateSubset(System.Collections.Generic.ICollection<ushort> glyphs)
    {
        // Glyph subsetting leaves this table unchanged: the subset is a plain clone, and
        // SubsetGlyphs does nothing.
        return CloneWithoutExtensions();
    }
    internal override void SubsetGlyphs(FontTable source, System.Collections.Generic.ICollection<ushort> glyphs)
    {
    }
}
/// <summary>
/// Process-wide holder for a single StringInfoProvider. SetProvider must run before GetResource,
/// and a later call replaces the provider for every caller.
/// </summary>
internal static class ProviderHost
{
    private static StringInfoProvider provider;
    public static void SetProvider(StringInfoProvider value)
    {
        provider = value;
    }
    /// <summary>
    /// The provider check comes before the argument check, so with no provider even a null name
    /// raises InvalidOperationException.
    /// </summary>
    internal static IStringInfo GetResource(string name)
    {
        if (provider == null)
        {
            throw new System.InvalidOperationException(ResourceStrings.ResolveString(1898367742));
        }
        if (name == null)
        {
            throw new System.ArgumentNullException(ResourceStrings.ResolveString(1898367760));
        }
        return provider.GetStringInfo(name);
    }
}
