/// <summary>
/// Wraps a PDF TrueType font dictionary and decides how character codes in shown text reach glyph
/// indices in the font program, choosing among several cmap-based lookups by the font's symbolic
/// flag, its encoding and which cmap subtables exist. Every lookup shares one CharacterMapping that
/// rejects glyph indices at or past the font's glyph count, and the Unicode-based lookups chain to
/// a glyph-name lookup when the cmap fails. Alongside sit separate helpers: a PKCS#11 signing key
/// that handles login and per-use PINs, an image source that converts and crops pixels through
/// pooled buffers, and a palette decoder that writes a one-bit transparency mask. Smaller ones are
/// a packed four-field 32-bit record view, 3D colour bounds that bucket points, an indexed view,
/// and readers for glyph offset tables and offset pairs.
/// </summary>
internal sealed class PdfTrueTypeFont : PdfFontBase {
    /// <summary>
    /// Registers a factory with the object collection so a dictionary read for this type is wrapped
    /// as a PdfTrueTypeFont through the private constructor below.
    /// </summary>
    static PdfTrueTypeFont() {
        GemBox.Pdf.Objects.PdfBasicCollection.RegisterFactory(PdfObjectFactory.ForDictionary<PdfTrueTypeFont>(new System.Func<GemBox.Pdf.Objects.PdfDictionary, PdfTrueTypeFont>((GemBox.Pdf.Objects.PdfDictionary a) => {
                return new PdfTrueTypeFont(a); })));
    }
    /// <summary>
    /// Wraps an existing dictionary without calling Initialize, so its stored entries are kept as
    /// read.
    /// </summary>
    private PdfTrueTypeFont(GemBox.Pdf.Objects.PdfDictionary a) : base(a) {}
    internal PdfTrueTypeFont(TextStateBase a, CharacterMap b, SampledCurve3 c, FontDescriptor3 d, EncodingMap e, EncodingMap2 f) : base(a, b, c, d, e, f) {}
    /// <summary>
    /// Picks how a character code becomes a glyph index in the font program held by a. The number
    /// pairs given to TryGetCmap are TrueType cmap platform and encoding IDs: (3,0) Windows Symbol,
    /// (1,0) Macintosh Roman, (3,1) Windows Unicode. Every lookup returned gets the same
    /// CharacterMapping c.
    /// </summary>
    private protected override FontEncodingMap CreateCmapLookup(CacheEntry a) {
        CachedEncoder b = ActiveCharacterMap;
        PdfTrueTypeFont.CharacterMapping c = PdfTrueTypeFont.CharacterMapping.Create(a, IsEmbedded(), false);
        PdfTrueTypeFont.UnicodeCmapLookup d;
        CharacterMap2 e, f;
        System.ArraySegment<byte>[] g;
        // Symbolic fonts, and fonts with no active encoding, are looked up by raw code first; the
        // Unicode subtable is tried last and only when an encoding exists to decode codes into
        // characters.
        if (b == null || FontFlags.IsSymbolic(GetFontDescriptor().GetFontFlags())) {
            if (a.TryGetCmap(3, 0, true, out e)) {
                // Symbol subtables place their codes in a private-use range, so this lookup
                // combines each code with the base read from the subtable.
                return new PdfTrueTypeFont.OffsetCmapLookup(e, CharacterMapExtensions.GetPrivateUseBase(e), c);
            }
            else if (a.TryGetCmap(1, 0, true, out e)) {
                return new PdfTrueTypeFont.DirectCmapLookup(e, c);
            }
            else if (b != null && a.TryGetCmap(3, 1, false, out e)) {
                // Glyph names from the font serve as a second chance when the Unicode subtable has
                // no usable glyph for the decoded character.
                return new PdfTrueTypeFont.FallbackCmapLookup(b, e, a.TryGetGlyphNames(out g) ? new PdfTrueTypeFont.UnicodeCmapLookup(b, g, null, c) : null, c);
            }
            // No usable subtable was found, so every lookup on the result fails.
            return FontEncodingMap.Empty;
        }
        // Non-symbolic path: the glyph-name lookup, when the font has names, is built once and
        // shared as the fallback of whichever lookup is returned.
        d = a.TryGetGlyphNames(out System.ArraySegment<byte>[] h) ? new PdfTrueTypeFont.UnicodeCmapLookup(b, h, null, c) : null;
        if (a.TryGetCmap(3, 1, false, out f)) {
            return new PdfTrueTypeFont.FallbackCmapLookup(b, f, d, c);
        }
        else if (a.TryGetCmap(1, 0, false, out f)) {
            // For a Macintosh Roman subtable, SymbolCmapLookup re-encodes the decoded character to
            // a single-byte code before the cmap lookup.
            return new PdfTrueTypeFont.SymbolCmapLookup(b, f, d, c);
        }
        else {
            FontEncodingMap n;
            // Last resort: a non-empty fallback cmap is used like a Unicode one; when it is empty,
            // glyph names alone serve, or Empty if the font has none.
            return (f = a.GetFallbackCmap()).Count <= 0 ? (n = d) ?? FontEncodingMap.Empty : new PdfTrueTypeFont.FallbackCmapLookup(b, f, d, c);
        }
    }
    /// <summary>
    /// Uses the active map, or the default encoding when none is set, and when GetFontDescriptor2
    /// returns a map, puts that map in front through a CompositeTextDecoder.
    /// </summary>
    private protected override BaseEncoding GetCharacterMapper() {
        BaseEncoding a = ActiveCharacterMap == null ? BaseEncoding.Default : ActiveCharacterMap;
        CharacterMap b = GetFontDescriptor2();
        return b == null ? a : new PdfFontBase.CompositeTextDecoder(b, a);
    }
    /// <summary>
    /// A FontEncoding that is an EncodingMap2 yields its cached encoder, a FontEncoding2 is built
    /// on top of the default encoding, and any other value gives null.
    /// </summary>
    private protected override CachedEncoder GetCharEncoding() =>
            FontEncoding is EncodingMap2 b ? b.GetCachedEncoder() : FontEncoding is FontEncoding2 c ? c.BuildMap(EncodingTables2.GetDefaultEncoding()) : null;
    /// <summary>
    /// Builds a font on a fresh empty dictionary; Initialize is called because the wrapping
    /// constructor does not set the TrueType flag.
    /// </summary>
    internal static PdfTrueTypeFont CreateEmpty() {
        PdfTrueTypeFont a = new PdfTrueTypeFont(GemBox.Pdf.Objects.PdfDictionary.Create());
        a.Initialize();
        return a;
    }
    internal override void Initialize() {
        base.Initialize();
        SetFlags(PdfObjectType.TrueType);
    }
    internal override PdfObjectType GetFlags() => GemBox.Pdf.Objects.PdfObjectExtensions
        .GetOptionalFlagValue((GemBox.Pdf.PdfObject)this, true, false, PdfObjectType.TrueType);
    internal override void SetFlags(PdfObjectType a) => GemBox.Pdf.Objects.PdfObjectExtensions
        .SetOptionalFlagValue((GemBox.Pdf.PdfObject)this, a, true, false, PdfObjectType.TrueType);
    /// <summary>
    /// Returns a loader over the embedded font program: FontFile2 data is used as is, while
    /// FontFile3 is used only when flagged OpenType and its loader yields a document; otherwise
    /// null.
    /// </summary>
    private protected override StreamHolderBase GetWidthsInfo() {
        FontFileHolder a = GetFontDescriptor().FontFile2;
        if (a != null) {
            return new ResourceLoader(a.GetData());
        }
        if ((a = GetFontDescriptor().FontFile3) != null && a.GetFlags() == PdfObjectType.OpenType) {
            ResourceLoader b = new ResourceLoader(a.GetData());
            return b.GetDocument() == null ? null : b;
        }
        return null;
    }
    /// <summary>
    /// Symbolic fonts with a FontDescriptor3 get no base encoding, so their codes are not
    /// reinterpreted through the default table; every other font uses the default encoding.
    /// </summary>
    protected override EncodingMap2 GetEncodingSource() => GetFontDescriptor() is FontDescriptor3 a && FontFlags.IsSymbolic(a.GetFontFlags()) ? null : EncodingTables2.GetDefaultEncoding();
    private protected override SampledCurve3 ComputeWidths() {
        // With no width information and a base font that names a standard font, widths come from
        // the built-in metrics, mapped through the font's encoding; otherwise the base computation
        // runs.
        if (!HasWidthInfo() && GetBaseFont().GetStandardFont() is StandardFont a && a != default) {
            GlyphMapResult c = StandardFontMetrics.GetFontMetrics(a);
            return PdfFontBase.ApplyEncodingWidths(c.GetDefaultWidths(), c.GetGlyphWidths(), FontEncoding);
        }
        return base.ComputeWidths();
    }
    /// <summary>
    /// Width table that reports 255 for every index, so any glyph checked against it counts as
    /// having a width.
    /// </summary>
    private sealed class FixedWidthTable : WidthTable {
        private FixedWidthTable() {}
        public static readonly WidthTable Instance = new PdfTrueTypeFont.FixedWidthTable();
        public int this[int a] => 255;
    }
    /// <summary>
    /// Check shared by all cmap lookups: a glyph index passes only if it is below the glyph count
    /// and has a positive horizontal or vertical width.
    /// </summary>
    internal readonly struct CharacterMapping {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int glyphCount;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly WidthTable horizontalWidths;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly WidthTable verticalWidths;
        private CharacterMapping(int a, WidthTable b, WidthTable c) {
            glyphCount = a;
            horizontalWidths = b;
            verticalWidths = c;
        }
        /// <summary>
        /// Both width tables are FixedWidthTable.Instance, so HasGlyph reduces to the glyph count
        /// test: with 300 glyphs, index 299 passes and 300 fails.
        /// </summary>
        public static PdfTrueTypeFont.CharacterMapping Create(CacheEntry a, bool b, bool c) => new PdfTrueTypeFont.CharacterMapping(a.GetGlyphCount(), PdfTrueTypeFont.FixedWidthTable.Instance, PdfTrueTypeFont.FixedWidthTable.Instance);
        public bool HasGlyph(int a) => a < glyphCount && (horizontalWidths[a] > 0 || verticalWidths[a] > 0);
    }
    /// <summary>
    /// Lookup through a Unicode subtable: the code is decoded to a character and a glyph name, the
    /// character is looked up in the cmap, and the name lookup is tried when that fails.
    /// </summary>
    internal sealed class FallbackCmapLookup : FontEncodingMap {
        private readonly CachedEncoder encoder;
        private readonly CharacterMap2 cmap;
        private readonly PdfTrueTypeFont.UnicodeCmapLookup unicodeLookup;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;
        public FallbackCmapLookup(CachedEncoder a, CharacterMap2 b, PdfTrueTypeFont.UnicodeCmapLookup c, PdfTrueTypeFont.CharacterMapping d) {
            encoder = a;
            cmap = b;
            unicodeLookup = c;
            mapping = d;
        }
        public override bool IsCharacterBased() => true;
        public override bool TryGetGlyph(int a, out int b) {
            // A failed decode, a missing cmap entry or a glyph past the glyph count all fall
            // through to the name lookup; with no name lookup or no decoded name the result is
            // false with b set to 0.
            return encoder.TryDecode(a, out char c, out ByteSegment d) && cmap.TryGetGlyph((int)c, out b) && mapping.HasGlyph(b)
                    ? true
                    : unicodeLookup != null && d.Data != null ? unicodeLookup.TryGetGlyphByRange(in d, out b) : (b = 0) != 0;
        }
        /// <summary>
        /// Reverse direction: the Unicode value goes straight into the cmap, with no glyph count
        /// check.
        /// </summary>
        public override bool TryGetCharacter(int a, out int b) => cmap.TryGetGlyph(a, out b);
    }
    /// <summary>
    /// Maps glyph names to glyph indices of the font and chains to another name lookup when a name
    /// is not found.
    /// </summary>
    internal sealed class UnicodeCmapLookup : FontEncodingMap {
        private readonly CachedEncoder encoder;
        private readonly System.Collections.Generic.Dictionary<ByteSegment, int> glyphIndices;
        private readonly PdfTrueTypeFont.UnicodeCmapLookup fallback;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;
        public UnicodeCmapLookup(CachedEncoder a, System.ArraySegment<byte>[] b, PdfTrueTypeFont.UnicodeCmapLookup c, PdfTrueTypeFont.CharacterMapping d) {
            encoder = a;
            // Position in the names array is the glyph index; entries without an array are
            // skipped, and for a repeated name the lowest index is kept.
            System.Collections.Generic.Dictionary<ByteSegment, int> e = new System.Collections.Generic.Dictionary<ByteSegment, int>(b.Length);
            for (int f = 0; f < b.Length; f++) {
                System.ArraySegment<byte> g = b[f];
                if (g.Array != null) {
                    ByteSegment h = new ByteSegment(g.Offset, g.Offset + g.Count, g.Array);
                    if (!e.ContainsKey(h)) {
                        e.Add(h, f);
                    }
                }
            }
            glyphIndices = e;
            fallback = c;
            mapping = d;
        }
        public override bool IsCharacterBased() => true;
        public override bool TryGetGlyph(int a, out int b) {
            // The encoder turns the code into a glyph name; a code without a name fails with b set
            // to 0.
            return encoder.TryGetGlyphName(a, out ByteSegment c) ? TryGetGlyphByRange(in c, out b) : (b = 0) != 0;
        }
        public bool TryGetGlyphByRange(in ByteSegment a, out int b) {
            // A name that is found but rejected by the glyph count check is also tried in the
            // fallback chain.
            return glyphIndices.TryGetValue(a, out b) && mapping.HasGlyph(b)
                    ? true
                    : fallback != null ? fallback.TryGetGlyphByRange(in a, out b) : (b = 0) != 0;
        }
        public override bool TryGetCharacter(int a, out int b) {
            // Only values up to 65535 can be cast to char; larger values and characters without a
            // standard glyph name fail.
            if (a <= 65535) {
                ByteSegment c = GlyphNames.GetGlyph((char)a);
                if (c.Data != null) {
                    return TryGetGlyphByRange(in c, out b);
                }
            }
            return (b = 0) != 0;
        }
    }
    /// <summary>
    /// Lookup for a Windows Symbol subtable: the code is ORed with the private-use base before the
    /// cmap lookup, so a base of 0xF000 and code 0x41 give 0xF041.
    /// </summary>
    private sealed class OffsetCmapLookup : FontEncodingMap {
        private readonly CharacterMap2 cmap;
        private readonly int offset;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;
        public OffsetCmapLookup(CharacterMap2 a, int b, PdfTrueTypeFont.CharacterMapping c) {
            cmap = a;
            offset = b;
            mapping = c;
        }
        public override bool IsCharacterBased() => false;
        public override bool TryGetGlyph(int a, out int b) => cmap.TryGetGlyph(offset | a, out b) && mapping.HasGlyph(b);
        /// <summary>
        /// Raw-code lookups offer no reverse direction; this always fails with b set to 0.
        /// </summary>
        public override bool TryGetCharacter(int a, out int b) => (b = 0) != 0;
    }
    /// <summary>
    /// Lookup for a Macintosh Roman subtable when the font has an encoding: the code is decoded to
    /// a character, which the expanded encoding table turns into the code the subtable expects.
    /// </summary>
    private sealed class SymbolCmapLookup : FontEncodingMap {
        private readonly CachedEncoder encoder;
        private readonly CharacterMap2 cmap;
        private readonly PdfTrueTypeFont.UnicodeCmapLookup unicodeLookup;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;
        public SymbolCmapLookup(CachedEncoder a, CharacterMap2 b, PdfTrueTypeFont.UnicodeCmapLookup c, PdfTrueTypeFont.CharacterMapping d) {
            encoder = a;
            cmap = b;
            unicodeLookup = c;
            mapping = d;
        }
        private static readonly EncodingMap encodingTable = EncodingTables2.GetExpandedEncoding();
        public override bool IsCharacterBased() => true;
        public override bool TryGetGlyph(int a, out int b) {
            if (encoder.TryDecode(a, out char c, out ByteSegment d)) {
                // GetCode returns a negative value for characters outside the table; those skip
                // the cmap and go to the name lookup.
                int e = encodingTable.GetCode(c);
                a = e;
                if (e >= 0 && cmap.TryGetGlyph(a, out b) && mapping.HasGlyph(b)) {
                    return true;
                }
            }
            // d still holds the glyph name from decoding, so a character the table or cmap cannot
            // place may be found by name.
            return unicodeLookup != null && d.Data != null ? unicodeLookup.TryGetGlyphByRange(in d, out b) : (b = 0) != 0;
        }
        /// <summary>
        /// Reverse lookup uses the same re-encoding, for values up to 65535 only and without the
        /// glyph count check.
        /// </summary>
        public override bool TryGetCharacter(int a, out int b) => a <= 65535 && encodingTable.GetCode((char)a) is int c && c >= 0
            ? cmap.TryGetGlyph(c, out b)
            : (b = 0) != 0;
    }
    [System.Serializable]
    private sealed class PdfTrueTypeFontFactory {
        public static readonly PdfTrueTypeFont.PdfTrueTypeFontFactory Instance = new PdfTrueTypeFont.PdfTrueTypeFontFactory();
        public PdfTrueTypeFontFactory() {}
        internal PdfTrueTypeFont Create(GemBox.Pdf.Objects.PdfDictionary a) => new PdfTrueTypeFont(a);
    }
    /// <summary>
    /// Lookup for a Macintosh Roman subtable of a symbolic font: the code is used directly as the
    /// cmap index.
    /// </summary>
    private sealed class DirectCmapLookup : FontEncodingMap {
        private readonly CharacterMap2 cmap;
        private readonly PdfTrueTypeFont.CharacterMapping mapping;
        public DirectCmapLookup(CharacterMap2 a, PdfTrueTypeFont.CharacterMapping b) {
            cmap = a;
            mapping = b;
        }
        public override bool IsCharacterBased() => false;
        public override bool TryGetGlyph(int a, out int b) => cmap.TryGetGlyph(a, out b) && mapping.HasGlyph(b);
        public override bool TryGetCharacter(int a, out int b) => (b = 0) != 0;
    }
}
internal sealed partial class ValueWrapper {
    /// <summary>
    /// Curve of the point, taken from the point at construction.
    /// </summary>
    public readonly EllipticCurve source;
    public readonly CurvePoint point;
    public ValueWrapper(in CurvePoint a) {
        point = a;
        source = a.Curve;
    }
    /// <summary>
    /// Converts the byte string to a big integer and compares through the overload that takes one.
    /// </summary>
    public bool Matches(byte[] a, in FieldElementPair b) => Matches(BigIntegerBytes.ToBigInteger(a), in b);
    public override string ToString() => point.Format(true);
}
internal sealed class GlyphDirectory {
    private readonly GlyphRecord[] glyphs;
    /// <summary>
    /// Seeks to b and reads a 16-bit count, then that many 16-bit offsets measured from b, then
    /// builds one GlyphRecord at each b + offset. The offsets are read first, while the reader sits
    /// on the offset list; a count of 0 gives an empty array.
    /// </summary>
    public GlyphDirectory(ByteReader a, long b, ushort c) {
        a.Seek(b, System.IO.SeekOrigin.Begin);
        ushort d = a.ReadUInt16();
        glyphs = new GlyphRecord[(int)d];
        ushort[] e = new ushort[(int)d];
        for (int f = 0; f < d; f++) {
            e[f] = a.ReadOffset16();
        }
        for (int g = 0; g < d; g++) {
            GetGlyphs()[g] = new GlyphRecord(a, c, b + e[g]);
        }
    }
    public GlyphRecord[] GetGlyphs() => glyphs;
}
/// <summary>
/// Base for processors bound to a ParseContext2 fixed at construction and returned by GetOwner;
/// subclasses implement Process.
/// </summary>
internal abstract class ProcessorBase {
    private readonly ParseContext2 context;
    public abstract bool Process(ShapingContext a, ByteSource b, GlyphRun3 c, FourCharCode d, int e, int f);
    protected ProcessorBase(ParseContext2 a) {
        context = a;
    }
    public ParseContext2 GetOwner() => context;
}
internal readonly struct OffsetPair : IStreamEntry {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint start;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly uint end;
    private OffsetPair(uint a, uint b) {
        start = a;
        end = b;
    }
    public uint GetStart() => start;
    public uint GetEnd() => end;
    /// <summary>
    /// Reads start first, then end, each as an unsigned 32-bit value.
    /// </summary>
    public static OffsetPair ReadFromStream(System.IO.Stream a) {
        uint c = StreamExtensions5.ReadUInt32(a);
        uint b = StreamExtensions5.ReadUInt32(a);
        return new OffsetPair(c, b);
    }
}
/// <summary>
/// View over a 4-byte record at offset in buffer holding three 10-bit fields and one 2-bit field,
/// 32 bits in all; Advance steps to the next record, and writes go straight into the buffer.
/// </summary>
internal struct BitPackedHeader {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int offset;
    internal BitPackedHeader(byte[] a, int b) {
        buffer = a;
        offset = b;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public byte this[int a] {
        get => buffer[offset + a];
        set => buffer[offset + a] = value;
    }
    /// <summary>
    /// Little-endian 16-bit read: byte a is the low byte.
    /// </summary>
    private int ReadUInt16(int a) => this[a + 1] << 8 | this[a];
    private void WriteUInt16(int a, int b) {
        this[a] = (byte)b;
        this[a + 1] = (byte)(b >> 8);
    }
    /// <summary>
    /// First field: bits 0 to 9, that is byte 0 plus the low two bits of byte 1.
    /// </summary>
    public int GetFirstField() => (this[1] & 3) << 8 | this[0];
    public void SetFirstField(int a) {
        this[0] = (byte)a;
        // Mask 252 keeps the upper six bits of byte 1, which belong to the second field; a must
        // fit in 10 bits or its higher bits leak into them.
        this[1] = (byte)(this[1] & 252 | a >> 8);
    }
    /// <summary>
    /// Second field: bits 10 to 19, read from bytes 1 and 2 shifted right by 2.
    /// </summary>
    public int GetSecondField() => ReadUInt16(1) >> 2 & 1023;
    /// <summary>
    /// Mask 61443 (0xF003) keeps bits 0-1 (first field) and 12-15 (third field) of the word; a is
    /// not masked, so it must stay within 0..1023.
    /// </summary>
    public void SetSecondField(int a) => WriteUInt16(1, ReadUInt16(1) & 61443 | a << 2);
    /// <summary>
    /// Third field: bits 20 to 29, read from bytes 2 and 3 shifted right by 4.
    /// </summary>
    public int GetThirdField() => ReadUInt16(2) >> 4 & 1023;
    /// <summary>
    /// Mask 49167 (0xC00F) keeps the low four bits (second field) and the top two (fourth field);
    /// with bytes 2 and 3 at 0x00 and 0xC0, setting 5 gives the word 0xC050.
    /// </summary>
    public void SetThirdField(int a) => WriteUInt16(2, ReadUInt16(2) & 49167 | a << 4);
    /// <summary>
    /// Fourth field: the top two bits of byte 3.
    /// </summary>
    public int GetFourthField() => this[3] >> 6 & 3;
    public void SetFourthField(int a) => this[3] = (byte)(this[3] & 63 | a << 6);
    public void Advance() => offset += 4;
    /// <summary>
    /// Formats the four values followed by their binary forms at 10, 10, 10 and 2 digits.
    /// </summary>
    public override string ToString() => string.Format((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898293670), new object[]{GetFirstField(), GetSecondField(),
            GetThirdField(), GetFourthField(), BinaryFormat.ToBinaryString(GetFirstField(), 10), BinaryFormat.ToBinaryString(GetSecondField(), 10), BinaryFormat.ToBinaryString(GetThirdField(), 10), BinaryFormat.ToBinaryString(GetFourthField(), 2)});
}
/// <summary>
/// Raster frame whose format, palette, pixel data and colour profile live in fields filled by
/// CopyFrom.
/// </summary>
internal abstract class ImageSourceBase : RasterImageFrame {
    protected System.Buffers.ArrayPool<byte> bufferPool;
    protected Brush4[] filters;
    protected byte[] data;
    protected ResourceHolder2 colorMode;
    protected PixelFormat3 interpolation;
    protected abstract MemoryBuffer<byte> CreateBuffer(System.Buffers.ArrayPool<byte> a);
    protected double decodeMinimum = double.NaN;
    protected double decodeMaximum = double.NaN;
    protected ImageSourceBase() {}
    /// <summary>
    /// A null pool means the shared pool.
    /// </summary>
    internal System.Buffers.ArrayPool<byte> GetBufferPool() => bufferPool ?? System.Buffers.ArrayPool<byte>.Shared;
    public override ImageDecoder3 GetColorTable() => null;
    public override double GetHorizontalDpi() => decodeMinimum;
    public override double GetVerticalDpi() => decodeMaximum;
    public override PixelFormat3 GetPixelFormat() => interpolation;
    public override Brush4[] GetPaints() => filters;
    public override byte[] GetRawData() => data;
    public override ResourceHolder2 ColorProfile => colorMode;
    /// <summary>
    /// Takes the other frame's values and remembers the pool for later reads; it returns true in
    /// every case.
    /// </summary>
    public virtual bool CopyFrom(RasterImageFrame a, System.Buffers.ArrayPool<byte> b) {
        decodeMinimum = a.GetHorizontalDpi();
        decodeMaximum = a.GetVerticalDpi();
        interpolation = a.GetPixelFormat();
        filters = a.GetPaints();
        data = a.GetRawData();
        colorMode = a.ColorProfile;
        bufferPool = b;
        return true;
    }
    /// <summary>
    /// Hands the pixels to a in format b, optionally through extra converter c and cropped to
    /// region d. When conversion or cropping is needed the segment lies in a rented array that goes
    /// back to the pool as soon as a returns, so a must not keep it.
    /// </summary>
    public override void ReadPixels(System.Action<System.ArraySegment<byte>> a, PixelFormat3 b = PixelFormat3.Default, PixelConverter2 c = null, DecodeOptions d = default,
            System.Buffers.ArrayPool<byte> e = null) {
        PixelConverter2 f;
        byte[] g;
        MemoryBuffer<byte> h = CreateBuffer(e ?? GetBufferPool());
        try {
            System.ArraySegment<byte> i = h.Segment;
            // PixelFormat3.Default (0) means the frame's own format.
            if (b == 0) {
                b = GetPixelFormat();
            }
            // With no conversion and no region, the buffer's segment goes to the callback as is,
            // without copying.
            if ((f = PixelConverter2.Combine(PixelConverter2.Create(GetPixelFormat(), b), c)) == null && d.IsEmpty()) {
                a(i);
                return;
            }
            // A palettized source gives the converter its palette so indices can be resolved to
            // colours.
            if (PixelFormatExtensions.IsPalettized(GetPixelFormat()) && f != null) {
                f = f.WithPalette(GetPaints());
            }
            e = e ?? System.Buffers.ArrayPool<byte>.Shared;
            bool j = false;
            // An empty region means the whole image; only an explicit region takes the cropping
            // path.
            if (d.IsEmpty()) {
                d = new DecodeOptions(0, 0, GetPixelWidth(), GetPixelHeight());
            }
            else {
                j = true;
            }
            // Conversion runs in place, so the array must hold both source and converted bytes.
            // When cropping: the larger of source and converted stride for the region width, times
            // the full image height. Otherwise: the larger of the source byte count and converted
            // stride times height; a 5000-byte source with converted stride 400 and height 50
            // needs 20000 bytes.
            int k = j ? System.Math.Max(PixelFormatExtensions.ComputeStride(GetPixelFormat(), d.GetWidth()), f?.GetStride(d.GetWidth()) ?? 0) * GetPixelHeight()
                    : System.Math.Max(i.Count
                    , (f?.GetStride(d.GetWidth()) ?? 0) * d.GetHeight());
            // Rent may return a larger array; only the prefix computed below is passed on.
            g = e.Rent(k);
            try {
                if (i.Array != null) {
                    if (j) {
                        // Copies just region d out of rows GetPixelWidth pixels wide, at the
                        // source bit depth.
                        BitmapCopier.CopyRegion(i.Array, i.Offset, g, 0, GetPixelWidth(), d, PixelFormatExtensions.GetBitsPerPixel(GetPixelFormat()));
                    }
                    else {
                        System.Buffer.BlockCopy(i.Array, i.Offset, g, 0, i.Count);
                    }
                }
                // Conversion works in place on the rented array.
                f?.Decode(g, 0, d.GetWidth(), d.GetHeight());
                if (b == 0) {
                    b = GetPixelFormat();
                }
                // Length is the target stride for the region width times the region height.
                a(new System.ArraySegment<byte>(g, 0, PixelFormatExtensions.ComputeStride(b, d.GetWidth()) * d.GetHeight()));
            }
            finally {
                e.Return(g);
            }
        }
        finally {
            (h as System.IDisposable)?.Dispose();
        }
    }
}
/// <summary>
/// Signing key on a PKCS#11 token that picks the mechanism from the key type and handles login and
/// per-use PIN entry.
/// </summary>
internal sealed class Pkcs11SigningKey : SigningKeyBase {
    private readonly bool alwaysAuthenticate;
    private bool signWithoutPin;
    /// <summary>
    /// Reads CKA_ALWAYS_AUTHENTICATE once; an unreadable attribute or a value that fails to convert
    /// counts as false, so signing then logs in only when a PIN is supplied.
    /// </summary>
    internal Pkcs11SigningKey(Net.Pkcs11Interop.HighLevelAPI.IObjectHandle a, Token b) : base(a, b) {
        using AttributeList c = ReadAttributes(new Net.Pkcs11Interop.Common.CKA[]{Net.Pkcs11Interop.Common.CKA.CKA_ALWAYS_AUTHENTICATE});
        Net.Pkcs11Interop.HighLevelAPI.IObjectAttribute d = c[0];
        try {
            alwaysAuthenticate = !d.CannotBeRead && d.GetValueAsBool();
        }
        catch (Net.Pkcs11Interop.Common.AttributeValueException) {
            alwaysAuthenticate = false;
        }
    }
    /// <summary>
    /// Dispatches on key type: RSA uses hash name b, padding option c and PIN d; EC and DSA use
    /// only the data and PIN; other types throw NotSupportedException.
    /// </summary>
    internal byte[] SignData(byte[] a, string b, object c, string d) {
        return GetKeyType() switch
        {
            Net.Pkcs11Interop.Common.CKK.CKK_RSA => SignRsa(a, b, c, d), Net.Pkcs11Interop.Common.CKK.CKK_EC => SignEcdsa(a, d), Net.Pkcs11Interop.Common.CKK.CKK_DSA => SignDsa(a,
                        d), _ => throw new System.NotSupportedException(string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898326365), (object)GetKeyType())),
        };
    }
    private byte[] SignRsa(byte[] a, string b, object c, string d) {
        // The hash name is required for RSA because both padding schemes below depend on it.
        Guard.ThrowIfNull(b, ResourceStrings.ResolveString(1898326388));
        SigningKeyBase.ValidateHashLength(a.Length, b);
        string e = c?.ToString();
        // A null padding option, or this one resource-string value, selects PKCS#1 v1.5;
        // CKM_RSA_PKCS pads but does not hash, so the digest is wrapped with the hash
        // identification first.
        if (e == null || e == ResourceStrings.ResolveString(1898326368)) {
            a = SigningKeyBase.WrapDigest(a, b);
            using (Net.Pkcs11Interop.HighLevelAPI.IMechanism f = GetSession().Session().Factories.MechanismFactory.Create(Net.Pkcs11Interop.Common.CKM.CKM_RSA_PKCS)) {
                return SignWithMechanism(f, a, d);
            }
        }
        if (e == ResourceStrings.ResolveString(1898331554)) {
            // The other recognised value selects PSS, with parameters built from the hash name and
            // disposed after signing; any other value throws below.
            Net.Pkcs11Interop.HighLevelAPI.MechanismParams.ICkRsaPkcsPssParams g = PkcsExtensions.CreateRsaPssParams(GetSession().Session().Factories.MechanismParamsFactory,
                    b);
            try {
                using Net.Pkcs11Interop.HighLevelAPI.IMechanism h = GetSession().Session().Factories.MechanismFactory.Create(Net.Pkcs11Interop.Common.CKM.CKM_RSA_PKCS_PSS, g);
                return SignWithMechanism(h, a, d);
            }
            finally {
                ((System.IDisposable)g)?.Dispose();
            }
        }
        throw new System.NotSupportedException(string.Format((System.IFormatProvider)null, ResourceStrings.ResolveString(1898326420), c));
    }
    /// <summary>
    /// CKM_ECDSA and CKM_DSA sign the bytes as given, so a must already be the hash.
    /// </summary>
    private byte[] SignEcdsa(byte[] a, string d) {
        using Net.Pkcs11Interop.HighLevelAPI.IMechanism b = GetSession().Session().Factories.MechanismFactory.Create(Net.Pkcs11Interop.Common.CKM.CKM_ECDSA);
        return SignWithMechanism(b, a, d);
    }
    private byte[] SignDsa(byte[] a, string d) {
        using Net.Pkcs11Interop.HighLevelAPI.IMechanism b = GetSession().Session().Factories.MechanismFactory.Create(Net.Pkcs11Interop.Common.CKM.CKM_DSA);
        return SignWithMechanism(b, a, d);
    }
    private byte[] SignWithMechanism(Net.Pkcs11Interop.HighLevelAPI.IMechanism a, byte[] b, string c) {
        Net.Pkcs11Interop.HighLevelAPI.ISession d = GetSession().Session();
        // Login and PIN handling apply only when the key demands authentication on each use or a
        // PIN is supplied; otherwise the session signs as it stands.
        if (alwaysAuthenticate || c != null) {
            if (!PkcsExtensions.IsUserLoggedIn(d)) {
                // With a protected authentication path the token collects the PIN itself, so null
                // is passed.
                d.Login(Net.Pkcs11Interop.Common.CKU.CKU_USER,
                        GetSession().TokenInfo().TokenFlags.ProtectedAuthenticationPath ? null : GetSession().Pin());
            }
            // Set after one failure of the PIN-taking sign call; from then on signing skips the
            // PIN.
            if (signWithoutPin) {
                return d.Sign(a, GetHandle(), b);
            }
            try {
                // An explicit PIN d takes precedence over the session PIN.
                return d.Sign(a, GetHandle(), GetSession().TokenInfo().TokenFlags.ProtectedAuthenticationPath ? null : c ?? GetSession().Pin(), b);
            }
            catch (Net.Pkcs11Interop.Common.Pkcs11Exception n) when (n.Method == ResourceStrings.ResolveString(1898326437)) {
                signWithoutPin = true;
                return d.Sign(a, GetHandle(), b);
            }
        }
        else {
            return d.Sign(a, GetHandle(), b);
        }
    }
}
/// <summary>
/// View that reaches values through an index list: element i is values[indices[i]], returned by
/// reference, so writes through it change the underlying buffer.
/// </summary>
internal struct IndexedView<T0> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ReadOnlyBuffer<T0> values;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ReadOnlyBuffer<int> indices;
    public IndexedView(ReadOnlyBuffer<T0> a, ReadOnlyBuffer<int> b) {
        values = a;
        indices = b;
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ReadOnlyBuffer<T0> Values => values;
    public ReadOnlyBuffer<int> GetIndices() => indices;
    /// <summary>
    /// Count is the number of indices, not of values, and an index may repeat.
    /// </summary>
    public int GetCount() => indices.GetLength();
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public ref T0 this[int a] {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => ref values[indices[a]];
    }
    /// <summary>
    /// Copies in index order, so indices {2, 0, 2} over values {a, b, c} give {c, a, c}.
    /// </summary>
    public T0[] ToArray() {
        T0[] a = new T0[GetCount()];
        for (int b = 0; b < GetCount(); b++) {
            a[b] = this[b];
        }
        return a;
    }
}
internal sealed class ScaledTransform : ColorTransform4 {
    private readonly ColorMatrix matrix;
    /// <summary>
    /// Builds an adaptation matrix from white point a to the reference white.
    /// </summary>
    public ScaledTransform(RgbColor2 a) {
        matrix = ColorFilter.CreateAdaptation(a, ColorTransform4.ReferenceWhite);
    }
    /// <summary>
    /// Adapts the colour first, then applies the base transform.
    /// </summary>
    public override RgbColor2 Transform(RgbColor2 a) => base.Transform(matrix * a);
}
/// <summary>
/// Running minimum and maximum on three axes, used to split each range into equal buckets.
/// </summary>
internal sealed class ColorBounds3D {
    private double maxX;
    private double minX;
    private double maxY;
    private double minY;
    private double maxZ;
    private double minZ;
    /// <summary>
    /// Minima start at double.MaxValue so the first point sets them; maxima start at 0, so they
    /// stay at 0 unless a coordinate is larger.
    /// </summary>
    public ColorBounds3D() {
        SetMaxX(0.0);
        SetMinX(double.MaxValue);
        SetMaxY(0.0);
        SetMinY(double.MaxValue);
        SetMaxZ(0.0);
        SetMinZ(double.MaxValue);
    }
    public double GetMaxX() => maxX;
    public void SetMaxX(double a) {
        maxX = a;
    }
    public double GetMinX() => minX;
    public void SetMinX(double a) {
        minX = a;
    }
    public double GetMaxY() => maxY;
    public void SetMaxY(double a) {
        maxY = a;
    }
    public double GetMinY() => minY;
    public void SetMinY(double a) {
        minY = a;
    }
    public double GetMaxZ() => maxZ;
    public void SetMaxZ(double a) {
        maxZ = a;
    }
    public double GetMinZ() => minZ;
    public void SetMinZ(double a) {
        minZ = a;
    }
    public void Include(ColorPoint3D a) {
        if (this.GetMaxX() < a.GetX()) {
            SetMaxX(a.GetX());
        }
        if (this.GetMinX() > a.GetX()) {
            SetMinX(a.GetX());
        }
        if (this.GetMaxY() < a.GetY()) {
            SetMaxY(a.GetY());
        }
        if (this.GetMinY() > a.GetY()) {
            SetMinY(a.GetY());
        }
        if (this.GetMaxZ() < a.GetZ()) {
            SetMaxZ(a.GetZ());
        }
        if (this.GetMinZ() > a.GetZ()) {
            SetMinZ(a.GetZ());
        }
    }
    /// <summary>
    /// Combines the three per-axis buckets, each in 0..b-1, into one index in 0..b³-1 with x most
    /// significant: buckets (1, 2, 3) with b = 4 give (1·4 + 2)·4 + 3 = 27.
    /// </summary>
    public int GetBucketIndex(ColorPoint3D a, int b) => ((GetBucket(this.GetMinX(), this.GetMaxX(), a.GetX(), b) * b + GetBucket(this.GetMinY(), this.GetMaxY(), a.GetY(), b)) * b + GetBucket(this.GetMinZ(),
            this.GetMaxZ(), a.GetZ(), b));
    /// <summary>
    /// Scales the position of c within [a, b] to d buckets; subtracting 1E-06 keeps c equal to b in
    /// the last bucket: d = 4, range 0..10, c = 10 gives 3.999999, so 3, and c = 5 gives 1. A zero
    /// or negative range puts everything in bucket 0.
    /// </summary>
    private static int GetBucket(double a, double b, double c, int d) {
        double e = b - a;
        if (e > 0.0) {
            double f = c - a;
            return (int)((d - 1E-06) * f / e);
        }
        return 0;
    }
}
/// <summary>
/// Converter for one-byte palette indices that writes one mask bit per pixel and blends partly
/// transparent palette entries over a background colour.
/// </summary>
internal sealed class IndexedDecoder : PixelConverter2 {
    private readonly AlphaState background;
    private readonly AlphaState[] palette;
    private bool hasUnmapped;
    /// <summary>
    /// Each entry's alpha comes from transparency bytes b when its index is within b, otherwise
    /// from the brush's own component; entries whose components cannot be read keep their default
    /// value.
    /// </summary>
    public IndexedDecoder(Brush4[] a, byte[] b, Brush4 c) {
        if (c.TryGetComponents(out byte e, out byte f, out byte g, out byte h)) {
            background = new AlphaState(f, g, h, e);
        }
        palette = new AlphaState[a.Length];
        for (int d = 0; d < a.Length; d++) {
            if (a[d].TryGetComponents(out e, out f, out g, out h)) {
                palette[d] = new AlphaState(f, g, h, d < b.Length ? b[d] : e);
            }
        }
    }
    public bool HasUnmapped() => hasUnmapped;
    public Brush4[] ToFilters() {
        Brush4[] a = new Brush4[palette.Length];
        for (int b = 0; b < a.Length; b++) {
            AlphaState c = palette[b];
            a[b] = new Brush4(c.A, c.R, c.G, c.B);
        }
        return a;
    }
    /// <summary>
    /// Reads c index bytes per row for d rows starting at b and writes mask bits through a cursor
    /// over the same array, starting at b and bit 7. A 1 bit marks a pixel whose index lies beyond
    /// the palette or whose entry has alpha 0, and sets HasUnmapped.
    /// </summary>
    public override void Decode(byte[] a, int b, int c, int d) {
        int e = b, f, g, h;
        AlphaState i;
        BitCursor2 j = new BitCursor2(a, b, 7);
        for (f = 0; f < d; f++) {
            for (g = 0; g < c; g++) {
                h = a[e];
                if (h < palette.Length) {
                    i = palette[h];
                    if (i.A == 0) {
                        j.WriteBit(1);
                        hasUnmapped = true;
                    }
                    else {
                        j.WriteBit(0);
                        // Partly transparent entries are replaced by their blend with the
                        // background, so ToFilters reports the blended colours afterwards.
                        if (i.A < 255) {
                            palette[h] = i.Blend(background);
                        }
                    }
                }
                else {
                    j.WriteBit(1);
                    hasUnmapped = true;
                }
                e++;
                j.MoveNext();
            }
            j.WriteBits(1);
        }
    }
}
