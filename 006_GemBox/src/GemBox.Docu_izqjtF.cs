/*
 * Gathers several independent internal helpers that share no state. The largest is a binary range
 * decoder: it loads input bytes into a 64-bit window, seven at a time while at least eight remain
 * and then one at a time, and decodes single bits against 8-bit probabilities, building multi-bit
 * and signed reads from that one step. A document wrapper maps typed dictionary keys to accessors
 * and picks its format from a stream's first characters or a file's extension before loading or
 * saving. Other types track nested block collections with pending text boxes, cache hash codes for
 * value-like objects, and compile a calculator expression into one chain of delegates run against
 * a shared evaluator context.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using GemBox.Document;
/// <summary>
/// Decodes bits from a byte region of an owned buffer with an 8-bit range coder. Bytes are shifted
/// into code, and bitCount is the shift that lines up the current window of code with range. It
/// goes negative once the window runs out, and that triggers a refill before the next decode. Every
/// decode method relies on Initialize having run, which both constructors do.
/// </summary>
internal sealed class RangeDecoder : OwnedBuffer2 {
    /// <summary>
    /// Pending input bits; the value compared against each split point is code shifted right by
    /// bitCount.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ulong code;
    /// <summary>
    /// One less than the current range; it starts at 254 and is shifted back up after every decode
    /// narrows it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint range;
    /// <summary>
    /// Bit offset of the decoding window within code; a negative value means Refill must run before
    /// the next decode.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitCount;
    /// <summary>
    /// An eight-byte read starting below this position stays within endPosition; at or above it,
    /// input is read one byte at a time.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint bulkLimit;
    /// <summary>
    /// One past the last input byte, equal to offset plus the size given to Initialize.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint endPosition;
    /// <summary>
    /// Set once a single zero byte has been shifted in after the input ran out.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool paddingAdded;
    /// <summary>
    /// Index of the next unread byte in the buffer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long position;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint length;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly uint unpackSize;
    /// <summary>
    /// Only stored and returned through GetProgress and SetProgress; decoding never reads or
    /// changes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint progress;
    /// <summary>
    /// Fills the buffer with length bytes read from stream through pool, then decodes the
    /// unpackSize bytes that start at offset. length must not exceed int.MaxValue because it is
    /// cast to int for the read.
    /// </summary>
    public RangeDecoder(Stream stream, uint length, MemoryPool pool, uint unpackSize, int offset = 0) {
        Guard.MustBeLessThanOrEqualTo(length, 2147483647u, ResourceStrings.GetString(-1865282589));
        this.length = length;
        this.unpackSize = unpackSize;
        bkzz(stream, (int)length, pool);
        Initialize(unpackSize, offset);
    }
    /// <summary>
    /// Takes over an existing memory owner, records its whole length, and decodes the unpackSize
    /// bytes that start at offset.
    /// </summary>
    public RangeDecoder(IMemoryOwner<byte> owner, uint unpackSize, int offset = 0) {
        SetMemoryOwner(owner);
        length = (uint)owner.Memory.Length;
        this.unpackSize = unpackSize;
        Initialize(unpackSize, offset);
    }
    /// <summary>
    /// Reports the next unread buffer index, which runs ahead of the bits actually consumed because
    /// a refill can load seven bytes into code at once.
    /// </summary>
    public int GetInputPosition() {
        return (int)position;
    }
    public uint GetLength() {
        return length;
    }
    public uint GetUnpackSize() {
        return unpackSize;
    }
    public uint GetProgress() {
        return progress;
    }
    public void SetProgress(uint value) {
        progress = value;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int DecodeBitWithProbability(int probability) {
        uint currentRange = range;
        if (bitCount < 0) {
            Refill();
        }
        int shift = bitCount;
        uint bound = (uint)((long)(ulong)currentRange * probability >> 8);
        bool bit = code >> shift > bound;
        if (bit) {
            currentRange -= bound;
            code -= (ulong)(bound + 1u) << shift;
        }
        else {
            currentRange = bound + 1u;
        }
        // Shifts range back up by an amount derived from its leading bits and lowers bitCount by
        // the same amount, so the window moves down code in step. Storing range minus one matches
        // how range is read at the top of the method.
        int normalize = 7 ^ BitMath.ouy(currentRange);
        currentRange <<= normalize;
        bitCount -= normalize;
        range = currentRange - 1u;
        return bit ? 1 : 0;
    }
    /// <summary>
    /// Decodes one even-chance bit without multiplying and applies it as a sign: value is returned
    /// unchanged when the bit is 0 and negated when it is 1. The split is half of range, and mask
    /// is 0 when the window is at most half and all ones otherwise, because the unsigned
    /// subtraction wraps.
    /// </summary>
    public int DecodeDirectBits(int value) {
        if (bitCount < 0) {
            Refill();
        }
        int shift = bitCount;
        uint half = range >> 1;
        ulong top = code >> shift;
        ulong mask = half - top >> 31;
        // Lowering bitCount by one doubles range relative to code without shifting range; range
        // drops by one when the bit is 1 and its low bit is then forced on.
        bitCount--;
        range = range + (uint)mask | 1u;
        code -= (half + 1u & mask) << shift;
        // Example with mask all ones and value 5: (5 ^ -1) - (-1) = -6 + 1 = -5.
        return (value ^ (int)mask) - (int)mask;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool DecodeFlag() {
        return DecodeBits(1) == 1u;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public uint DecodeBits(int count) {
        uint result = 0u;
        while (count-- > 0) {
            result |= (uint)(DecodeBitWithProbability(128) << count);
        }
        return result;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int DecodeSignedBits(int count) {
        int magnitude = (int)DecodeBits(count);
        if (DecodeBits(1) == 0u) {
            return magnitude;
        }
        return -magnitude;
    }
    /// <summary>
    /// Resets the coder to read size bytes starting at offset. bitCount starts at -8, so the first
    /// refill leaves it at 48 after a bulk read or at 0 after a single byte, and either way the
    /// first input byte sits in the window. bulkLimit is end - 7, so any eight-byte read that
    /// starts below it ends by end. For offset 0 and size 20 it is 13: reads at 0 and 7 are bulk,
    /// and byte reads start at 14. Sizes of 8 or less never take the bulk path.
    /// </summary>
    private void Initialize(uint size, int offset) {
        long end = offset + size;
        range = 254u;
        code = 0uL;
        bitCount = -8;
        paddingAdded = false;
        position = offset;
        endPosition = (uint)end;
        bulkLimit = (uint)((size > 8) ? (end - 8 + 1) : offset);
        Refill();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Refill() {
        if (position < bulkLimit) {
            ulong chunk = BinaryPrimitives.ReadUInt64LittleEndian(GetMemoryOwner().Memory.Span.Slice((int)position, 8));
            position += 7L;
            ulong swapped = ReverseBytes(chunk);
            swapped >>= 8;
            code = swapped | (code << 56);
            bitCount += 56;
        }
        else {
            RefillByte();
        }
    }
    /// <summary>
    /// Appends one byte while input remains. Past the end, one zero byte is shifted in once; after
    /// that bitCount is set to 0 and code no longer changes.
    /// </summary>
    private void RefillByte() {
        if (position < endPosition) {
            bitCount += 8;
            code = (GetMemoryOwner().Memory.Span[(int)position++] | (code << 8));
        }
        else if (!paddingAdded) {
            code <<= 8;
            bitCount += 8;
            paddingAdded = true;
        }
        else {
            bitCount = 0;
        }
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private ulong ReverseBytes(ulong value) {
        value = ((value & 18446744069414584320uL) >> 32) | ((value & 4294967295u) << 32);
        value = ((value & 18446462603027742720uL) >> 16) | ((value & 281470681808895u) << 16);
        value = ((value & 18374966859414961920uL) >> 8) | ((value & 71777214294589695L) << 8);
        return value;
    }
}
internal sealed partial class FdfDocument : CidSystemInfoBase, IResourcePair {
    /// <summary>
    /// Owning document, returned by GetCatalog and searched in the constructor for a dictionary to
    /// attach. This object exposes that dictionary's entries through typed key descriptors and
    /// holds at most one attached SignatureField with its font resources.
    /// </summary>
    private readonly PdfDocument2 pdfDocument;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ElementNode node;
    private FontResources fontResources;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AnnotationCollection annotations;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OwnedItemCollection3 fields;
    /// <summary>
    /// Looks up an entry in the table from ctre() and resolves it with srs(). It attaches the
    /// result as this object's dictionary only when it is a dictionary; any other value, or no
    /// entry, attaches nothing.
    /// </summary>
    internal FdfDocument(PdfDocument2 pdfDocument, ElementNode node) {
        this.pdfDocument = pdfDocument;
        this.node = node;
        if (pdfDocument.ctre().TryGetValue(PdfDocument2.ctpy.cgpn(), out Operand value)) {
            value = value.srs();
            if (value.__nda47f2794ab49e1b1fb9b293() == PdfObjectType.Dictionary) {
                AnnotationExtensions.AttachDictionary(this, (PdfDictionary)(object)value);
            }
        }
    }
    /// <summary>
    /// Each descriptor pairs a key name with its object type, minimum version and requirement; only
    /// FieldsKey is required, and it is internal so other code can resolve the fields array with
    /// it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor HiddenKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715788), PdfObjectType2.Boolean, 439, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor SignatureFlagsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715794), PdfObjectType2.Number, 439, PdfVersion.PDF_1_3, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor DefaultAppearanceKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715809), PdfObjectType2.Dictionary, 439, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor LanguageKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865088698), PdfObjectType2.String, 439, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor CountKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865222330), PdfObjectType2.Number, 439, PdfVersion.PDF_1_0, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor VersionKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715834), PdfObjectType2.Name, 439, PdfVersion.PDF_1_5, PdfRequirement.Optional);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly PdfKeyDescriptor FieldsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864715563), PdfObjectType2.Array, 439, PdfVersion.PDF_1_0, PdfRequirement.Required);
    internal PdfDocument2 GetCatalog() {
        return pdfDocument;
    }
    internal SignatureField GetDocument() {
        return butp;
    }
    private void SetDocument(SignatureField field) {
        butp = field;
    }
    internal FontResources GetResources() {
        return fontResources;
    }
    private void SetResources(FontResources resources) {
        fontResources = resources;
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override ElementNode Provider {
        get {
            return node;
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override DataSource2 Source {
        get {
            return node.__n40a31f4507e2f97af99c23f0();
        }
    }
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal override PdfDictionary Content {
        get {
            return node.__n40a31f4507e2f97af99c23f0();
        }
    }
    /// <summary>
    /// Sets the fields entry to the array from PdfArray.cdkw(), giving the required FieldsKey a
    /// value.
    /// </summary>
    internal override void __n261a26a857acbe9fc60148c4() {
        SetFields(PdfArray.cdkw());
    }
    public AnnotationCollection GetAnnotationCollection() {
        if (annotations == null) {
            annotations = new AnnotationCollection(this);
        }
        return annotations;
    }
    /// <summary>
    /// Built on the first call from what Resolver.bkum finds under FieldsKey, then cached and
    /// reused.
    /// </summary>
    internal OwnedItemCollection3 GetFieldCollection() {
        if (fields == null) {
            fields = new OwnedItemCollection3(this, Resolver.bkum((CidSystemInfoBase)this, FieldsKey));
        }
        return fields;
    }
    public void SetHiddenFlag(bool hidden) {
        AnnotationExtensions.SetDictionaryEntry(this, HiddenKey, BoolFlag.FromBoolOrNull(hidden));
    }
    internal void SetSignatureFlags(DocumentModification flags) {
        // Zero flags are written as null rather than as the number 0.
        AnnotationExtensions.SetDictionaryEntry(this, SignatureFlagsKey, ((int)flags != 0) ? CachedNumber.FromInt32((int)flags) : null);
    }
    internal void SetDefaultAppearance(CategoryDefinitions appearance) {
        // A null appearance writes null; otherwise the stored value comes from the appearance
        // through cpuf(true).
        AnnotationExtensions.SetDictionaryEntry(this, DefaultAppearanceKey, (appearance != null) ? appearance.__n40a31f4507e2f97af99c23f0().cpuf(true) : null);
    }
    internal void SetFields(PdfArray array) {
        AnnotationExtensions.SetDictionaryEntry(this, FieldsKey, array);
    }
    internal ByteSequence GetLanguage() {
        // Uses an inheritable lookup, so the value may come from a parent dictionary; yields null
        // when EnsureDictionary gives null.
        return (ByteSequence)(object)AnnotationExtensions.EnsureDictionary(this)?.GetInheritableValue(LanguageKey);
    }
    internal void SetLanguage(ByteSequence language) {
        AnnotationExtensions.SetDictionaryEntry(this, LanguageKey, language);
    }
    internal void SetCountValue(int? count) {
        AnnotationExtensions.SetDictionaryEntry(this, CountKey, CachedNumber.FromNullableInt32(count));
    }
    internal ContainerObject GetVersion() {
        return (ContainerObject)(object)AnnotationExtensions.EnsureDictionary(this)?.GetInheritableValue(VersionKey);
    }
    internal void SetVersion(ContainerObject version) {
        AnnotationExtensions.SetDictionaryEntry(this, VersionKey, version);
    }
    /// <summary>
    /// As a resource pair this object supplies only the secondary side; the primary is always null.
    /// </summary>
    PdfFormField IResourcePair.GetPrimaryResource() {
        return null;
    }
    FdfDocument IResourcePair.GetSecondaryResource() {
        return this;
    }
    internal void Load(string path) {
        LoadCore(null, path);
    }
    internal void Load(Stream stream) {
        ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
        LoadCore(stream, null);
    }
    /// <summary>
    /// Picks FDF or XFDF from the file extension; the stream overload takes the format explicitly,
    /// while loading detects it from content.
    /// </summary>
    public void Save(string path) {
        SaveCore(null, path, DetectFormat(path));
    }
    internal void SaveAs(string path, ExportFormat format) {
        SaveCore(null, path, format);
    }
    public void Save(Stream stream, ExportFormat format) {
        ArgumentValidator.NotNull(stream, ResourceStrings.GetString(-1865257817));
        SaveCore(stream, null, format);
    }
    /// <summary>
    /// One of stream and path is expected. A path is opened for reading, and the file is disposed
    /// when that branch ends after loading; in both branches the format is detected from content
    /// before the loader runs.
    /// </summary>
    private void LoadCore(Stream stream, string path) {
        if (stream == null) {
            ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
            using FileStream fileStream = File.OpenRead(path);
            stream = fileStream;
            FormObjectBase.bmee(this, stream, DetectFormat(stream)).__n529a42875f30b1edbd9ce72a();
        }
        else {
            FormObjectBase.bmee(this, stream, DetectFormat(stream)).__n529a42875f30b1edbd9ce72a();
        }
    }
    /// <summary>
    /// Reads up to five characters with byte-order-mark detection and matches them against one FDF
    /// prefix and two XFDF prefixes, throwing InvalidDataException for anything else. The reader
    /// buffers past those characters, so the saved position is restored before returning, which
    /// needs a seekable stream. The reader is not disposed, so the caller's stream stays open.
    /// </summary>
    private static ExportFormat DetectFormat(Stream stream) {
        long position = stream.Position;
        StreamReader streamReader = new StreamReader(stream, detectEncodingFromByteOrderMarks: true);
        char[] array = new char[5];
        string text = new string(array, 0, streamReader.Read(array, 0, array.Length));
        ExportFormat result;
        if (text.StartsWith(ResourceStrings.GetString(-1864715828), StringComparison.Ordinal)) {
            result = ExportFormat.FDF;
        }
        else if (text.StartsWith(ResourceStrings.GetString(-1864716240), StringComparison.Ordinal) || text.StartsWith(ResourceStrings.GetString(-1864716252), StringComparison.Ordinal)) {
            result = ExportFormat.XFDF;
        }
        else {
            throw new InvalidDataException(ResourceStrings.GetString(-1864716248));
        }
        stream.Position = position;
        return result;
    }
    /// <summary>
    /// The comparison ignores case through ToUpperInvariant; a missing or unrecognised extension
    /// throws ArgumentException.
    /// </summary>
    private static ExportFormat DetectFormat(string path) {
        string extension = Path.GetExtension(path);
        if (string.IsNullOrEmpty(extension)) {
            throw new ArgumentException(ResourceStrings.GetString(-1864716163), ResourceStrings.GetString(-1864714466));
        }
        string upperExtension = extension.ToUpperInvariant();
        if (upperExtension == ResourceStrings.GetString(-1864714493)) {
            return ExportFormat.FDF;
        }
        if (upperExtension == ResourceStrings.GetString(-1864714488)) {
            return ExportFormat.XFDF;
        }
        throw new ArgumentException(ResourceStrings.GetString(-1864714372), ResourceStrings.GetString(-1864714691));
    }
    /// <summary>
    /// With a path, File.Create creates or truncates the file and it is disposed after export; a
    /// passed stream stays the caller's to close.
    /// </summary>
    private void SaveCore(Stream stream, string path, ExportFormat format) {
        if (stream == null) {
            ArgumentValidator.NotNull(path, ResourceStrings.GetString(-1865257199));
            using FileStream fileStream = File.Create(path);
            stream = fileStream;
            DocumentExporter.bkvt(this, stream, format).__nd4505e785d0c8b210583d792();
        }
        else {
            DocumentExporter.bkvt(this, stream, format).__nd4505e785d0c8b210583d792();
        }
    }
    /// <summary>
    /// Scans annotations for signature fields. Any signature sets SignaturesExist, and a signed one
    /// that is not the attached field adds AppendOnly and ends the scan. The flags are written only
    /// when the result differs from buuc(), so an unchanged state causes no write.
    /// </summary>
    internal void UpdateSignatureFlags() {
        DocumentModification flags = DocumentModification.None;
        using (AnnotationCollection.ldc enumerator = GetAnnotationCollection().cvce()) {
            while (enumerator.MoveNext()) {
                FormFieldBase current = enumerator.Current;
                if (current.GetFieldReference() == ControlKind.Signature) {
                    flags = DocumentModification.SignaturesExist;
                    if (current.Value != null && current != GetDocument()) {
                        flags |= DocumentModification.AppendOnly;
                        break;
                    }
                }
            }
        }
        if (flags != buuc()) {
            SetSignatureFlags(flags);
        }
    }
    /// <summary>
    /// Attaching a non-null field throws InvalidOperationException, naming the current field, if
    /// one is already attached. Passing null detaches both the field and the resources.
    /// </summary>
    internal void AttachTo(SignatureField field, FontResources resources) {
        if (field != null) {
            if (GetDocument() != null) {
                throw new InvalidOperationException(ErrorMessages2.cend(GetDocument().GetFullName()));
            }
            SetDocument(field);
            SetResources(resources);
        }
        else {
            SetDocument(null);
            SetResources(null);
        }
    }
}
/// <summary>
/// Property record holding one 16-bit code page; the base receives validators that expect
/// identifier 3 and size 2.
/// </summary>
internal sealed class CodePageProperty : ValueBase<CodePageProperty> {
    private ushort codePage;
    public CodePageProperty()
        : base(IdentifierValidator, SizeValidator) {
    }
    private static Validator<ushort>.EqualityValidator IdentifierValidator = new Validator<ushort>.EqualityValidator(ResourceStrings.GetString(-1865392058), 3);
    private static readonly Validator<uint>.EqualityValidator SizeValidator = new Validator<uint>.EqualityValidator(ResourceStrings.GetString(-1864922898), 2u);
    public ushort GetCodePage() {
        return codePage;
    }
    public void SetCodePage(ushort value) {
        codePage = value;
    }
    /// <summary>
    /// Switching the reader's encoding here means strings read after this record use the stored
    /// code page. Encoding.GetEncoding throws when the runtime cannot supply that page.
    /// </summary>
    protected override void ReadFields(BinaryDataReader reader) {
        SetCodePage(reader.ReadUInt16());
        reader.SetEncoding(Encoding.GetEncoding(GetCodePage()));
    }
    protected override void WriteFields(PaddedStringWriter writer) {
        writer.Write(GetCodePage());
    }
    /// <summary>
    /// Builds a record with the validators' expected identifier and size and with code page 1252.
    /// </summary>
    public static CodePageProperty CreateDefault() {
        CodePageProperty result = new CodePageProperty();
        result.__n013a075e5ad1088c0bf3cd33(IdentifierValidator.GetValue());
        result.__n68971b0089bd69343a665066(SizeValidator.GetValue());
        result.SetCodePage(1252);
        return result;
    }
    /// <summary>
    /// Builds a new record holding this record's identifier, size and code page.
    /// </summary>
    public override CodePageProperty Clone() {
        CodePageProperty result = new CodePageProperty();
        result.__n013a075e5ad1088c0bf3cd33(__n65ce78b65f5dcf62d7076b63());
        result.__n68971b0089bd69343a665066(__nb895ec34fe6101546bbe5978());
        result.SetCodePage(GetCodePage());
        return result;
    }
}
internal sealed partial class BlockStateTracker {
    /// <summary>
    /// Saved outer collections; buva saves their pending text box lists in lockstep, so Enter and
    /// Leave calls must pair up, and Leave without a matching Enter throws from Stack.Pop.
    /// </summary>
    private readonly Stack<BlockCollection> blockStack = new Stack<BlockCollection>();
    private BlockCollection currentBlocks;
    internal Dictionary<Block, FloatingTableProperties> blockMap;
    public BlockStateTracker() {
        buva = new Stack<List<TextBox>>();
    }
    public BlockCollection GetCurrentBlocks() {
        return currentBlocks;
    }
    public List<TextBox> GetCurrentTextBoxes() {
        return buvc;
    }
    public void SetCurrentTextBoxes(List<TextBox> textBoxes) {
        buvc = textBoxes;
    }
    /// <summary>
    /// Saves the current collection and its text box list, then starts the new collection with no
    /// pending list.
    /// </summary>
    public void Enter(BlockCollection blocks) {
        blockStack.Push(currentBlocks);
        buva.Push(GetCurrentTextBoxes());
        currentBlocks = blocks;
        SetCurrentTextBoxes(null);
    }
    public void Leave() {
        currentBlocks = blockStack.Pop();
        SetCurrentTextBoxes(buva.Pop());
    }
    public bool IsInSection() {
        return currentBlocks != null && currentBlocks.ckrn().ElementType == ElementType.Section;
    }
    public bool IsInBlockContentControl() {
        return currentBlocks?.ckrn()?.ElementType == ElementType.BlockContentControl;
    }
    /// <summary>
    /// Checks the current collection and every enclosing one, so content nested anywhere inside a
    /// text box counts.
    /// </summary>
    public bool IsInTextBox() {
        if (IsTextBoxCollection(currentBlocks)) {
            return true;
        }
        foreach (BlockCollection blocks in blockStack) {
            if (IsTextBoxCollection(blocks)) {
                return true;
            }
        }
        return false;
    }
    public bool HasTextBoxes() {
        return GetCurrentTextBoxes() != null && GetCurrentTextBoxes().Count > 0;
    }
    private static bool IsTextBoxCollection(BlockCollection blocks) {
        return blocks != null && blocks.ckrn().ElementType == ElementType.TextBox;
    }
    /// <summary>
    /// Optionally adds paragraph to the current collection, then moves every pending text box into
    /// it as an inline built by ExtractTextBoxBackground and empties the list. The pending list
    /// must be non-null, and after Enter it stays null until SetCurrentTextBoxes supplies one.
    /// </summary>
    public void FlushTextBoxes(Paragraph paragraph, bool addToBlocks) {
        if (addToBlocks) {
            GetCurrentBlocks().Add(paragraph);
        }
        foreach (TextBox item in GetCurrentTextBoxes()) {
            paragraph.Inlines.Add(HtmlStyleConverter.ExtractTextBoxBackground(item));
        }
        GetCurrentTextBoxes().Clear();
    }
}
/// <summary>
/// Base for value-like objects compared by EqualsCore and hashed by HashCore, with an optional
/// stored hash. -1 marks no stored hash and cannot clash with a real one, because CalculateHash
/// clears the sign bit, so results run from 0 to int.MaxValue.
/// </summary>
internal abstract class CachedHashEquatable<TSelf> : IEquatable<TSelf> where TSelf : CachedHashEquatable<TSelf> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int cachedHash = -1;
    protected abstract EffectTarget GetEquatableKey();
    protected abstract bool EqualsCore(TSelf other);
    protected abstract void HashCore(ref HashCombiner hash);
    protected CachedHashEquatable() {
    }
    public bool IsHashCached() {
        return cachedHash != -1;
    }
    /// <summary>
    /// Recomputes and stores the hash from the current state.
    /// </summary>
    protected void ResetHashCache(bool force) {
        ComputeHash();
    }
    protected virtual void CopyFrom(CloneOptions2 options) {
    }
    /// <summary>
    /// When brje reports no match for this object's key and target, the two count as the same;
    /// otherwise only the identical instance does.
    /// </summary>
    public bool IsSameKey(CachedHashEquatable<TSelf> other, EffectTarget target) {
        if (!ColorFactory.brje(GetEquatableKey(), target)) {
            return true;
        }
        return this == other;
    }
    /// <summary>
    /// A reference match skips EqualsCore; a null other still reaches EqualsCore.
    /// </summary>
    public bool Equals(TSelf other) {
        if ((object)other != this) {
            return EqualsCore(other);
        }
        return true;
    }
    /// <summary>
    /// Any object that is not a TSelf, null included, is unequal.
    /// </summary>
    public sealed override bool Equals(object obj) {
        return (!(obj is TSelf other)) ? false : Equals(other);
    }
    /// <summary>
    /// Without a stored hash the value is computed on every call and not kept. A stored hash does
    /// not follow later changes, so ComputeHash must run again after a mutation.
    /// </summary>
    public sealed override int GetHashCode() {
        int hash = cachedHash;
        if (hash == -1) {
            return CalculateHash();
        }
        return hash;
    }
    public void ComputeHash() {
        cachedHash = CalculateHash();
    }
    private int CalculateHash() {
        HashCombiner value = default(HashCombiner);
        HashCore(ref value);
        return value.ToHashCode() & 2147483647;
    }
    /// <summary>
    /// MemberwiseClone makes a shallow copy. The clone drops the stored hash, and CopyFrom lets
    /// subclasses replace shared references as options direct.
    /// </summary>
    public virtual TSelf Clone(CloneOptions2 options) {
        TSelf clone = (TSelf)MemberwiseClone();
        clone.cachedHash = -1;
        clone.CopyFrom(options);
        return clone;
    }
    protected void SetField<TValue>(ref TValue field, TValue value) {
        field = value;
    }
    /// <summary>
    /// Replaces operand with the result of options.cfhz only when it is non-null and its own check
    /// returns true; null stays null.
    /// </summary>
    protected static void CloneIfNeeded(ref Operand operand, CloneOptions2 options) {
        if (operand?.__n46f3db3eaa5403f91cd21425() ?? false) {
            operand = options.cfhz((ContainerObject)(object)operand);
        }
    }
}
/// <summary>
/// Keeps a level checked by Guard.ccmo against 0 and passes itself, with settings, image and
/// context, to each processor it creates.
/// </summary>
internal sealed class ProcessorFactory4 : ImageFilter {
    private readonly int level;
    public ProcessorFactory4(int level) {
        Guard.ccmo(level, 0, ResourceStrings.GetString(-1865161936));
        this.level = level;
    }
    public int GetLevel() {
        return level;
    }
    public FrameProcessor<TPixel> CreateProcessor<TPixel>(ExecutionSettings settings, Image<TPixel> image, Context context) where TPixel : unmanaged, IPixel<TPixel> {
        return new ifa<TPixel>(settings, this, image, context);
    }
}
/// <summary>
/// Describes a content operator that takes one numeric operand and reports fixed template, registry
/// and version values.
/// </summary>
internal sealed class ExtGStateOperator : IElementStore {
    [SpecialName]
    public ColorSpace2 GetTemplate() {
        return ColorSpace2.M;
    }
    [SpecialName]
    public ClippingKind GetRegistry() {
        return ClippingKind.GeneralGraphicsState;
    }
    [SpecialName]
    public int GetVersion() {
        return 135;
    }
    /// <summary>
    /// Writes the value of the first operand, which must be a NumericObject or the cast throws.
    /// </summary>
    public void __nff746b11ce04fafd0e72961b(OperandList operands, ContentWriter2 writer) {
        writer.__n28f64be91a28260718bcbf1a(((NumericObject)(object)operands[0]).GetValue());
    }
    /// <summary>
    /// Passes the operands to OperandFactory.chnx, which is told they are of number type.
    /// </summary>
    public Operand2 Lookup(OperandList operands) {
        return OperandFactory.chnx(this, operands, PdfObjectType.Number);
    }
}
/// <summary>
/// Turns a calculator expression into one delegate. ExpressionWalker.qgm visits the expression and
/// calls back here, and each operator appends the context's matching method in visit order.
/// Combining them gives a multicast delegate that runs those steps in the same order on the
/// context's shared stack.
/// </summary>
internal sealed class CalculatorCompiler : IStackMachine {
    private readonly List<Action> actions = new List<Action>();
    private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;
    private CalculatorCompiler(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context) {
        this.context = context;
    }
    /// <summary>
    /// An expression that adds no actions yields null, since Delegate.Combine of an empty array is
    /// null; the conditional actions guard with ?.Invoke for that reason.
    /// </summary>
    public static Action Compile(ContentItem expression, GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context) {
        CalculatorCompiler compiler = new CalculatorCompiler(context);
        ExpressionWalker.qgm(expression.bdjg(), compiler);
        return compiler.CombineActions();
    }
    private Action CombineActions() {
        return (Action)Delegate.Combine(actions.ToArray());
    }
    /// <summary>
    /// Unknown items and expressions go to the context during compilation rather than becoming
    /// actions; If and ifelse later take procedures back with PopExpression.
    /// </summary>
    public void Unknown(ContentItem item) {
        context.Unknown(item);
    }
    public void Number(ContentItem item) {
        // The operand is taken now and pushed each time the compiled delegate runs.
        actions.Add(new NumberOperandAction(context, item).Invoke2);
    }
    public void Expression(ContentItem item) {
        context.Expression(item);
    }
    public void Add() {
        actions.Add(context.add);
    }
    public void Subtract() {
        actions.Add(context.sub);
    }
    public void Multiply() {
        actions.Add(context.mul);
    }
    public void Divide() {
        actions.Add(context.div);
    }
    public void IntegerDivide() {
        actions.Add(context.idiv);
    }
    public void Modulo() {
        actions.Add(context.mod);
    }
    public void Negate() {
        actions.Add(context.neg);
    }
    public void Absolute() {
        actions.Add(context.abs);
    }
    public void ceiling() {
        actions.Add(context.ceiling);
    }
    public void floor() {
        actions.Add(context.floor);
    }
    public void round() {
        actions.Add(context.round);
    }
    public void truncate() {
        actions.Add(context.truncate);
    }
    public void SquareRoot() {
        actions.Add(context.sqrt);
    }
    public void Sine() {
        actions.Add(context.sin);
    }
    public void Cosine() {
        actions.Add(context.cos);
    }
    public void ArcTangent() {
        actions.Add(context.atan);
    }
    public void Exponent() {
        actions.Add(context.exp);
    }
    public void NaturalLog() {
        actions.Add(context.ln);
    }
    public void Log() {
        actions.Add(context.log);
    }
    public void ConvertToInteger() {
        actions.Add(context.cvi);
    }
    public void ConvertToReal() {
        actions.Add(context.cvr);
    }
    public void Equal() {
        actions.Add(context.eq);
    }
    public void NotEqual() {
        actions.Add(context.ne);
    }
    public void GreaterThan() {
        actions.Add(context.gt);
    }
    public void GreaterOrEqual() {
        actions.Add(context.ge);
    }
    public void LessThan() {
        actions.Add(context.lt);
    }
    public void LessOrEqual() {
        actions.Add(context.le);
    }
    public void And() {
        actions.Add(context.and);
    }
    public void Or() {
        actions.Add(context.or);
    }
    public void Xor() {
        actions.Add(context.xor);
    }
    public void Not() {
        actions.Add(context.not);
    }
    public void bitshift() {
        actions.Add(context.bitshift);
    }
    public void True() {
        actions.Add(context.@true);
    }
    public void @false() {
        actions.Add(context.@false);
    }
    /// <summary>
    /// Pops and compiles one procedure now; at run time it executes only when the popped boolean is
    /// true.
    /// </summary>
    public void If() {
        actions.Add(new IfAction(context, context.PopExpression()).Invoke4);
    }
    /// <summary>
    /// Arguments are evaluated left to right, so the first pop, the most recent procedure, becomes
    /// the false branch and the second becomes the true branch. For the form bool proc1 proc2
    /// ifelse, proc1 runs on true.
    /// </summary>
    public void ifelse() {
        actions.Add(new IfElseAction(context, context.PopExpression(), context.PopExpression()).Invoke3);
    }
    public void Pop() {
        actions.Add(context.pop);
    }
    public void Exchange() {
        actions.Add(context.exch);
    }
    public void Duplicate() {
        actions.Add(context.dup);
    }
    public void Copy() {
        actions.Add(context.copy);
    }
    public void index() {
        actions.Add(context.index);
    }
    public void Roll() {
        actions.Add(context.roll);
    }
    private sealed class NumberOperandAction {
        private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;
        private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorOperand operand;
        public NumberOperandAction(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context, ContentItem item) {
            this.context = context;
            operand = item.bdjh();
        }
        public void Invoke2() {
            context.NumberOperand(operand);
        }
    }
    private sealed class IfElseAction {
        private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;
        private readonly Action trueAction;
        private readonly Action falseAction;
        /// <summary>
        /// Both branches are compiled once here with the same context, so nested conditionals
        /// compile recursively.
        /// </summary>
        public IfElseAction(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context, ContentItem falseProcedure, ContentItem trueProcedure) {
            this.context = context;
            trueAction = Compile(trueProcedure, context);
            falseAction = Compile(falseProcedure, context);
        }
        public void Invoke3() {
            if (context.PopBoolean()) {
                trueAction?.Invoke();
            }
            else {
                falseAction?.Invoke();
            }
        }
    }
    private sealed class IfAction {
        private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;
        private readonly Action action;
        public IfAction(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context, ContentItem procedure) {
            this.context = context;
            action = Compile(procedure, context);
        }
        public void Invoke4() {
            if (context.PopBoolean()) {
                action?.Invoke();
            }
        }
    }
    /// <summary>
    /// Delays a context.Unknown call for item until the action is invoked.
    /// </summary>
    private sealed class UnknownOperandAction {
        private readonly GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context;
        private readonly ContentItem item;
        public UnknownOperandAction(GemBox.Pdf.Functions.PdfPostScriptCalculatorEvaluatorContext context, ContentItem item) {
            this.context = context;
            this.item = item;
        }
        public void Invoke5() {
            context.Unknown(item);
        }
    }
}
/// <summary>
/// GetItems returns the live list rather than a copy, so changes made through it are visible to
/// every holder.
/// </summary>
internal sealed class OperatorList {
    private readonly IList<abr> items = new List<abr>();
    public OperatorList() {
    }
    public IList<abr> GetItems() {
        return items;
    }
}
/// <summary>
/// Both extensions pass a fresh DefaultContainer to the canvas; the second also passes context on.
/// </summary>
internal static class DocumentExtensions7 {
    public static Canvas2 ApplyDefaultProcessor(this Canvas2 canvas) {
        return canvas.__n06625523b0600d6e1f3bf54b(new DefaultContainer());
    }
    public static Canvas2 ApplyProcessor(this Canvas2 canvas, Context context) {
        return canvas.__n06625523b0600d6e1f3bf54b(new DefaultContainer(), context);
    }
}
