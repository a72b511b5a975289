/*
 * Builds and reads embedded-file records kept in a PDF dictionary, where size, dates and checksum
 * live in an optional parameter dictionary that is created when first set and removed once it
 * empties. Alongside it are a variable-width LZW decoder that fills caller buffers from a byte
 * stream, and a converter from Y, Cb and Cr bytes to a colour sample. A reflection-based bridge
 * binds thirteen delegates from a type in an already loaded assembly, if one matches. The rest are
 * small holders: a flag paired with a certificate handle, a linked decoding context and a loop
 * over a reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

/// <summary>
/// Immutable pair of a boolean and a CertificateHandle; both are fixed at construction and only
/// read back.
/// </summary>
internal sealed class FlaggedReference
{
    private readonly bool flag;
    private readonly CertificateHandle value;

    internal FlaggedReference(bool flag, CertificateHandle value)
    {
        this.flag = flag;
        this.value = value;
    }

    public bool GetFlag() => flag;

    public CertificateHandle GetValue() => value;
}

internal sealed partial class EmbeddedFileSpec : CidSystemInfoBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PdfKeyDescriptor ParamsKey;

    /// <summary>
    /// Backing dictionary; the constructor stores this wrapper into its cyty, so each dictionary
    /// points back at the one wrapper built over it.
    /// </summary>
    private readonly PdfDictionary dictionary;

    static EmbeddedFileSpec()
    {
        ParamsKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864736927), PdfObjectType2.Dictionary, 112, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
        // Registers a factory with DataSource2 so wrappers can be created over existing
        // dictionaries, not only through CreateEmpty.
        DataSource2.bnmd(TypeFactory.axri<EmbeddedFileSpec>(source => new EmbeddedFileSpec(source)));
    }

    private EmbeddedFileSpec(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.cyty = this;
    }

    internal override DataSource2 Source => this.dictionary;

    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfDictionary GetPdfObject() => this.dictionary;

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedFileSpec"/> class.
    /// </summary>
    /// <returns>A new instance of the <see cref="EmbeddedFileSpec"/> class.</returns>
    internal static EmbeddedFileSpec CreateEmpty()
    {
        // A spec from cwbu() starts without its kind, so the call below sets it to EmbeddedFile
        // before the spec is returned.
        var spec = new EmbeddedFileSpec(DecodeContext2.cwbt().cwbu());
        spec.__n261a26a857acbe9fc60148c4();
        return spec;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedFileSpec"/> class
    /// from the specified file <paramref name="path"/>.
    /// </summary>
    /// <param name="path">The file path.</param>
    /// <param name="uri">The resolved resource URI.</param>
    /// <returns>A new instance of the <see cref="EmbeddedFileSpec"/> class.</returns>
    internal static EmbeddedFileSpec CreateFromFile(string path, out Uri uri)
    {
        // aplk opens the source and reports its resolved URI; the using block disposes the stream
        // on every return path, including the early hand-off to CreateFromFileInfo.
        using (Stream stream = DocumentPartCopier.aplk(path, false, false, out uri))
        {
            // Local files go through FileInfo so creation and write times and the small-file rule
            // apply; other URIs only get the current time as their modification date.
            if (uri.IsFile)
                return CreateFromFileInfo(new FileInfo(path));

            var spec = CreateEmpty();
            // The lookup key is the upper-cased extension, for example ".PDF" for "a.pdf"; the
            // return value of TryGetName is ignored and its out values are used as they come back.
            string extension = Path.GetExtension(path).ToUpperInvariant();
            KeywordTable.TryGetName(extension, out string subtype, out bool compress);

            using (Stream dataStream = spec.OpenContentWrite(compress))
                stream.CopyTo(dataStream);
            // The size comes from cwcm() when the data was compressed and from cwby() otherwise.
            spec.SetSize(compress ? spec.GetPdfObject().StreamValue.cwcm() : spec.GetPdfObject().StreamValue.cwby());
            spec.SetModificationDate(DateTimeOffset.Now);
            // FileName is written to the Subtype key, so this stores the subtype found for the
            // extension, not the file's name.
            spec.FileName = subtype;

            return spec;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmbeddedFileSpec"/> class
    /// from the specified <see cref="FileInfo"/> object.
    /// </summary>
    /// <param name="fileInfo">The file.</param>
    /// <returns>A new instance of the <see cref="EmbeddedFileSpec"/> class.</returns>
    internal static EmbeddedFileSpec CreateFromFileInfo(FileInfo fileInfo)
    {
        var spec = CreateEmpty();
        KeywordTable.TryGetName(Path.GetExtension(fileInfo.Name).ToUpperInvariant(), out string subtype, out bool compress);

        long length = fileInfo.Length;
        // Files of 256 bytes or fewer are stored without Flate even when the extension table asks
        // for compression.
        if (length <= 256) compress = false;

        using (Stream stream = fileInfo.OpenRead())
        using (Stream dataStream = spec.OpenContentWrite(compress))
            stream.CopyTo(dataStream);

        // A file longer than int.MaxValue bytes is still copied, but gets no size entry because
        // the size is an int.
        if (length <= int.MaxValue)
            spec.SetSize((int)length);
        // FileInfo times are local DateTime values; the implicit conversion to DateTimeOffset
        // attaches the local offset.
        spec.SetCreationDate(fileInfo.CreationTime);
        spec.SetModificationDate(fileInfo.LastWriteTime);
        spec.FileName = subtype;

        return spec;
    }

    /// <summary>
    /// Called by CreateEmpty to mark a new dictionary as an embedded file.
    /// </summary>
    internal override void __n261a26a857acbe9fc60148c4() => SetKind(AccessFlags.EmbeddedFile);

    [System.Runtime.CompilerServices.SpecialName]
    internal override AccessFlags GetKind() => AnnotationExtensions.GetFlagValue(this, false, AccessFlags.EmbeddedFile);

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetKind(AccessFlags kind) => AnnotationExtensions.SetFlagValue(this, kind, false, AccessFlags.EmbeddedFile);

    /// <summary>
    /// Gets or sets the subtype of the embedded file.
    /// </summary>
    public string FileName
    {
        get
        {
            return this.dictionary.GetInheritableValue(PdfDictionary.SubtypeKey)?.ToString();
        }
        set
        {
            // A null value is passed through to SetInheritableValue as null rather than converted
            // to an empty sequence.
            this.dictionary.SetInheritableValue(PdfDictionary.SubtypeKey, value != null ? Utf8Sequence.FromString(value) : null);
        }
    }

    /// <summary>
    /// Gets the length of the embedded file, in bytes.
    /// </summary>
    public int? GetSize() => bxit()?.GetSize();

    /// <summary>
    /// Sets the length of the embedded file, in bytes.
    /// </summary>
    public void SetSize(int? size)
    {
        // Setting a value creates the parameter dictionary on demand, while null only removes the
        // key; GetSize reads through bxit() and yields null when there is no parameter dictionary.
        if (size.HasValue)
            this.GetOrCreateParams().SetSize(size);
        else
            this.RemoveParam(EmbeddedFileParams.SizeKey.cgpn());
    }

    /// <summary>
    /// Gets the actual length of the stream resource of the embedded file, in bytes.
    /// </summary>
    public int GetLength() => this.dictionary.StreamValue.cwby();

    /// <summary>
    /// Gets the date and time when the file was created.
    /// </summary>
    public DateTimeOffset? GetCreationDate() => bxit()?.GetCreationDate();

    /// <summary>
    /// Sets the date and time when the file was created.
    /// </summary>
    public void SetCreationDate(DateTimeOffset? date)
    {
        if (date.HasValue)
            this.GetOrCreateParams().SetCreationDate(date);
        else
            this.RemoveParam(EmbeddedFileParams.CreationDateKey.cgpn());
    }

    /// <summary>
    /// Gets the date and time when the file was modified.
    /// </summary>
    public DateTimeOffset? GetModificationDate() => bxit()?.GetModificationDate();

    /// <summary>
    /// Sets the date and time when the file was modified.
    /// </summary>
    public void SetModificationDate(DateTimeOffset? date)
    {
        if (date.HasValue)
            this.GetOrCreateParams().SetModificationDate(date);
        else
            this.RemoveParam(EmbeddedFileParams.ModDateKey.cgpn());
    }

    /// <summary>
    /// Gets or sets the checksum of the file's contents.
    /// </summary>
    public byte[] Checksum
    {
        get => bxit()?.GetChecksum();
        set
        {
            // Same rule as the size and date setters: non-null writes create the parameters, null
            // clears only this key.
            if (value != null)
                this.GetOrCreateParams().SetChecksum(value);
            else
                this.RemoveParam(EmbeddedFileParams.ChecksumKey.cgpn());
        }
    }

    /// <summary>
    /// Opens the stream for reading within the record.
    /// </summary>
    /// <returns>A read-only stream.</returns>
    public Stream OpenContentRead() => this.dictionary.StreamValue.cwct(FileAccessMode.Read, DataKind.Decoded, StreamOptions.Default);

    /// <summary>
    /// Opens the stream for writing within the record.
    /// </summary>
    /// <param name="compress">Determines whether applying the flate compression method (<see langword="true"/>) or not (<see langword="false"/>).</param>
    /// <returns>A write-only stream.</returns>
    public Stream OpenContentWrite(bool compress)
    {
        // Clearing the filter list first means a rewrite never keeps a filter from earlier
        // content; filters must be set before cwct opens the stream in write mode.
        DecodeContext2 stream = this.dictionary.StreamValue;
        stream.cwcr().Clear();
        if (compress)
            stream.cwcr().bzal(FilterName.FlateDecode);
        return stream.cwct(FileAccessMode.Write, DataKind.Decoded, StreamOptions.Default);
    }

    /// <summary>
    /// Passing null stores null under the Params key.
    /// </summary>
    private void SetParams(EmbeddedFileParams parameters)
    {
        this.dictionary.SetInheritableValue(ParamsKey, parameters != null ? parameters.GetPdfObject() : null);
    }

    /// <summary>
    /// Reuses the dictionary bxit() finds and attaches a fresh one only when none exists, so
    /// repeated setters share one dictionary.
    /// </summary>
    private EmbeddedFileParams GetOrCreateParams()
    {
        EmbeddedFileParams parameters = bxit();
        if (parameters == null)
            this.SetParams(parameters = EmbeddedFileParams.CreateNew());
        return parameters;
    }

    private void RemoveParam(Utf8Sequence key)
    {
        EmbeddedFileParams parameters = bxit();
        if (parameters == null)
            return;

        // When the removed key was the last entry, the whole Params entry is dropped so no empty
        // dictionary is left behind.
        if (parameters.dictionary.Remove(key) && parameters.dictionary.Count == 0)
            this.dictionary.Remove(ParamsKey.cgpn());
    }

    /// <summary>
    /// Wrapper over the parameter dictionary with typed get and set methods for four optional keys:
    /// size as a number, the two dates and the checksum as strings.
    /// </summary>
    private sealed class EmbeddedFileParams : CidSystemInfoBase
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PdfKeyDescriptor SizeKey;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PdfKeyDescriptor CreationDateKey;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PdfKeyDescriptor ModDateKey;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly PdfKeyDescriptor ChecksumKey;

        /// <summary>
        /// Internal so the outer RemoveParam can delete keys and check the count directly.
        /// </summary>
        internal readonly PdfDictionary dictionary;

        static EmbeddedFileParams()
        {
            SizeKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864922898), PdfObjectType2.Number, 112, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
            CreationDateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865338823), PdfObjectType2.String, 112, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
            ModDateKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1865338469), PdfObjectType2.String, 112, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
            ChecksumKey = new PdfKeyDescriptor(ResourceStrings.GetString(-1864736912), PdfObjectType2.String, 112, PdfVersion.PDF_1_0, PdfRequirement.Optional, null);
            // Same factory registration as the outer class, for parameter dictionaries.
            DataSource2.bnmd(TypeFactory.axri<EmbeddedFileParams>(source => new EmbeddedFileParams(source)));
        }

        private EmbeddedFileParams(PdfDictionary dictionary)
        {
            this.dictionary = dictionary;
            this.dictionary.cyty = this;
        }

        internal override DataSource2 Source => this.dictionary;

        [System.Runtime.CompilerServices.SpecialName]
        internal override PdfDictionary GetPdfObject() => this.dictionary;

        internal static EmbeddedFileParams CreateNew()
        {
            return new EmbeddedFileParams(PdfDictionary.Create());
        }

        /// <summary>
        /// A missing key gives null, because the cast and GetInt32 sit behind the null-conditional
        /// operator.
        /// </summary>
        public int? GetSize() => ((CachedNumber)this.dictionary.GetInheritableValue(SizeKey))?.GetInt32();

        public void SetSize(int? size) => this.dictionary.SetInheritableValue(SizeKey, CachedNumber.FromNullableInt32(size));

        /// <summary>
        /// Dates are stored as strings under their keys; jqx.cflj reads them back and jqx.cfll
        /// writes them.
        /// </summary>
        public DateTimeOffset? GetCreationDate() => jqx.cflj((ByteSequence)this.dictionary.GetInheritableValue(CreationDateKey));

        public void SetCreationDate(DateTimeOffset? date) => this.dictionary.SetInheritableValue(CreationDateKey, jqx.cfll(date));

        public DateTimeOffset? GetModificationDate() => jqx.cflj((ByteSequence)this.dictionary.GetInheritableValue(ModDateKey));

        public void SetModificationDate(DateTimeOffset? date) => this.dictionary.SetInheritableValue(ModDateKey, jqx.cfll(date));

        public byte[] GetChecksum()
        {
            // A missing checksum gives null; otherwise the bytes come from the stored sequence's
            // segment through tpr().
            var value = (ByteSequence)this.dictionary.GetInheritableValue(ChecksumKey);

            if (value == null)
                return null;

            return value.GetSegment().tpr();
        }

        /// <summary>
        /// Checksum bytes are written as a hexadecimal string sequence.
        /// </summary>
        public void SetChecksum(byte[] value) => this.dictionary.SetInheritableValue(ChecksumKey, value != null ? ByteSequence.FromBytes(StringEncodingKind.Hexadecimal, value) : null);
    }
}

/// <summary>
/// Builder step that skips ahead in its input rather than building anything.
/// </summary>
internal sealed class IterationOperation : BuilderBase
{
    public IterationOperation(SegmentReader2 reader) : base(reader)
    {
    }

    public override void ExecuteIterations()
    {
        // Calls InputReader.awwh() once per count that arua().agno() reports; the count is read
        // again before every pass, so the bound is re-checked each pass.
        for (int i = 0; i < arua().agno(); i++)
            InputReader.awwh();
    }
}

/// <summary>
/// Mutable per-level decoding state. Parent and Next link contexts into chains; Buffer starts as an
/// empty ElementList2, and the other reference fields start as null until code assigns them.
/// </summary>
internal sealed class DecoderContext
{
    public int Index;
    public DecoderContext Parent;
    public LayoutNode3 Primary;
    public LayoutNode3 Secondary;
    public age Info;
    public LayoutNodeBase Table;
    public jfw Extra;
    public ElementList2 Buffer = new ElementList2(0);
    public bool IsCompleted;
    public List<int> Positions;
    public DecoderContext Next;
}

internal sealed partial class HostBridge
{
    private readonly BridgeDelegates delegates;

    private HostBridge(BridgeDelegates delegates)
    {
        this.delegates = delegates;
    }

    /// <summary>
    /// Resolved once, when the class is first initialised, so only assemblies loaded by then are
    /// considered; the LINQ chain is lazy and stops at the first assembly that yields a complete
    /// bridge.
    /// </summary>
    private static readonly HostBridge instance = AppDomain.CurrentDomain.GetAssemblies()
        .Where(IsCandidateAssembly)
        .Select(CreateBridge)
        .FirstOrDefault(bridge => bridge != null);

    /// <summary>
    /// True when no loaded assembly supplied a usable bridge; GetInstance then throws
    /// NotSupportedException instead of returning null.
    /// </summary>
    public static bool IsMissing() => instance == null;

    public static HostBridge GetInstance() => instance ?? throw new NotSupportedException(ResourceStrings.GetString(-1864748080));

    public BridgeDelegates GetBridge() => delegates;

    private static TDelegate CreateDelegate<TDelegate>(Type type, string methodName, TDelegate prototype) where TDelegate : Delegate
    {
        // With throwOnBindFailure false, Delegate.CreateDelegate returns null instead of throwing
        // when no static method with that name matches the delegate's signature.
        return (TDelegate)Delegate.CreateDelegate(typeof(TDelegate), type, methodName, false, false);
    }

    private static bool IsCandidateAssembly(Assembly assembly)
    {
        // Reflection-only assemblies are skipped, and an assembly qualifies only when its full
        // name starts with the resource prefix under an ordinal comparison.
        if (!assembly.ReflectionOnly)
        {
            string fullName = assembly.FullName;
            if (fullName != null)
                return fullName.StartsWith(ResourceStrings.GetString(-1864745818), StringComparison.Ordinal);
        }
        return false;
    }

    private static HostBridge CreateBridge(Assembly assembly)
    {
        Type type = assembly.GetType(ResourceStrings.GetString(-1864745827));
        if (type == null)
            return null;

        var bridgeDelegates = new BridgeDelegates(type);
        // A bridge is accepted only when every delegate bound, so callers never meet a null
        // delegate.
        if (!bridgeDelegates.HasMissingDelegate())
            return new HostBridge(bridgeDelegates);
        return null;
    }

    public sealed partial class BridgeDelegates
    {
        /// <summary>
        /// Each delegate takes one value tuple of its arguments; the public wrappers below pack the
        /// parameters into that tuple.
        /// </summary>
        private readonly Func<(Stream, Func<int, int>), object> read;
        private readonly Action<(object, Stream)> write;
        private readonly Func<(Stream, bool, ICollection<string>, Func<string, object>, bool, Func<int, int>), (object, object, object)> parseStream;
        private readonly Func<(object, object, bool, Func<int, int>), object> combine;
        private readonly Action<(object, string, Stream, Func<object, string>)> writeNamed;
        private readonly Func<(object, double, double), MemoryStream> render;
        private readonly Action<(object, object)> assign;
        private readonly Func<object, object> unwrap;
        private readonly Func<(int, int), object> makeIndex;
        private readonly Func<object, object> convert;
        private readonly Func<object, int> measure;
        private readonly Func<(MemoryStream, string, string), object> wrap;
        private readonly Func<object, (MemoryStream, string, string)> split;

        /// <summary>
        /// Checks each of the thirteen delegate fields; any null one rejects the bridge.
        /// </summary>
        internal bool HasMissingDelegate()
        {
            return read == null || write == null || parseStream == null || combine == null || writeNamed == null ||
                render == null || assign == null || unwrap == null || makeIndex == null || convert == null ||
                measure == null || wrap == null || split == null;
        }

        public object Read(Stream stream, Func<int, int> callback) => read((stream, callback));

        public void Write(object value, Stream stream) => write((value, stream));

        public object ParseStream(Stream stream, bool flag, ICollection<string> names, Func<string, object> resolver, bool option, Func<int, int> callback, out object second, out object third)
        {
            // The delegate returns a three-item tuple; the first item is the return value and the
            // other two go to the out parameters.
            var result = parseStream((stream, flag, names, resolver, option, callback));
            second = result.Item2;
            third = result.Item3;
            return result.Item1;
        }

        public object Combine(object first, object second, bool flag, Func<int, int> callback) => combine((first, second, flag, callback));

        public void WriteNamed(object value, string name, Stream stream, Func<object, string> formatter) => writeNamed((value, name, stream, formatter));

        public MemoryStream Render(object value, double width, double height) => render((value, width, height));

        public void Assign(object target, object value) => assign((target, value));

        public object Unwrap(object value) => unwrap(value);

        public object MakeIndex(int first, int second) => makeIndex((first, second));

        public object Convert(object value) => convert(value);

        public int Measure(object value) => measure(value);

        public object Wrap(MemoryStream stream, string first, string second) => wrap((stream, first, second));

        public (MemoryStream, string, string) Split(object value) => split(value);
    }
}

/// <summary>
/// Variable-width LZW decoder. Codes 0 to 255 are single bytes, 256 resets the table, 257 ends the
/// data, and new entries start at 258.
/// </summary>
internal sealed class LzwDecoder
{
    private readonly Stream stream;
    /// <summary>
    /// 4096 slots hold every 12-bit code; only the first 256 are filled here, and 256 and 257 stay
    /// null.
    /// </summary>
    private readonly gee[] table;
    private int nextCode;
    private int codeLength;
    private int limit;
    private int mask;
    private int maxLength;
    private bool endOfData;
    private int bitBuffer;
    private int bitCount;
    /// <summary>
    /// Starts at 256, whose slot is null, so a stream whose first code is not 256 reaches the uab
    /// call in the non-reset branch.
    /// </summary>
    private int previousCode = 256;

    public LzwDecoder(Stream stream)
    {
        Guard.NotNull(stream, ResourceStrings.GetString(-1865257817));
        this.stream = stream;
        this.table = new gee[4096];
        for (int i = 0; i < 256; i++)
            this.table[i] = new gee((byte)i);
        Reset();
    }

    /// <summary>
    /// Goes back to 9-bit codes: mask 511 and limit 510; entries added before the reset stay in the
    /// array but are overwritten as codes from 258 are reused.
    /// </summary>
    private void Reset()
    {
        nextCode = 258;
        codeLength = 9;
        mask = GetMask(codeLength);
        limit = GetLimit();
        maxLength = 1;
    }

    /// <summary>
    /// Fills buffer from offset 0 until code 257 or until the buffer is full. previousCode and the
    /// bit buffer are kept in fields, so a later call continues the same code stream.
    /// </summary>
    public void Decode(Span<byte> buffer)
    {
        int code;
        int offset = 0;
        while ((code = ReadCode()) != 257)
        {
            // After a reset the next code is written out without adding a table entry, because
            // there is no earlier code to extend.
            if (code == 256)
            {
                Reset();
                code = ReadCode();
                if (code == 257)
                    break;
                if (table[code] == null)
                    ExceptionThrower.uab($"{ResourceStrings.GetString(-1865277720)}{code}{ResourceStrings.GetString(-1865277752)}{nextCode}{ResourceStrings.GetString(-1865221033)}");
                offset += table[code].bhkx(buffer, offset);
            }
            else
            {
                if (table[previousCode] == null)
                    ExceptionThrower.uab($"{ResourceStrings.GetString(-1865277720)}{previousCode}{ResourceStrings.GetString(-1865277752)}{nextCode}{ResourceStrings.GetString(-1865221033)}");

                // A known code is written out, and the new entry is table[previousCode].bhkw
                // applied to table[code].bhkv().
                if (IsKnown(code))
                {
                    offset += table[code].bhkx(buffer, offset);
                    AddEntry(table[previousCode].bhkw(table[code].bhkv()));
                }
                else
                {
                    // A code not yet in the table is rebuilt from the previous entry and its own
                    // bhkv(), and that entry is both written and added.
                    gee entry = table[previousCode].bhkw(table[previousCode].bhkv());
                    offset += entry.bhkx(buffer, offset);
                    AddEntry(entry);
                }
            }

            previousCode = code;
            // Stops once offset reaches the buffer length; bhkx returns how many bytes it added.
            if (offset >= buffer.Length)
                break;
        }
    }

    private void AddEntry(gee entry)
    {
        // Reports through ExceptionThrower.uab when all 4096 slots are used.
        if (nextCode >= table.Length)
            ExceptionThrower.uab($"{ResourceStrings.GetString(-1865278173)}{12}{ResourceStrings.GetString(-1865278204)}");

        table[nextCode++] = entry;
        // Widens one code early: with 9 bits the limit is 510, so adding the entry at 510 makes
        // nextCode 511, which moves to 10 bits with mask 1023 and limit 1022; the width then stays
        // at 12.
        if (nextCode > limit)
        {
            codeLength++;
            if (codeLength > 12)
                codeLength = 12;
            mask = GetMask(codeLength);
            limit = GetLimit();
        }

        // maxLength records the longest bhku() value among added entries.
        if (entry.bhku() > maxLength)
            maxLength = entry.bhku();
    }

    private int ReadCode()
    {
        if (endOfData)
            return 257;

        // A byte is read on every call because fewer than 8 bits are left after each extraction,
        // and every code is at least 9 bits, so the leftover alone never completes a code.
        int value = stream.ReadByte();
        if (value < 0)
        {
            endOfData = true;
            return 257;
        }
        // Shifting in bytes lets high bits fall off the int; that is harmless because at most 27
        // bits are ever pending, and only the low bitCount bits are used.
        bitBuffer = bitBuffer << 8 | value;
        bitCount += 8;

        // A second byte is needed when leftover plus 8 is still short; for example 2 leftover bits
        // plus 8 is under a 12-bit code.
        if (bitCount < codeLength)
        {
            value = stream.ReadByte();
            if (value < 0)
            {
                endOfData = true;
                return 257;
            }
            bitBuffer = bitBuffer << 8 | value;
            bitCount += 8;
        }

        // Takes the oldest codeLength pending bits; for example 16 pending bits and a 9-bit code
        // take bits 15 to 7 and leave 7.
        int code = (bitBuffer >> (bitCount - codeLength)) & mask;
        bitCount -= codeLength;
        return code;
    }

    private bool IsKnown(int code) => code < nextCode;

    /// <summary>
    /// The limit sits one below the mask, which is what moves width changes one code earlier.
    /// </summary>
    private int GetLimit() => mask - 1;

    private static int GetMask(int bits) => (1 << bits) - 1;
}

/// <summary>
/// Turns Y, Cb and Cr bytes into a colour sample by scaling each channel with a ChannelScaler and
/// combining the three with a ChannelMixer.
/// </summary>
internal sealed class ColorConverter2
{
    private readonly ChannelScaler yScaler;
    private readonly ChannelScaler cbScaler;
    private readonly ChannelScaler crScaler;
    private readonly ChannelMixer mixer;

    public ColorConverter2(TileDescriptor[] ranges, TileDescriptor[] coefficients)
    {
        if (ranges == null)
            ranges = DefaultRanges;

        if (coefficients == null)
            coefficients = DefaultCoefficients;

        // Each channel needs a min and max, and the mixer needs three weights, so ranges must hold
        // six descriptors and coefficients three; null arguments fall back to the defaults below.
        if (ranges.Length != 6)
            ExceptionThrower.uab(ResourceStrings.GetString(-1865278450));

        if (coefficients.Length != 3)
            ExceptionThrower.uab(ResourceStrings.GetString(-1865278398));

        // Y is scaled onto 255, and Cb and Cr onto 127.
        this.yScaler = new ChannelScaler(ranges[0], ranges[1], 255);
        this.cbScaler = new ChannelScaler(ranges[2], ranges[3], 127);
        this.crScaler = new ChannelScaler(ranges[4], ranges[5], 127);
        this.mixer = new ChannelMixer(coefficients[0], coefficients[1], coefficients[2]);
    }

    /// <summary>
    /// Default weights passed to the mixer as kr, kg and kb.
    /// </summary>
    private static readonly TileDescriptor[] DefaultCoefficients =
    {
        new TileDescriptor(299u, 1000u),
        new TileDescriptor(587u, 1000u),
        new TileDescriptor(114u, 1000u),
    };

    /// <summary>
    /// Default min and max pairs for Y, Cb and Cr, in that order.
    /// </summary>
    private static readonly TileDescriptor[] DefaultRanges =
    {
        new TileDescriptor(0u, 1u),
        new TileDescriptor(255u, 1u),
        new TileDescriptor(128u, 1u),
        new TileDescriptor(255u, 1u),
        new TileDescriptor(128u, 1u),
        new TileDescriptor(255u, 1u),
    };

    /// <summary>
    /// Per-sample path: each byte is scaled independently, then all three are mixed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ColorSample Convert(byte y, byte cb, byte cr)
    {
        float yValue = this.yScaler.Apply(y);
        float cbValue = this.cbScaler.Apply(cb);
        float crValue = this.crScaler.Apply(cr);
        return this.mixer.Mix(yValue, cbValue, crValue);
    }

    /// <summary>
    /// MathF.Round rounds halves to even, so 2.5 becomes 2; the result goes through BitMath.oup
    /// with 0 and 255 before the byte cast.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private static byte ToByte(float f) => (byte)BitMath.oup((int)MathF.Round(f), 0, 255);

    private readonly struct ChannelMixer
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float crFactor;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float cbFactor;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float yFactor;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float crToGreen;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float cbToGreen;

        /// <summary>
        /// Factors are computed once per converter from the bemj() values of the three weights.
        /// With values 0.299, 0.587 and 0.114, crFactor is 1.402, cbFactor is 1.772, yFactor is 1,
        /// crToGreen is about -0.714 and cbToGreen is about -0.344.
        /// </summary>
        public ChannelMixer(TileDescriptor kr, TileDescriptor kg, TileDescriptor kb)
        {
            this.crFactor = 2 - 2 * kr.bemj();
            this.cbFactor = 2 - 2 * kb.bemj();
            this.yFactor = (1 - kb.bemj() - kr.bemj()) / kg.bemj();
            this.crToGreen = 2 * kr.bemj() * (kr.bemj() - 1) / kg.bemj();
            this.cbToGreen = 2 * kb.bemj() * (kb.bemj() - 1) / kg.bemj();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ColorSample Mix(float y, float cb, float cr)
        {
            // aarh and aarj each add one chroma term to y, aari combines all three, and aark is
            // always 255.
            return new ColorSample
            {
                aarh = ToByte(cr * this.crFactor + y),
                aari = ToByte(this.yFactor * y + this.crToGreen * cr + this.cbToGreen * cb),
                aarj = ToByte(cb * this.cbFactor + y),
                aark = 255,
            };
        }
    }

    /// <summary>
    /// Linear map Apply(f) = (f - mn) * limit / (mx - mn). With bemj() values 128 and 255 and limit
    /// 127, the slope is 1 and the offset 128, so 200 maps to 72.
    /// </summary>
    private readonly struct ChannelScaler
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float slope;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly float offset;

        public ChannelScaler(TileDescriptor min, TileDescriptor max, int limit)
        {
            float mn = min.bemj();
            float mx = max.bemj();
            this.slope = limit / (mx - mn);
            // Folding mn into a precomputed offset leaves one multiply and one subtract per
            // sample.
            this.offset = this.slope * mn;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public float Apply(float f) => f * this.slope - this.offset;
    }
}
