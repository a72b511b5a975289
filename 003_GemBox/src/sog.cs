/// <summary>
/// Bundles unrelated internal helpers. They cover a lazily parsed compact-font table that exposes
/// its glyphs as byte segments or pending indices, and glyph lookup subtables that match or adjust
/// glyphs. Other parts hold signed-data (CMS) structures, read spreadsheet ranges or arrays as
/// value sequences, make rounded numeric literals, and list font tables per font kind. The types
/// share no state with each other. The glyph subtables all follow one order: reject a zero glyph
/// ID, ask the coverage loader for an index, check it against their rule arrays, and only then
/// apply a rule, answering false at the first failed check.
/// </summary>
internal sealed class FontTableSource : VersionedBlock {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Optional<CompactFontData> cachedFont;
    public FontTableSource() {
    }
    internal static BinaryRecord2 CreateInstance() {
        return new FontTableSource();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override uint GetTag() {
        // Table tag for this record; the same value appears in the OpenType lists of
        // FontTableTags.
        return 1128678944u;
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override bool IsDeferred() {
        return true;
    }
    /// <summary>
    /// Parses the font only on the first call and stores the result in cachedFont, so later calls
    /// reuse it instead of copying and parsing the record bytes again.
    /// </summary>
    private CompactFontData GetFont() {
        if (!cachedFont.GetHasValue()) {
            Optional<CompactFontData> loaded;
            // The chained assignment stores the loaded value in the cache and keeps a local copy
            // to return.
            cachedFont = loaded = (Optional<CompactFontData>)LoadFont();
            return loaded.GetValue();
        }
        return cachedFont.GetValue();
    }
    /// <summary>
    /// Copies the record's raw bytes into a memory stream, reads a four-byte header and parses the
    /// font only when the first header byte is 1. Any other first byte, or any non-critical
    /// exception during the copy or the parse, yields null, so callers must treat null as "no
    /// usable font".
    /// </summary>
    private CompactFontData LoadFont() {
        ByteBuffer buffer;
        ByteReader reader;
        System.IO.MemoryStream stream;
        CompactFontData font = null;
        try {
            stream = new System.IO.MemoryStream();
            try {
                buffer = ByteBuffer.Create();
                try {
                    buffer.Clear();
                    System.Nullable<uint> length;
                    // ReadValue writes the record body into the buffer through the ValueWriter.
                    ReadValue(new ValueWriter(buffer), out length);
                    // Rewinds the buffer so the copy of GetLength() bytes starts at its first
                    // byte.
                    buffer.Seek(0);
                    buffer.WriteTo((System.IO.Stream)stream, buffer.GetLength());
                } finally {
                    if (buffer != null) {
                        ((System.IDisposable)buffer).Dispose();
                    }
                }
                // The stream's position sits at its end after the copy; resetting it lets the
                // reader start at byte 0.
                stream.Position = 0L;
                reader = new ByteReader(stream, true);
                try {
                    // The first header byte is the major version; the next three reads only move
                    // the reader past the rest of the header.
                    byte major = reader.ReadByte();
                    reader.ReadByte();
                    reader.ReadByte();
                    reader.ReadByte();
                    // For example, a header starting with 2 leaves font null and the method
                    // returns null without an exception.
                    if (major == 1) {
                        font = new CompactFontParser().Parse(reader, 0L);
                    }
                } finally {
                    ((System.IDisposable)reader).Dispose();
                }
            } finally {
                ((System.IDisposable)stream).Dispose();
            }
        } catch (System.Exception ex) {
            // Critical exceptions are rethrown unchanged; every other exception becomes a null
            // result.
            if (ExceptionHelper.IsCritical(ex)) {
                throw;
            }
            font = null;
        }
        return font;
    }
    /// <summary>
    /// Null when no font could be parsed, otherwise the number of glyphs in the parsed font.
    /// </summary>
    internal System.Nullable<int> GetEntryCount() {
        return GetFont()?.GetGlyphs().Length;
    }
    /// <summary>
    /// Returns the same limit whatever the parsed font holds.
    /// </summary>
    internal ushort GetMaxBlockSize() {
        return 1000;
    }
    /// <summary>
    /// Works only for fonts that are not CID-keyed. It packs every glyph's Note string into one
    /// shared byte array and returns one segment per glyph pointing into that array. A glyph whose
    /// Note is null keeps a default segment. The result is false when there is no font, the font is
    /// CID-keyed, or it has no glyphs; TryGetIndices covers the CID-keyed case.
    /// </summary>
    internal bool TryGetSegments(out System.ArraySegment<byte>[] segments) {
        CompactFontData font = GetFont();
        if (font != null && !font.GetTopDict().CidFont.IsDefined()) {
            GlyphBlob[] glyphs = font.GetGlyphs();
            // The first pass sums the Note lengths so one array can hold them all. For notes "ab",
            // null and "cde" the total is 5, and the segments become [0,2), default and [2,5).
            int total = 0;
            for (int i = 0; i < glyphs.Length; i++) {
                string note = glyphs[i].Note;
                if (note != null) {
                    total += note.Length;
                }
            }
            byte[] data = new byte[total];
            segments = new System.ArraySegment<byte>[glyphs.Length];
            int offset = 0;
            for (int j = 0; j < glyphs.Length; j++) {
                string text = glyphs[j].Note;
                if (text != null) {
                    for (int k = 0; k < text.Length; k++) {
                        // Each char is narrowed to a byte, which keeps only its low eight bits.
                        data[offset + k] = (byte)text[k];
                    }
                    segments[j] = new System.ArraySegment<byte>(data, offset, text.Length);
                    offset += text.Length;
                }
            }
        } else {
            // The empty array makes the method return false.
            segments = System.Array.Empty<System.ArraySegment<byte>>();
        }
        return segments.Length != 0;
    }
    /// <summary>
    /// The counterpart of TryGetSegments, used only for CID-keyed fonts. It returns each glyph's
    /// pending index, or -1 for a glyph that has none. It returns false when there is no font, the
    /// font isn't CID-keyed, or there are no glyphs.
    /// </summary>
    internal bool TryGetIndices(out int[] indices) {
        CompactFontData font = GetFont();
        if (font != null && font.GetTopDict().CidFont.IsDefined()) {
            GlyphBlob[] glyphs = font.GetGlyphs();
            indices = new int[glyphs.Length];
            for (int i = 0; i < indices.Length; i++) {
                indices[i] = glyphs[i].GetPendingIndex().GetValueOrDefault(-1);
            }
        } else {
            indices = System.Array.Empty<int>();
        }
        return indices.Length != 0;
    }
}
/// <summary>
/// Lookup subtable that rejects every position: CanApply answers false whatever sheet, glyphs, tag
/// or range it gets.
/// </summary>
internal sealed class NeverMatchRule : LookupSubtable {
    public NeverMatchRule() : base(LookupFlags.None) {
    }
    public override bool CanApply(SheetDataBase sheet, MatchState state, RuleCollection glyphs, FourCharTag tag, int index, int count) {
        return false;
    }
}
/// <summary>
/// Mutable holder for the parts of a signed-data structure (signer certificate, extra certificates,
/// content, content type, signed and unsigned attributes, version). It can also estimate the
/// structure's encoded size. The two attribute lists and the certificate list are created once and
/// handed out by reference, so callers fill them in place.
/// </summary>
internal sealed class SignedDataBuilder {
    private ICertificateProvider certificate;
    private object content;
    private int version;
    private readonly System.Collections.Generic.IList<ICertificateProvider> certificates = new System.Collections.Generic.List<ICertificateProvider>();
    /// <summary>
    /// Default content-type OID, read from the string table.
    /// </summary>
    private string contentTypeOid = StringTable.GetLabel(-535710682);
    private readonly System.Collections.Generic.IList<EncodedAttribute> signedAttributes = new System.Collections.Generic.List<EncodedAttribute>();
    private readonly System.Collections.Generic.IList<EncodedAttribute> unsignedAttributes = new System.Collections.Generic.List<EncodedAttribute>();
    public SignedDataBuilder() {
    }
    public ICertificateProvider GetCertificate() {
        return certificate;
    }
    public void SetCertificate(ICertificateProvider value) {
        certificate = value;
    }
    public System.Collections.Generic.IList<ICertificateProvider> GetCertificates() {
        return certificates;
    }
    public string GetContentTypeOid() {
        return contentTypeOid;
    }
    public void SetContentTypeOid(string value) {
        contentTypeOid = value;
    }
    public object GetContent() {
        return content;
    }
    public void SetContent(object value) {
        content = value;
    }
    public System.Collections.Generic.IList<EncodedAttribute> GetSignedAttributes() {
        return signedAttributes;
    }
    public System.Collections.Generic.IList<EncodedAttribute> GetUnsignedAttributes() {
        return unsignedAttributes;
    }
    /// <summary>
    /// Estimates the encoded byte length by adding fixed per-element overheads to the sizes the
    /// caller passes in; it encodes nothing. For example, with flag true, no extra certificates, no
    /// attributes, all size arguments 0 and content whose text doesn't match the label, the sum is
    /// 4+6+9+4+14+1+15+11+4+4+20+1+5+13+13 = 124.
    /// </summary>
    public int ComputeEncodedLength(bool flag, int certificateSize, int issuerSize, int digestSize, int algorithmSize, int signatureSize) {
        int length = 4;
        length += 6;
        length += 9;
        length += 4;
        length += 14;
        length++;
        length += 15;
        // The flag picks between 11 and 35 bytes for this element.
        length += flag ? 11 : 35;
        // Four bytes for each certificate in the list plus four more, so two certificates add 12.
        length += 4 * (1 + GetCertificates().Count);
        length += certificateSize + issuerSize;
        length += 4;
        length += 20;
        length++;
        length += 5 + digestSize + algorithmSize;
        length += 13;
        if (GetSignedAttributes().Count > 0) {
            length += 11;
            foreach (EncodedAttribute attribute in GetSignedAttributes()) {
                // Each attribute costs 21 bytes plus the length of its first raw value only.
                // GetRawData() must be non-null and non-empty here, or this line throws.
                length += 21 + attribute.GetRawData()[0].Length;
            }
            // These extra 24 bytes and the content-type OID cost are counted only when at least
            // one signed attribute exists.
            length += 24;
            length += 15 + OidHelper.GetEncodedLength(GetContentTypeOid());
        }
        // The content's text is compared with a label from the string table. Null content gives a
        // null string, which doesn't match, so it adds 13 bytes.
        length += GetContent()?.ToString() == StringTable.GetLabel(-535784416) ? 65 : 13;
        length += signatureSize;
        // Unsigned attributes are costed like signed ones, but without the trailing 24 bytes and
        // the OID cost.
        if (GetUnsignedAttributes().Count > 0) {
            length += 11;
            foreach (EncodedAttribute attribute in GetUnsignedAttributes()) {
                length += 21 + attribute.GetRawData()[0].Length;
            }
        }
        return length;
    }
    public int GetVersion() {
        return version;
    }
    public void SetVersion(int value) {
        version = value;
    }
}
/// <summary>
/// Read-only record of one signer's fields plus its raw encoded bytes. The constructor keeps the
/// arrays it receives by reference, so changes the caller makes to those arrays later show through
/// the getters.
/// </summary>
internal sealed class CmsSignerInfo {
    private readonly string digestAlgorithmOid;
    private readonly string signatureAlgorithmOid;
    private readonly int version;
    private readonly bool detached;
    private readonly ICertificateProvider signerIdentifier;
    private readonly System.Collections.Generic.IList<EncodedAttribute> signedAttributes;
    private readonly byte[] signature;
    private readonly System.Collections.Generic.IList<EncodedAttribute> unsignedAttributes;
    private readonly byte[] encoded;
    internal CmsSignerInfo(int version, bool detached, ICertificateProvider signerIdentifier, string digestAlgorithmOid, EncodedAttribute[] signedAttributes, string signatureAlgorithmOid, byte[] signature, EncodedAttribute[] unsignedAttributes, byte[] encoded) {
        this.version = version;
        this.detached = detached;
        this.signerIdentifier = signerIdentifier;
        this.digestAlgorithmOid = digestAlgorithmOid;
        this.signedAttributes = signedAttributes;
        this.signatureAlgorithmOid = signatureAlgorithmOid;
        this.signature = signature;
        this.unsignedAttributes = unsignedAttributes;
        this.encoded = encoded;
    }
    public int GetVersion() {
        return version;
    }
    public bool IsDetached() {
        return detached;
    }
    public ICertificateProvider GetSignerIdentifier() {
        return signerIdentifier;
    }
    public System.Security.Cryptography.Oid GetDigestAlgorithm() {
        // A known digest OID resolves to the entry with its friendly name. An unknown one becomes
        // a new Oid that uses the dotted value as both value and friendly name.
        return OidHelper.DigestAlgorithms.Find(digestAlgorithmOid) ?? new System.Security.Cryptography.Oid(digestAlgorithmOid, digestAlgorithmOid);
    }
    public System.Collections.Generic.IList<EncodedAttribute> GetSignedAttributes() {
        return signedAttributes;
    }
    public System.Security.Cryptography.Oid GetSignatureAlgorithm() {
        // Same fallback as GetDigestAlgorithm, but looked up in the key-binding table.
        return KeyBindingTable.KeyBindings.Find(signatureAlgorithmOid) ?? new System.Security.Cryptography.Oid(signatureAlgorithmOid, signatureAlgorithmOid);
    }
    public byte[] GetSignature() {
        return signature;
    }
    public System.Collections.Generic.IList<EncodedAttribute> GetUnsignedAttributes() {
        return unsignedAttributes;
    }
    public byte[] Encoded {
        get {
            return encoded;
        }
    }
    /// <summary>
    /// Returns null when no attribute has the OID. If two attributes in the chosen list share the
    /// OID, SingleOrDefault throws InvalidOperationException, and a null list makes it throw
    /// ArgumentNullException.
    /// </summary>
    private EncodedAttribute FindAttribute(string oid, bool signed) {
        string target = oid;
        return System.Linq.Enumerable.SingleOrDefault<EncodedAttribute>((System.Collections.Generic.IEnumerable<EncodedAttribute>)(signed ? GetSignedAttributes() : GetUnsignedAttributes()), new System.Func<EncodedAttribute, bool>((EncodedAttribute attribute) => {
            return attribute.GetOid().Value == target;
        } ));
    }
    /// <summary>
    /// Returns the first raw value of the matching attribute, or null when the attribute or its raw
    /// data is missing. A present but empty raw-data array throws an index exception.
    /// </summary>
    public byte[] GetAttributeValue(string oid, bool signed) {
        EncodedAttribute attribute = FindAttribute(oid, signed);
        if (attribute != null && attribute.GetRawData() != null) {
            return attribute.GetRawData()[0];
        }
        return null;
    }
}
/// <summary>
/// Session preset with fixed flags passed to the base class. The first options argument is always a
/// fresh default EncodingOptions, and a null options argument is replaced with another default
/// instance.
/// </summary>
internal sealed class TracingSession : SessionBase {
    internal readonly bool isAsync;
    internal TracingSession(EncodingOptions options = null, System.EventHandler<EmbeddedFileArgs> handler = null, bool isAsync = false) : base(new EncodingOptions(), options ?? new EncodingOptions(), true, true, false, true, false, handler) {
        this.isAsync = isAsync;
    }
}
/// <summary>
/// Stream source backed by a file path. Each OpenStream call opens a new read-only FileStream,
/// which the caller owns and must dispose.
/// </summary>
internal sealed class FileStreamSource : StreamSource2 {
    private readonly string path;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.Uri uri;
    internal FileStreamSource(string path) {
        this.path = path;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Uri GetUri() {
        // Built on first use and cached. A relative path makes the Uri constructor throw
        // UriFormatException at that first call, not at construction.
        return uri ?? (uri = new System.Uri(path, System.UriKind.Absolute));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetName() {
        // Returns only the extension with its dot, e.g. "report.pdf" gives ".pdf", and an empty
        // string when the path has none.
        return System.IO.Path.GetExtension(path);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.DateTime GetLastWriteTime() {
        // Read fresh from the file system on each call, in UTC.
        return System.IO.File.GetLastWriteTimeUtc(path);
    }
    internal override System.IO.Stream OpenStream() {
        return System.IO.File.OpenRead(path);
    }
}
/// <summary>
/// Value key made of a primary part and an ordered array of items. Equality and hashing compare the
/// array's contents, not its reference, so two keys built from different arrays with the same items
/// are equal.
/// </summary>
internal readonly struct ComparisonKey : System.IEquatable<ComparisonKey> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly KeyPart primaryKey;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Entry2[] items;
    public ComparisonKey(KeyPart primaryKey, Entry2[] items) {
        this.primaryKey = primaryKey;
        // Rejecting a null array up front lets Equals and GetHashCode walk the items without null
        // checks.
        this.items = items ?? throw new System.ArgumentNullException(StringTable.GetLabel(-535575898));
    }
    public KeyPart GetPrimaryKey() {
        return primaryKey;
    }
    public Entry2[] GetItems() {
        return items;
    }
    public bool Equals(ComparisonKey other) {
        // Compares element by element in order, so items [a, b] and [b, a] are not equal even with
        // the same primary key.
        return GetPrimaryKey().Equals(other.GetPrimaryKey()) && System.MemoryExtensions.SequenceEqual<Entry2>(System.MemoryExtensions.AsSpan<Entry2>(GetItems()), (System.ReadOnlySpan<Entry2>)other.GetItems());
    }
    public override bool Equals(object obj) {
        if (obj is ComparisonKey) {
            ComparisonKey other = (ComparisonKey)obj;
            return Equals(other);
        }
        return false;
    }
    public override int GetHashCode() {
        // The items are hashed in order and then combined with the primary key's hash. Keys that
        // are equal under Equals therefore produce the same hash.
        System.HashCode itemsHash = new System.HashCode();
        foreach (Entry2 item in GetItems()) {
            itemsHash.Add(item);
        }
        return HashBuilder.Combine<KeyPart, int>(GetPrimaryKey(), itemsHash.ToHashCode());
    }
}
/// <summary>
/// Factory for Slot sequences. One kind wraps an in-memory array; the other two evaluate worksheet
/// cells lazily, one cell per ValueAt call.
/// </summary>
internal sealed class CellValueSequences {
    private CellValueSequences() {
    }
    public static Slot<T> FromArray<T>(T[] values) {
        return new CellValueSequences.ArraySequence<T>(values);
    }
    public static Slot<double> FromNumericCells(RowSource sheet, RangeAddress range) {
        return new CellValueSequences.NumericCellSequence(sheet, range);
    }
    public static Slot<string> FromTextCells(RowSource sheet, RangeAddress range) {
        return new CellValueSequences.TextCellSequence(sheet, range);
    }
    /// <summary>
    /// Returns text only for cells that evaluate to a string. Numbers, blanks and missing rows all
    /// give null.
    /// </summary>
    private sealed class TextCellSequence : CellValueSequences.CellSequenceBase<string> {
        public TextCellSequence(RowSource sheet, RangeAddress range) : base(sheet, range) {
        }
        public override string ValueAt(int index) {
            CellValue2 value = EvaluateCell(index);
            if (value != null && value.GetCellType() == External.NPOI.SS.UserModel.CellType.String) {
                return value.GetText();
            }
            return null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsNumeric() {
            return false;
        }
    }
    /// <summary>
    /// Returns NaN for any cell that doesn't evaluate to a number, so an empty cell and a text cell
    /// look the same to callers.
    /// </summary>
    private sealed class NumericCellSequence : CellValueSequences.CellSequenceBase<double> {
        public NumericCellSequence(RowSource sheet, RangeAddress range) : base(sheet, range) {
        }
        public override double ValueAt(int index) {
            CellValue2 value = EvaluateCell(index);
            if (value != null && value.GetCellType() == External.NPOI.SS.UserModel.CellType.Numeric) {
                return value.GetNumber();
            }
            return double.NaN;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsNumeric() {
            return true;
        }
    }
    /// <summary>
    /// Normalizes the range, fixes the cell count and creates one formula evaluator when it is
    /// constructed; every later ValueAt reuses these. Cells added outside the original range are
    /// never seen.
    /// </summary>
    private abstract class CellSequenceBase<T0> : Slot<T0> {
        private RowSource sheet;
        private RangeAddress range;
        private int count;
        private CellValue evaluator;
        public abstract T0 ValueAt(int index);
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool IsNumeric();
        protected CellSequenceBase(RowSource sheet, RangeAddress range) {
            this.sheet = sheet;
            // All later row and column arithmetic uses the normalized range.
            this.range = range.Normalize();
            count = this.range.GetCellCount();
            evaluator = sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int Count() {
            return count;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLazy() {
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetSourceName() {
            return range.FormatReference(sheet.SheetName, true);
        }
        /// <summary>
        /// Maps a flat index to a row-major cell. For a range starting at row r, column c, with a
        /// width of 3, index 4 gives row r+1 (4/3) and column c+1 (4%3). A row that doesn't exist
        /// gives null without evaluating anything.
        /// </summary>
        protected CellValue2 EvaluateCell(int index) {
            if (index < 0 || index >= count) {
                // The message reports the highest valid index (count - 1) and the index that was
                // requested.
                throw new System.IndexOutOfRangeException(StringTable.GetLabel(-535818511) + (count - 1).ToString() + StringTable.GetLabel(-535818732) + index.ToString());
            }
            int firstRow = range.GetFirstRow();
            int firstColumn = range.GetFirstColumn();
            int width = range.GetLastColumn() - firstColumn + 1;
            External.NPOI.SS.UserModel.IRow row;
            int rowIndex = firstRow + index / width;
            int columnIndex = firstColumn + index % width;
            row = sheet.GetRow(rowIndex);
            if (row != null) {
                return evaluator.Evaluate(row.GetCell(columnIndex));
            }
            return null;
        }
    }
    /// <summary>
    /// Wraps the given array without copying it, so later writes to that array change what ValueAt
    /// returns.
    /// </summary>
    private sealed class ArraySequence<T0> : Slot<T0> {
        private T0[] values;
        public ArraySequence(T0[] values) {
            this.values = values;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public int Count() {
            return values.Length;
        }
        public T0 ValueAt(int index) {
            // An out-of-range index throws the array's own IndexOutOfRangeException.
            return values[index];
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsLazy() {
            return false;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsNumeric() {
            // True only when every element, once boxed, is a double. A null element or an int
            // makes it false. An empty array returns true.
            System.Type numberType = typeof(double);
            T0[] items = values;
            for (int i = 0; i < items.Length; i++) {
                T0 item = items[i];
                object boxed = item;
                if (!numberType.IsInstanceOfType(boxed)) {
                    return false;
                }
            }
            return true;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public string GetSourceName() {
            // An in-memory array has no worksheet source, so this throws on every call.
            throw new System.InvalidOperationException(StringTable.GetLabel(-535818704));
        }
    }
}
/// <summary>
/// Contextual lookup keyed by the coverage index of the current glyph. It tries the rules of the
/// matching rule set in order and applies the first rule that matches.
/// </summary>
internal sealed class LookupSubstitution : LookupSubtable {
    private readonly ItemLoader coverage;
    private readonly ItemTable[] ruleSets;
    private LookupSubstitution(ItemLoader coverage, ItemTable[] ruleSets, LookupFlags flags) : base(flags) {
        this.coverage = coverage;
        this.ruleSets = ruleSets;
    }
    public static LookupSubstitution FromStream(ByteReader reader, long offset, LookupFlags flags) {
        ItemLoader coverage;
        // ReadAnchors returns the rule-set array and hands back the coverage loader through the
        // out parameter.
        ItemTable[] ruleSets = TableParsers.ReadAnchors(reader, offset, out coverage);
        return new LookupSubstitution(coverage, ruleSets, flags);
    }
    public override bool TryApply(SheetDataBase sheet, MatchState state, RuleCollection glyphs, FourCharTag tag, int index, int count) {
        ushort glyphId = glyphs[index].GetGlyphId();
        // Glyph ID 0 is never covered, so it is rejected before the coverage lookup.
        if (glyphId == 0) {
            return false;
        }
        int coverageIndex = coverage.Load(glyphId);
        // A negative coverage index means the glyph is outside the coverage table.
        if (coverageIndex <= -1) {
            return false;
        }
        if (ruleSets == null || ruleSets.Length == 0 || coverageIndex >= ruleSets.Length) {
            return false;
        }
        MatchContext context = new MatchContext(sheet, glyphs, index, GetFlags());
        // The first matching rule decides the result: Apply's answer is returned even when it is
        // false, and later rules are not tried.
        foreach (RecordTables rule in ruleSets[coverageIndex].GetItems()) {
            if (RuleMatcher.Matches(context, rule)) {
                return RuleMatcher.Apply(sheet, state, tag, GetFlags(), rule.GetBlocks(), glyphs, index, count);
            }
        }
        return false;
    }
}
internal static class StyleExtensions3 {
    /// <summary>
    /// Both overloads add a DefaultStyleOperation to the context's options; the second passes a
    /// size to it.
    /// </summary>
    public static IStyleContext ApplyDefaultStyle(this IStyleContext context) {
        return context.WithOptions((Operation)new DefaultStyleOperation());
    }
    public static IStyleContext ApplyDefaultStyle(this IStyleContext context, float size) {
        return context.WithOptions((Operation)new DefaultStyleOperation(size));
    }
}
/// <summary>
/// Describes a path-painting content operator that takes no operands. Reading an entry passes this
/// descriptor and the operands to OperatorFactory.
/// </summary>
internal sealed class PathPaintingRecord : IContentWriter {
    public PathPaintingRecord() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ContentOperator GetOperator() {
        return ContentOperator.CloseStrokePath;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public PdfOperatorCategory GetGlyphSource() {
        return PdfOperatorCategory.PathPainting;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffset() {
        return 143;
    }
    public void WriteEntry(OperandList operands, OperandWriter writer) {
        // Writes nothing, even when operands holds values.
        writer.WriteNoOperands();
    }
    public OperatorResult ReadEntry(OperandList operands) {
        return OperatorFactory.Create((IContentWriter)this, operands);
    }
}
internal static class EncodingProviderInitializer {
    [System.Runtime.CompilerServices.ModuleInitializerAttribute]
    public static void RegisterCodePages() {
        System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
    }
}
/// <summary>
/// Base for fill descriptions. The sealed Equals(object) passes null for any argument that isn't a
/// FillDescriptor, so each override of Equals(FillDescriptor) must handle null.
/// </summary>
internal abstract class FillDescriptor : FreezableObject, System.IEquatable<FillDescriptor> {
    public abstract FillType FillDataType {
        get;
    }
    public abstract bool Equals(FillDescriptor other);
    protected FillDescriptor() {
    }
    public sealed override bool Equals(object obj) {
        return Equals(obj as FillDescriptor);
    }
}
/// <summary>
/// Numeric value node whose concrete class records whether the number is integral. Create is the
/// only way in from outside, because the constructor is private protected.
/// </summary>
internal abstract class NumericLiteral : ValueNodeBase {
    public abstract bool IsInteger();
    private protected abstract double GetDoubleValue();
    private protected NumericLiteral() {
    }
    public double GetDouble() {
        return GetDoubleValue();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public sealed override PdfObjectType GetUnderlying() {
        return PdfObjectType.Number;
    }
    /// <summary>
    /// Rejects NaN, rounds to 15 decimal places (midpoints away from zero), then returns a cached
    /// integer when the rounded value equals its int truncation, or a fractional literal otherwise.
    /// For example, 3.0 gives cached 3 and 2.5 gives a fractional literal.
    /// </summary>
    public static NumericLiteral Create(double value) {
        // Rounding removes binary noise: 0.1+0.2 (0.30000000000000004) becomes 0.3, and
        // 1.9999999999999998 becomes 2.0 and is then treated as the integer 2.
        value = System.Math.Round(Validate(value), 15, System.MidpointRounding.AwayFromZero);
        int integer = (int)value;
        if (value != integer) {
            return new NumericLiteral.FractionalLiteral(value);
        }
        return CachedNumber.ValueOf(integer);
    }
    /// <summary>
    /// A null input gives null instead of a literal.
    /// </summary>
    internal static NumericLiteral Create(System.Nullable<double> value) {
        if (!value.HasValue) {
            return null;
        }
        return Create(value.Value);
    }
    internal static double Validate(double value) {
        // Only NaN is rejected; infinities pass through unchanged.
        if (double.IsNaN(value)) {
            throw new System.ArgumentException(StringTable.GetLabel(-535548918), StringTable.GetLabel(-535548895));
        }
        return value;
    }
    /// <summary>
    /// Holds values with a fractional part. Equality is an exact double comparison, and the hash
    /// matches it.
    /// </summary>
    private sealed class FractionalLiteral : NumericLiteral {
        private readonly double value;
        internal FractionalLiteral(double value) {
            this.value = value;
        }
        public double GetValue() {
            return value;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private protected override double GetDoubleValue() {
            return GetValue();
        }
        [System.Runtime.CompilerServices.SpecialName]
        public override bool IsInteger() {
            return false;
        }
        public override bool Equals(object obj) {
            NumericLiteral.FractionalLiteral other = obj as NumericLiteral.FractionalLiteral;
            return other != null && EqualsCore(other);
        }
        private bool EqualsCore(NumericLiteral.FractionalLiteral other) {
            if (other == null) {
                return false;
            }
            return GetValue() == other.GetValue();
        }
        public override int GetHashCode() {
            return GetValue().GetHashCode();
        }
        public override string ToString() {
            // Formats with a pattern from the string table and the invariant culture, so the
            // output doesn't depend on the current locale.
            return GetValue().ToString(StringTable.GetLabel(-535548702), (System.IFormatProvider)System.Globalization.NumberFormatInfo.InvariantInfo);
        }
    }
}
/// <summary>
/// Division whose result depends on zero: 0/0 returns 0, any other division by zero raises the
/// DivByZero error value, and all other pairs go to MathFunctions.Divide.
/// </summary>
internal sealed class DivideOperator : BinaryNumericFunction {
    /// <summary>
    /// Never assigned, so it keeps the default 0.0. Because -0.0 == 0.0, a negative-zero divisor
    /// also counts as zero.
    /// </summary>
    private static double zero;
    public DivideOperator() {
    }
    public override double Compute(double dividend, double divisor) {
        if (divisor == zero) {
            if (dividend == zero) {
                return zero;
            }
            throw new CodedException(ErrorValue.DivByZero);
        }
        return MathFunctions.Divide(dividend, divisor);
    }
}
/// <summary>
/// Connects a boolean flag in the graphics-state cache to BooleanObject values and applies a
/// ClipShape's enabled state to a target.
/// </summary>
internal sealed class OptionsCodec : IGeometryStore {
    public OptionsCodec() {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ValueDescriptor GetRoot() {
        return ClipShape.Descriptor;
    }
    public void Draw(IColorProperty target, ClipShape shape) {
        // An unset enabled value counts as false.
        bool enabled = shape.GetEnabled().GetValueOrDefault();
        EntryApplier.ApplyFirst(target, enabled, true);
        // The second applier runs only when the shape has no override value.
        if (!shape.GetOverride().HasValue) {
            EntryApplier.ApplySecond(target, enabled, true);
        }
    }
    public Value2 GetNode(GraphicsStateCache cache) {
        if (!cache.GetExt().GetFlag()) {
            return BooleanObject.GetFalse();
        }
        return BooleanObject.GetTrue();
    }
    public void SetNode(GraphicsStateCache cache, Value2 value) {
        // The value must be a BooleanObject; any other Value2 makes the cast throw
        // InvalidCastException.
        cache.GetExt().SetFlag(((BooleanObject)(object)value).GetValue());
    }
    public bool AreEqual(Value2 first, Value2 second) {
        return ((BooleanObject)(object)first).GetValue() == ((BooleanObject)(object)second).GetValue();
    }
    public int GetDepth(Value2 value) {
        // Uses the BooleanObject's hash code as the depth.
        return ((BooleanObject)(object)value).GetHashCode();
    }
}
/// <summary>
/// Keyed record whose key must equal the key constraint's value. It serializes the header constant,
/// the version and the format, in that order.
/// </summary>
internal sealed class FontVersionTable : KeyedRecord<FontVersionTable> {
    private uint version;
    private ushort format;
    public FontVersionTable() : base(KeyConstraint) {
    }
    private static readonly Constraint<ushort>.EqualsConstraint KeyConstraint = new Constraint<ushort>.EqualsConstraint(StringTable.GetLabel(-535780343), 9);
    private static readonly Constraint<uint>.EqualsConstraint HeaderConstraint = new Constraint<uint>.EqualsConstraint(StringTable.GetLabel(-535150832), 4u);
    public uint GetVersion() {
        return version;
    }
    public void SetVersion(uint value) {
        version = value;
    }
    public ushort GetFormat() {
        return format;
    }
    public void SetFormat(ushort value) {
        format = value;
    }
    protected override void WriteBody(BinaryStringWriter writer) {
        // Write order matters to readers: the header constant, then the 32-bit version, then the
        // 16-bit format.
        writer.Write(HeaderConstraint.GetValue());
        writer.Write(GetVersion());
        writer.Write(GetFormat());
    }
    public static FontVersionTable CreateDefault() {
        FontVersionTable table = new FontVersionTable();
        table.SetKey(KeyConstraint.GetValue());
        // Default version constant, with format 1.
        table.SetVersion(1699446224u);
        table.SetFormat(1);
        return table;
    }
    /// <summary>
    /// Copies the key, version and format. The header isn't stored per instance, so there is
    /// nothing else to copy.
    /// </summary>
    public override FontVersionTable Clone() {
        FontVersionTable table = new FontVersionTable();
        table.SetKey(GetKey());
        table.SetVersion(GetVersion());
        table.SetFormat(GetFormat());
        return table;
    }
}
internal static partial class SubtableReader {
    /// <summary>
    /// Seeks to the subtable start first, so the result doesn't depend on where the reader was. A
    /// format of 1 reads per-glyph pair sets, 2 reads class-based pairs, and any other value
    /// becomes an EmptyRule that adjusts nothing.
    /// </summary>
    public static ShadingFillBase ReadSubtable(ByteReader reader, long offset, LookupFlags flags) {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);
        ushort format = reader.ReadUInt16();
        ShadingFillBase subtable;
        switch (format) {
        case 1:
            subtable = SubtableReader.RuleSetSubtable.Read(reader, offset, flags);
            break;
        case 2:
            subtable = SubtableReader.PairSubtable.Read(reader, offset, flags);
            break;
        default:
            subtable = new EmptyRule();
            break;
        }
        return subtable;
    }
    internal sealed partial class PairSubtable : ShadingFillBase {
        /// <summary>
        /// Only decides whether the first glyph takes part. The class definitions, not the coverage
        /// index, select the record.
        /// </summary>
        private readonly ItemLoader coverage;
        private readonly ItemCollection[] classPairs;
        private readonly ClassDefinition firstClasses;
        private readonly ClassDefinition secondClasses;
        public PairSubtable(ItemLoader coverage, ItemCollection[] classPairs, ClassDefinition firstClasses, ClassDefinition secondClasses, LookupFlags flags) : base(flags) {
            this.coverage = coverage;
            this.classPairs = classPairs;
            this.firstClasses = firstClasses;
            this.secondClasses = secondClasses;
        }
        /// <summary>
        /// Needs at least two glyphs starting at index, and both glyph IDs must be non-zero. The
        /// two glyphs' classes index a two-level table, and the record found there adjusts both
        /// glyphs.
        /// </summary>
        public override bool FillPixels(SheetDataBase sheet, CellRef cell, ItemCollection5 glyphs, FourCharTag tag, int index, int count) {
            if (count <= 1) {
                return false;
            }
            ushort firstGlyph = glyphs[index].GetGlyphId();
            if (firstGlyph == 0) {
                return false;
            }
            if (coverage.Load(firstGlyph) > -1) {
                int firstClass = firstClasses.GetClass(firstGlyph);
                ushort secondGlyph = glyphs[index + 1].GetGlyphId();
                if (secondGlyph == 0) {
                    return false;
                }
                int secondClass = secondClasses.GetClass(secondGlyph);
                // The uint cast makes a negative class huge, so one comparison rejects both
                // negative and too-large classes. For example, -1 becomes 4294967295, which fails
                // the check.
                if (classPairs == null || (uint)firstClass >= (uint)classPairs.Length) {
                    return false;
                }
                ClassPairRecord[] classRecords = classPairs[firstClass].GetItems();
                if (classRecords == null || (uint)secondClass >= (uint)classRecords.Length) {
                    return false;
                }
                ClassPairRecord record = classRecords[secondClass];
                GlyphValueRecord firstValue = record.GetFirstValue();
                // Each glyph of the pair gets its own value record from the selected record.
                RuleMatcher.ApplyValue(glyphs, index, firstValue);
                GlyphValueRecord secondValue = record.GetSecondValue();
                RuleMatcher.ApplyValue(glyphs, index + 1, secondValue);
                return true;
            }
            return false;
        }
    }
    internal sealed partial class RuleSetSubtable : ShadingFillBase {
        /// <summary>
        /// The coverage index of the first glyph selects the rule set in ruleSets.
        /// </summary>
        private readonly ItemLoader coverage;
        private readonly SubtableReader.RuleSetSubtable.RuleSet[] ruleSets;
        public RuleSetSubtable(ItemLoader coverage, SubtableReader.RuleSetSubtable.RuleSet[] ruleSets, LookupFlags flags) : base(flags) {
            this.coverage = coverage;
            this.ruleSets = ruleSets;
        }
        /// <summary>
        /// Needs two non-zero glyphs. It finds the pair in the first glyph's rule set whose key
        /// matches the second glyph and applies that pair's two value records.
        /// </summary>
        public override bool FillPixels(SheetDataBase sheet, CellRef cell, ItemCollection5 glyphs, FourCharTag tag, int index, int count) {
            if (count <= 1) {
                return false;
            }
            ushort firstGlyph = glyphs[index].GetGlyphId();
            if (firstGlyph == 0) {
                return false;
            }
            int coverageIndex = coverage.Load(firstGlyph);
            if (coverageIndex > -1 && ruleSets != null && coverageIndex < ruleSets.Length) {
                SubtableReader.RuleSetSubtable.RuleSet ruleSet = ruleSets[coverageIndex];
                ushort secondGlyph = glyphs[index + 1].GetGlyphId();
                if (secondGlyph == 0) {
                    return false;
                }
                IndexedPair pair;
                if (ruleSet.TryGetRule(secondGlyph, out pair)) {
                    GlyphValueRecord firstValue = pair.GetFirst();
                    RuleMatcher.ApplyValue(glyphs, index, firstValue);
                    GlyphValueRecord secondValue = pair.GetSecond();
                    RuleMatcher.ApplyValue(glyphs, index + 1, secondValue);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Unsorted list of pairs, searched one by one.
        /// </summary>
        internal sealed class RuleSet {
            private readonly IndexedPair[] pairs;
            private RuleSet(IndexedPair[] pairs) {
                this.pairs = pairs;
            }
            /// <summary>
            /// Reads a 16-bit count and then that many pairs one after another. The two value
            /// formats decide how much each pair consumes.
            /// </summary>
            public static SubtableReader.RuleSetSubtable.RuleSet Read(ByteReader reader, long offset, ValueFormat firstFormat, ValueFormat secondFormat) {
                reader.Seek(offset, System.IO.SeekOrigin.Begin);
                IndexedPair[] pairs = new IndexedPair[(int)reader.ReadUInt16()];
                for (int i = 0; i < pairs.Length; i++) {
                    pairs[i] = new IndexedPair(reader, firstFormat, secondFormat);
                }
                return new SubtableReader.RuleSetSubtable.RuleSet(pairs);
            }
            public bool TryGetRule(ushort glyphId, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out IndexedPair rule) {
                IndexedPair[] items = pairs;
                for (int i = 0; i < items.Length; i++) {
                    IndexedPair pair = items[i];
                    // Uses the value returned by GetFlags as the second-glyph key. With duplicate
                    // keys, the earliest pair wins.
                    if (pair.GetFlags() == glyphId) {
                        rule = pair;
                        return true;
                    }
                }
                // On a miss the out value is default and must not be used.
                rule = default(IndexedPair);
                return false;
            }
        }
    }
}
/// <summary>
/// Per font kind, lists the table tags to keep, with keep or required flags, and the feature tags.
/// It also provides unchecked numeric narrowing helpers and a tag-to-text converter.
/// </summary>
internal static class FontTableTags {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeTables = new uint[]{1751474532u, 1651008868u, 1751672161u, 1835104368u, 1330851634u, 1752003704u, 1280594760u, 1447316824u, 1751412088u, 1668112752u, 1718642541u, 1886545264u, 1668707360u, 1819239265u, 1735162214u, 1801810542u, 1851878757u, 1886352244u, 1734439792u, 1346587732u, 1146308935u};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeTables = new uint[]{1751474532u, 1751672161u, 1835104368u, 1330851634u, 1851878757u, 1668112752u, 1886352244u, 1128678944u};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeFlagsWithCmap = new System.Collections.Generic.KeyValuePair<uint, bool>[]{new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] trueTypeFlags = new System.Collections.Generic.KeyValuePair<uint, bool>[]{new System.Collections.Generic.KeyValuePair<uint, bool>(1735162214u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1819239265u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668707360u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1718642541u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1886545264u, false), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Collections.Generic.KeyValuePair<uint, bool>[] openTypeFlags = new System.Collections.Generic.KeyValuePair<uint, bool>[]{new System.Collections.Generic.KeyValuePair<uint, bool>(1128678944u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1668112752u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751474532u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1751672161u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1752003704u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1835104368u, true), new System.Collections.Generic.KeyValuePair<uint, bool>(1330851634u, false)};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] trueTypeFeatureTags = new uint[]{1668112752u, 1751474532u, 1751672161u, 1752003704u, 1835104368u, 1851878757u, 1330851634u, 1886352244u, 1668707360u, 1718642541u, 1735162214u, 1819239265u, 1886545264u, 1734439792u, 1129270354u, 1129333068u};
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly uint[] openTypeFeatureTags = new uint[]{1668112752u, 1751474532u, 1751672161u, 1752003704u, 1835104368u, 1851878757u, 1330851634u, 1886352244u, 1128678944u, 1129270354u, 1129333068u};
    /// <summary>
    /// Bitmap and unknown kinds get null, not an empty list, so callers must check for null.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<uint> GetTableTags(this IFontFile fontType) {
        switch (fontType) {
        case IFontFile.TrueType:
            return trueTypeTables;
        case IFontFile.OpenType:
            return openTypeTables;
        case IFontFile.Bitmap:
        case IFontFile.BitmapApple:
            return null;
        default:
            return null;
        }
    }
    /// <summary>
    /// Both bitmap kinds reuse the TrueType flag lists. includeCmap only chooses between the two
    /// TrueType variants.
    /// </summary>
    internal static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<uint, bool>> GetTableFlags(this IFontFile fontType, bool includeCmap) {
        switch (fontType) {
        case IFontFile.TrueType:
        case IFontFile.Bitmap:
        case IFontFile.BitmapApple:
            if (!includeCmap) {
                return trueTypeFlags;
            }
            return trueTypeFlagsWithCmap;
        case IFontFile.OpenType:
            return openTypeFlags;
        default:
            return null;
        }
    }
    internal static System.Collections.Generic.IEnumerable<uint> GetFeatureTags(this IFontFile fontType) {
        switch (fontType) {
        case IFontFile.TrueType:
            return trueTypeFeatureTags;
        case IFontFile.OpenType:
            return openTypeFeatureTags;
        case IFontFile.Unknown:
        case IFontFile.Bitmap:
        case IFontFile.BitmapApple:
            return null;
        default:
            return null;
        }
    }
    /// <summary>
    /// Any kind without its own case, including the bitmap kinds, falls back to the TrueType
    /// version tag.
    /// </summary>
    internal static SfntVersionTag GetSfntVersion(this IFontFile fontType) {
        switch (fontType) {
        case IFontFile.TrueType:
            return SfntVersionTag._0x00010000;
        case IFontFile.OpenType:
            return SfntVersionTag.OTTO;
        case IFontFile.TrueTypeOpenCollection:
            return SfntVersionTag.ttcf;
        default:
            return SfntVersionTag._0x00010000;
        }
    }
    /// <summary>
    /// These casts truncate without checking: for example, 70000 becomes 4464, and a uint above
    /// int.MaxValue becomes negative, such as 4294967295u giving -1.
    /// </summary>
    internal static ushort ToUInt16(int value) {
        return (ushort)value;
    }
    internal static ushort ToUInt16(uint value) {
        return (ushort)value;
    }
    internal static int ToInt(uint value) {
        return (int)value;
    }
    internal static int ToInt(long value) {
        return (int)value;
    }
    internal static uint ToUInt32(long value) {
        return (uint)value;
    }
    /// <summary>
    /// Turns the four bytes into characters, most significant byte first, so 0x41424344 gives
    /// "ABCD".
    /// </summary>
    internal static string ToTagString(uint tag) {
        return new string(new char[]{(char)(byte)(tag >> 24), (char)(byte)(tag >> 16), (char)(byte)(tag >> 8), (char)(byte)tag});
    }
}
