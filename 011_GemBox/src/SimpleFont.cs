/*
 * Wraps a simple font dictionary, deriving widths, font descriptor, encoding, metrics and a
 * Unicode map lazily from its entries and caching each in a CachedValue field. Setters write
 * changes back into Entries and clear the caches that depend on them, such as the Unicode map
 * after an encoding change. The second constructor builds a new dictionary from ready-made parts
 * and seeds the caches with them. For text extraction, the map from GetDescriptor is tried before
 * the Unicode map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract partial class SimpleFont : FontBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CodeRange> cachedWidths;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<DocumentContext> cachedDescriptor;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CharMapBase> cachedEncoding;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<CharMap> cachedMetrics;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<SurrogatePairReader> cachedUnicodeMap;
    private protected abstract SurrogatePairReader BuildUnicodeMap();

    protected abstract CharMap BuildFallbackMetrics();

    private protected SimpleFont(PdfDictionary a) : base(a)
    {
    }

    internal SimpleFont(ParserBase a, GradientFunction b, CodeRange c, DocumentContext d, CharMapBase e, CharMap f) : base(a, b)
    {
        // Seeds the caches from the arguments so they are not parsed back from the dictionary,
        // then writes the dictionary entries.
        cachedWidths = c;
        cachedDescriptor = d;
        cachedEncoding = e;
        cachedMetrics = f;
        ResetFontType();
        SetNameEntry(d.GetFontName());
        // FirstChar and LastChar start at 0 with an empty Widths array; the supplied widths stay
        // only in the cache until SyncWidthsToEntries writes them out.
        SetFirstChar(0);
        SetLastChar(0);
        SetWidthsEntry(PdfArray.Create());
        SetEncodingReference(d);
        if (e is not null)
        {
            SourceKind flags = e.GetBaseEncoding();
            PdfValue encoding;

            // A non-default base encoding is written as a name; otherwise the encoding is written
            // as an indirect dictionary built from e.
            if (flags != default)
            {
                encoding = EnumMapper.ToInvCode<SourceKind>(flags);
            }
            else
            {
                encoding = IndirectObject.Create(ResourceDictionary.Create((CharacterMap)e).GetDictionary());
            }

            SetEncodingEntry(encoding);
        }

        // When b is given, its CMap stream is added through SetOptionalEntry as a reference.
        if (b is not null)
        {
            SetOptionalEntry(CMapStreamObject.Create(b).GetPdfObject().CreateReference());
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName
        subtypeKey = new(PdfNames.Subtype, PdfObjectType.Name, 262, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null),
        firstCharKey = new(PdfNames.FirstChar, PdfObjectType.Number, 263, PdfVersion.PDF_1_0, ReferenceFlags.Required, null),
        lastCharKey = new(PdfNames.LastChar, PdfObjectType.Number, 263, PdfVersion.PDF_1_0, ReferenceFlags.Required, null),
        widthsKey = new(PdfNames.Widths, PdfObjectType.Array, 263, PdfVersion.PDF_1_0, ReferenceFlags.Required, ReferenceFlags.Indirect),
        encodingKey = new(PdfNames.Encoding, PdfObjectType.Unknown, 263, PdfVersion.PDF_1_0, ReferenceFlags.Optional, null);

    /// <summary>
    /// Key for the FontDescriptor entry, which is required and written as an indirect reference.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly VersionedName
        encodingDictionaryKey = new(PdfNames.FontDescriptor, PdfObjectType.Dictionary, 263, PdfVersion.PDF_1_0, ReferenceFlags.Required, ReferenceFlags.Indirect);

    internal sealed override IndexMatcher GetFontFile() => IndexMatcher.Default;

    private protected sealed override CurveBase2 CreateProgram() => GetWidths();

    private protected override CharacterDecoder CreateOutline()
    {
        // The Unicode map falls back to the standard character map's when UnicodeMap is null; a
        // GetDescriptor map, when present, is tried before it.
        SurrogatePairReader defaultDecode = UnicodeMap ?? Defaults.GetStandardCharMap().GetUnicodeMap();
        GradientFunction? toUnicode = GetDescriptor();

        return toUnicode is null ? defaultDecode : new FallbackCharacterMapper(toUnicode, defaultDecode);
    }

    private protected sealed override EmptyLookup CreateGlyphTable() => throw new NotSupportedException();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal SurrogatePairReader UnicodeMap
    {
        get
        {
            CachedValue<SurrogatePairReader> g;

            // Built once by BuildUnicodeMap; SetEncodingEntry resets this cache so the next read
            // rebuilds it.
            if (!cachedUnicodeMap.HasValue)
            {
                g = BuildUnicodeMap();
                cachedUnicodeMap = g;
            }
            else
            {
                g = cachedUnicodeMap;
            }

            return g.Value;
        }
    }

    internal sealed override bool IsSymbolic() => true;

    internal sealed override bool UsesCustomWidths() => false;

    internal void SetSubtype(BinarySequence a) => Entries.SetEntry(subtypeKey, a);

    private void SetFirstChar(byte a) => Entries.SetEntry(firstCharKey, PdfInteger.Create(a));

    private void SetLastChar(byte a) => Entries.SetEntry(lastCharKey, PdfInteger.Create(a));

    private void SetWidthsEntry(PdfArray? a) => Entries.SetEntry(widthsKey, a);

    private protected void SetEncodingReference(DocumentContext? a) => Entries.SetEntry(encodingDictionaryKey, a?.GetPdfObject());

    private PdfValue GetEncodingEntry() => Entries.GetEntry(encodingKey);

    /// <summary>
    /// Resets the cached Unicode map so the next UnicodeMap read rebuilds it for the new entry.
    /// </summary>
    private void SetEncodingEntry(PdfValue a)
    {
        Entries.SetEntry(encodingKey, a);
        cachedUnicodeMap = default;
    }

    /// <summary>
    /// Widths come from the dictionary only when FirstChar, LastChar and Widths are all present.
    /// </summary>
    private protected bool HasWidthEntries() => Entries.ContainsKey(firstCharKey.GetName()) && Entries.ContainsKey(lastCharKey.GetName()) && Entries.ContainsKey(widthsKey.GetName());

    private bool HasFontDescriptorEntry() => Entries.ContainsKey(encodingDictionaryKey.GetName());

    private protected bool HasEncodingEntry() => Entries.ContainsKey(encodingKey.GetName());

    internal CodeRange GetWidths()
    {
        CachedValue<CodeRange> g;

        // First access builds widths via CreateWidthsFromDescriptor; ClearWidths and ReplaceWidths
        // change what later calls return.
        if (!cachedWidths.HasValue)
        {
            g = CreateWidthsFromDescriptor();
            cachedWidths = g;
        }
        else
        {
            g = cachedWidths;
        }

        return g.Value;
    }

    private protected void ReplaceWidths(CodeRange a)
    {
        // The cache is set first because SyncWidthsToEntries reads cachedWidths.Value.
        cachedWidths = a;
        SyncWidthsToEntries();
    }

    internal void SetWidth(byte a, double b)
    {
        // Updates the cached width and the Widths array element at a minus the first code, e.g.
        // first code 32 and a 65 write element 33.
        CodeRange widths = GetWidths();

        widths[a] = b;
        GetWidthsArray()![a - widths.GetFirstCode()] = NumericValue.Create(b);
    }

    internal sealed override DocumentContext? GetFontDescriptor()
    {
        CachedValue<DocumentContext> g;

        if (!cachedDescriptor.HasValue)
        {
            g = LoadFontDescriptor();
            cachedDescriptor = g;
        }
        else
        {
            g = cachedDescriptor;
        }

        return g.Value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CharMapBase? FontDescriptor
    {
        get
        {
            CachedValue<CharMapBase> g;

            // Parsed once from the Encoding entry by CharMapBase.FromValue.
            if (!cachedEncoding.HasValue)
            {
                g = CharMapBase.FromValue(GetEncodingEntry());
                cachedEncoding = g;
            }
            else
            {
                g = cachedEncoding;
            }

            return g.Value;
        }
        // Stores the map and writes its source back as the Encoding entry, which also resets the
        // Unicode map; value must not be null.
        private protected set
        {
            cachedEncoding = value;
            SetEncodingEntry(value!.GetSource());
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal CharMap? Metrics
    {
        get
        {
            CachedValue<CharMap> g;

            // Built once by LoadMetrics on first access.
            if (!cachedMetrics.HasValue)
            {
                g = LoadMetrics();
                cachedMetrics = g;
            }
            else
            {
                g = cachedMetrics;
            }

            return g.Value;
        }
    }

    private protected virtual CodeRange CreateWidthsFromDescriptor()
    {
        // With all three entries, each Widths element is resolved; a non-number element takes the
        // descriptor's MissingWidth, or NaN when there is none. E.g. [500, null] with MissingWidth
        // 250 gives [500, 250].
        if (HasWidthEntries())
        {
            byte firstChar = GetFirstChar();
            byte lastChar = GetLastChar();

            PdfArray array = GetWidthsArray()!;
            double[] widths = new double[array.Count];

            DocumentContext? metrics = GetFontDescriptor();
            double defaultWidth = metrics != null && metrics.HasMissingWidth() ? metrics.GetMissingWidth() : double.NaN;

            for (int i = 0; i < widths.Length; i++)
            {
                PdfValue element = array[i].Resolve();
                widths[i] = element.GetKind() is ValueKind.Number ? ((NumericValue)element).GetDouble() : defaultWidth;
            }

            return new CodeRange(firstChar, lastChar, widths, defaultWidth);
        }
        else
        {
            // Without width entries the range covers only code 0, holding MissingWidth or NaN,
            // which is also the default width.
            DocumentContext? metrics = GetFontDescriptor();

            if (metrics != null && metrics.HasMissingWidth())
            {
                double width = metrics.GetMissingWidth();
                return new CodeRange(0, 0, new[] { width }, width);
            }

            return new CodeRange(0, 0, new[] { double.NaN }, double.NaN);
        }
    }

    private protected static CodeRange ApplyDifferences(CodeRange a, Dictionary<char, double> b, CharMapBase? c)
    {
        // Builds a 256-entry table in which a code that c maps to a character listed in b takes
        // b's width and every other code keeps a's. A new 0–255 range replaces a only if some
        // width differs; with no encoding, a is returned as is.
        if (c is null)
        {
            return a;
        }

        double[] widths = new double[256];
        bool changed = false;

        for (int i = 0; i < widths.Length; i++)
        {
            var code = (byte)i;
            char cid;
            double width;
            ByteSegment glyphName;

            if (c.TryGetChar(code, out cid, out glyphName) && b.TryGetValue(cid, out width))
            {
                widths[code] = width;
                if (width != a[code])
                {
                    changed = true;
                }
            }
            else
            {
                widths[code] = a[code];
            }
        }

        if (changed)
        {
            a = new(0, 255, widths, a.DefaultWidth);
        }

        return a;
    }

    internal void SyncWidthsToEntries()
    {
        // Reads the cache directly, so widths must already be cached, as ReplaceWidths ensures.
        CodeRange widths = cachedWidths.Value;

        SetFirstChar(widths.GetFirstCode());
        SetLastChar(widths.GetLastCode());

        // Creates the Widths array if it is missing, otherwise empties it, then adds one number
        // per code from first to last inclusive, e.g. 32 to 126 gives 95 entries.
        PdfArray w;
        if (!Entries.ContainsKey(widthsKey.GetName()))
        {
            SetWidthsEntry(w = PdfArray.Create(widths.GetLastCode() - widths.GetFirstCode() + 1));
        }
        else
        {
            w = GetWidthsArray()!;
            w.Clear();
        }

        for (int i = widths.GetFirstCode(); i <= widths.GetLastCode(); i++)
        {
            w.Add(NumericValue.Create(widths[(byte)i]));
        }

        ResetMetrics();
    }

    /// <summary>
    /// The next GetWidths call rebuilds the widths from the dictionary entries.
    /// </summary>
    internal void ClearWidths() => cachedWidths = default;

    private DocumentContext? LoadFontDescriptor()
    {
        // Type1 fonts without a FontDescriptor entry whose BaseFont names a standard font use that
        // standard font's descriptor; Type3 and TrueType fonts without the entry get null; all
        // other cases are read from the dictionary.
        PdfObjectType2 type = GetFontType();

        if (type == PdfObjectType2.Type1 && !HasFontDescriptorEntry())
        {
            StandardFontKind fontSet;
            if ((fontSet = GetBaseFont().ToStandardFont()) != default)
            {
                return StandardFontLoader.GetStandardFont(fontSet).GetFontDescriptor();
            }
        }

        if (type is PdfObjectType2.Type3 or PdfObjectType2.TrueType)
        {
            if (!HasFontDescriptorEntry())
            {
                return null;
            }
        }

        return ReadFontDescriptor();
    }

    private CharMap? LoadMetrics()
    {
        // Type1 fonts with no encoding use the standard font's character map when BaseFont names
        // one; otherwise, and for MMType1 without an encoding, symbolic descriptor flags give null
        // and anything else gives the standard character map. Encoded Type1 and MMType1 fonts and
        // all TrueType fonts use BuildFallbackMetrics; other types get null.
        switch (GetFontType())
        {
            case PdfObjectType2.Type1:
                if (GetEncoding() is null)
                {
                    StandardFontKind fontSet;
                    if ((fontSet = GetBaseFont().ToStandardFont()) != default)
                    {
                        return StandardFontLoader.GetStandardFont(fontSet).GetCharMap();
                    }

                    return GetFontDescriptor() is { } descriptor && FontClassifier.IsSymbolic(descriptor.GetFlags()) ? null : Defaults.GetStandardCharMap();
                }

                return BuildFallbackMetrics();

            case PdfObjectType2.MMType1:
                if (GetEncoding() is not null)
                {
                    return BuildFallbackMetrics();
                }

                return GetFontDescriptor() is { } descriptor && FontClassifier.IsSymbolic(descriptor.GetFlags()) ? null : Defaults.GetStandardCharMap();

            case PdfObjectType2.TrueType:
                return BuildFallbackMetrics();

            default:
                return null;
        }
    }

    /// <summary>
    /// The Encoding entry must be a dictionary owned by a ResourceDictionary; loads a, or the
    /// cached encoding cast to CharacterMap when a is null.
    /// </summary>
    internal void SetEncodingObject(CharacterMap? a) => ((ResourceDictionary)((PdfDictionary)GetEncodingEntry()!).Owner!).Load(a ?? (CharacterMap)cachedEncoding.Value);

    internal ByteSegment GetCharacterMetrics(byte a)
    {
        // Returns the glyph name for code a from the encoding, else from Metrics; when the last
        // map consulted exists but gives no name, the NotDefName segment is returned. If the
        // encoding has no name and Metrics is null, the result is an empty segment even though an
        // encoding exists.
        ByteSegment glyphName = default;

        CharMapBase? encd = FontDescriptor;
        encd?.TryGetGlyph(a, out glyphName);
        if (glyphName.Bytes is null)
        {
            encd = Metrics;
            encd?.TryGetGlyph(a, out glyphName);
        }

        return glyphName.Bytes is not null || encd == null ? glyphName : Defaults.NotDefName.GetSegment();
    }

    /// <summary>
    /// Tries toUnicodeMap first and uses fallbackDecoder only when that yields no characters.
    /// </summary>
    private protected sealed class FallbackCharacterMapper : CharacterDecoder
    {
        private readonly GradientFunction toUnicodeMap;
        private readonly CharacterDecoder fallbackDecoder;

        public FallbackCharacterMapper(GradientFunction toUnicode, CharacterDecoder fallback)
        {
            toUnicodeMap = toUnicode;
            fallbackDecoder = fallback;
        }

        public override bool TryMapCharacter(ByteSegment a, int b, System.Text.StringBuilder c, out int d)
        {
            if (toUnicodeMap.TryMap(in a, out var glyphName))
            {
                // A multi-byte result is appended by ByteOrderMarks.AppendChars, which returns the
                // character count; a single byte becomes one char; an empty result counts as a
                // miss.
                if (glyphName.GetLength() > 1)
                {
                    d = ByteOrderMarks.AppendChars(c, glyphName);
                }
                else if (glyphName.GetLength() > 0)
                {
                    c.Append((char)glyphName[0]);
                    d = 1;
                }
                else
                {
                    d = 0;
                }
            }
            else
            {
                d = 0;
            }

            // Returns true when d is non-zero; otherwise the fallback decoder's result and count
            // stand.
            return d is not 0 || fallbackDecoder.TryMapCharacter(a, b, c, out d);
        }
    }
}
