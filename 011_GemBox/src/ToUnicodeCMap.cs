/*
 * Models a composite font dictionary whose encoding entry is read as a CMap and whose
 * DescendantFonts array holds one descendant font; most font data is delegated to that descendant.
 * The CMap and the descendant are either resolved lazily from the dictionary and cached, or
 * supplied directly when a font is built in code. For text decoding, CreateOutline picks in order
 * a map from GetDescriptor, a Unicode map derived from CID system info or an embedded font
 * program, or a code-to-character dictionary built from the encoding's named items. A factory
 * registered in the static constructor lets ObjectSource create instances from parsed
 * dictionaries.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Represents the Type 0 font.
/// </summary>
internal sealed partial class ToUnicodeCMap : FontBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName EncodingEntry;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly VersionedName DescendantFontsEntry;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EncodingCMap cachedFont;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PdfCompositeFontBase descendantFont;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CachedValue<GradientFunction> unicodeMap;

    static ToUnicodeCMap()
    {
        // Both entries are declared Required and available from PDF 1.0; the first is typed
        // Integer and the second Array.
        EncodingEntry = new VersionedName(StringTable.Get(-1060719203), PdfObjectType.Integer, 288, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(Nullable<ReferenceFlags>));
        DescendantFontsEntry = new VersionedName(StringTable.Get(-1061102749), PdfObjectType.Array, 288, PdfVersion.PDF_1_0, ReferenceFlags.Required, default(Nullable<ReferenceFlags>));

        // Because this runs in the static constructor, the factory is registered before the type
        // is first used.
        ObjectSource.Register(PdfObjectFactory.ForDictionary<ToUnicodeCMap>(dictionary => new ToUnicodeCMap(dictionary)));
    }

    private ToUnicodeCMap(PdfDictionary context) : base(context)
    {
    }

    internal ToUnicodeCMap(ParserBase owner, GradientFunction key, BinarySequence newValue, PdfCompositeFontBase descendantFont) : base(owner, key)
    {
        // A font built in code starts with the IdentityH CMap and the given descendant, so neither
        // lazy loader runs for it.
        cachedFont = PredefinedCMaps.IdentityH;
        this.descendantFont = descendantFont;
        unicodeMap = (GradientFunction)null;

        ResetFontType();
        // A predefined composite font keeps its base font name; any other gets a new PdfName built
        // from that name and newValue, the same value that is written as the encoding entry.
        SetNameEntry(descendantFont is PredefinedCompositeFont ? descendantFont.GetBaseFontName() : new PdfName(descendantFont.GetBaseFontName(), newValue));
        SetEncodingValue(newValue);

        // The descendant is stored first so that its indirect reference can go into the
        // one-element DescendantFonts array.
        PdfArray fonts = PdfArray.Create(1);
        fonts.Add(descendantFont.Store().GetReference());
        SetDescendantFonts(fonts);

        // The CMap stream built from key is attached through its indirect reference.
        SetOptionalEntry(CMapStreamObject.Create(key).GetPdfObject().GetIndirectReference());
    }

    internal override IndexMatcher GetFontFile()
        => GetCachedFont();

    private protected override CurveBase2 CreateProgram()
        => GetEncoding2().GetFontDescriptor();

    private protected override EmptyLookup2 DecodeCharacters(TextStyle style)
        => GetEncoding2().DecodeCharacters(style, this.UsesCustomWidths());

    private protected override CharacterDecoder CreateOutline()
    {
        // Order of preference: a map from GetDescriptor, then the Unicode map, then a dictionary
        // lookup built from the encoding's named items.
        GradientFunction map = this.GetDescriptor();
        if (map != null)
            return new MappedRangeLookup(map);

        GradientFunction toUnicodeMap = this.GetUnicodeMap();
        if (toUnicodeMap == null)
            return this.CreateDictionaryLookup();
        else
            return new TwoByteLookup(toUnicodeMap);
    }

    private CharacterDecoder CreateDictionaryLookup()
    {
        // Applies only when the encoding is a CachedStreamReader whose loaded content is a
        // NamedItemGroup2; otherwise the empty decoder is returned.
        if (this.GetEncoding() is CachedStreamReader font && font.GetOrLoad() is NamedItemGroup2 cmap)
        {
            var mapDictionary = new System.Collections.Generic.Dictionary<int, char>();
            var chars = StringBuilderPool.Acquire(16);

            foreach (Element4 entry in cmap.GetItems())
            {
                // An entry needs an int code and text that does not start with the fixed prefix; a
                // later entry with the same code overwrites an earlier one.
                if (entry.GetCode() is int key && entry.Text != null && !entry.Text.StartsWith(StringTable.Get(-1060730732)))
                {
                    chars.Length = 0;
                    // Each char is cut to its low byte before the name is decoded, and only names
                    // that decode to exactly one character are kept.
                    NameCodec.AppendEncodedName(new ByteSegment(Array.ConvertAll<char, byte>(entry.Text.ToCharArray(), ch => (byte)ch)), false, chars);

                    if (chars.Length == 1)
                        mapDictionary[key] = chars[0];
                }
            }

            StringBuilderPool.Release(chars);

            // If no entry qualifies, the empty map falls through to CharacterDecoder.Empty.
            if (mapDictionary.Count > 0)
                return new DictionaryLookup(mapDictionary);
        }

        return CharacterDecoder.Empty;
    }

    private protected override EmptyLookup CreateGlyphTable()
        => GetEncoding2().GetEncoding();

    /// <summary>
    /// Wraps a new, unattached dictionary and then sets its font type to Type0.
    /// </summary>
    internal static ToUnicodeCMap CreateEmpty()
    {
        var result = new ToUnicodeCMap(PdfDictionary.Create());
        result.ResetFontType();

        return result;
    }

    internal override void ResetFontType()
    {
        // The base reset runs first so that Type0 is the value that remains.
        base.ResetFontType();

        SetFontType(PdfObjectType2.Type0);
    }

    internal override PdfObjectType2 GetFontType()
        => PdfObjectHelper.GetEnumValue(this, true, false, PdfObjectType2.Type0);

    internal override void SetFontType(PdfObjectType2 value)
        => PdfObjectHelper.SetEnumValue(this, value, true, false, PdfObjectType2.Type0);

    private PdfValue GetEncodingValue()
        => this.Entries.GetEntry(EncodingEntry);

    private void SetEncodingValue(PdfValue value)
        => this.Entries.SetEntry(EncodingEntry, value);

    private void SetDescendantFonts(PdfArray value)
        => this.Entries.SetEntry(DescendantFontsEntry, value);

    internal override bool IsSymbolic()
        => false;

    internal override bool UsesCustomWidths()
        => GetCachedFont().UsesCustomWidths();

    internal override DocumentContext GetFontDescriptor()
        => GetEncoding2().GetDocumentContext();

    /// <summary>
    /// Loaded from the encoding entry on first use, then reused.
    /// </summary>
    internal EncodingCMap GetCachedFont()
        => cachedFont ?? (cachedFont = LoadCachedFont());

    /// <summary>
    /// Resolves the first element of the DescendantFonts array on first use and keeps it.
    /// </summary>
    internal PdfCompositeFontBase GetEncoding2()
        => descendantFont ?? (descendantFont = LoadDescendantFont());

    internal GradientFunction GetUnicodeMap()
    {
        CachedValue<GradientFunction> cached;
        // The map is computed only while unicodeMap has no value; later calls return the cached
        // result.
        if (!unicodeMap.HasValue())
            cached = unicodeMap = CreateUnicodeMap();
        else
            cached = unicodeMap;

        return cached;
    }

    private EncodingCMap LoadCachedFont()
        => CMapReader.Read(GetEncodingValue());

    private PdfCompositeFontBase LoadDescendantFont()
        => PdfCompositeFontBase.FromDictionary((PdfDictionary)GetDescendantFonts()[0].Resolve());

    private GradientFunction CreateUnicodeMap()
    {
        // The kind comes from the encoding CMap's CID system info, or from the descendant font's
        // when the CMap reports the default kind.
        var encoding = GetCachedFont().GetCidSystemInfo().GetKind();
        if (encoding == default(GradientKind))
            encoding = GetEncoding2().GetCidSystemInfo().GetKind();

        // A preset for that kind wins, and the font program is consulted only when no preset
        // exists.
        GradientFunction preset = GradientPresets.GetCached(encoding);
        if (preset != null)
            return preset;

        try
        {
            var encodingName = GetCachedFont().GetNameEntry().GetCMapName();

            // For Identity-H or Identity-V with an embedded program, the map combines the
            // program's character map with the descendant's CMap mapping. That mapping is left out
            // when the descendant uses identity encoding.
            if ((encodingName == CMapName.Identity_H || encodingName == CMapName.Identity_V) && this.GetEncoding() is EmbeddedFontProgram font)
                return GradientFunction.Create(font.GetProgram().GetCharacterMap(), GetEncoding2().IsIdentityEncoding() ? null : GetEncoding2().CMap.GetMapping());
        }
        catch { }

        // Any exception while building that map is swallowed, so the result is null and
        // CreateOutline falls back to the dictionary lookup.
        return null;
    }

    private protected override BinaryTableBase CreateEncoding()
        => GetEncoding2().GetFontProgram();

    private sealed class MappedRangeLookup : CharacterDecoder
    {
        private readonly GradientFunction map;

        public MappedRangeLookup(GradientFunction map)
        {
            this.map = map;
        }

        public override bool TryMap(ByteSegment bytes, int code, System.Text.StringBuilder output, out int count)
        {
            // The full byte sequence is tried first. If that fails and the code is two bytes with
            // a leading zero, the low byte alone is retried; for example, 00 41 becomes 41.
            if (map.TryLookup(bytes, out var mapped))
                count = ByteOrderMarks.AppendText(output, mapped);
            else if (bytes.GetLength() == 2 && bytes[0] == 0)
            {
                bytes = bytes.Slice(1, 1);

                if (map.TryLookup(bytes, out mapped))
                    count = ByteOrderMarks.AppendText(output, mapped);
                else
                    count = 0;
            }
            else
                count = 0;

            // Success means at least one character was appended.
            return count > 0;
        }
    }

    private sealed class DictionaryLookup : CharacterDecoder
    {
        private readonly System.Collections.Generic.Dictionary<int, char> map;

        public DictionaryLookup(System.Collections.Generic.Dictionary<int, char> map)
        {
            this.map = map;
        }

        public override bool TryMap(ByteSegment bytes, int code, System.Text.StringBuilder output, out int count)
        {
            // Keyed by the numeric code rather than the bytes; a hit always adds exactly one
            // character.
            if (map.TryGetValue(code, out var s))
            {
                output.Append(s);

                count = 1;
                return true;
            }

            count = 0;
            return false;
        }
    }

    private sealed class TwoByteLookup : CharacterDecoder
    {
        /// <summary>
        /// One scratch buffer per thread, so decoders running on different threads do not overwrite
        /// each other's bytes.
        /// </summary>
        [ThreadStaticAttribute]
        private static ByteSegment buffer;

        private readonly GradientFunction map;

        public TwoByteLookup(GradientFunction map)
        {
            this.map = map;
        }

        private static ByteSegment GetBuffer()
        {
            // The default segment has no array, so each thread allocates its two bytes on first
            // use.
            if (buffer.Bytes == null)
                return buffer = new ByteSegment(new byte[2]);

            return buffer;
        }

        public override bool TryMap(ByteSegment bytes, int code, System.Text.StringBuilder output, out int count)
        {
            var array = GetBuffer();
            // The code is written big-endian and only its low 16 bits are used: 0x1234 becomes 12
            // 34, and 0x11234 gives the same bytes.
            array.Bytes[0] = (byte)(code >> 8);
            array.Bytes[1] = (byte)code;

            if (map.TryLookup(array, out var mapped))
                count = ByteOrderMarks.AppendText(output, mapped);
            else
                count = 0;

            return count > 0;
        }
    }
}
