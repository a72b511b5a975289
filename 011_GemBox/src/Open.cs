/*
 * Reads the directory of a sector-based compound document and offers lookups over its entries,
 * beside a set of small supporting types. DirectoryTree is built in one pass: the constructor
 * chains the directory sectors, then walks the entry tree recursively from entry 0 into a flat
 * list that every later lookup and name listing searches. StreamHeader reads and writes one fixed
 * binary layout, with Read, Write and GetTotalSize all bound to the same field order and sizes.
 * The other types are small adapters: a file source over a directory, an outline sink that
 * forwards only path commands, a codec stub that refuses every operation, a segment that reads
 * four bounds, a singleton descriptor, an immutable curve value, a renderer factory and a named
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class DirectoryTree {
    DataSpace            dataSpace;
    FileHeaderReader     header;
    Source               source;
    List<uint>           sectorChain;
    /// <summary>
    /// Filled once, during construction, in traversal order; every lookup and listing below reads
    /// this list.
    /// </summary>
    List<DirectoryEntry> directoryEntryList = new List<DirectoryEntry>();

    internal DirectoryTree(DataSpace a, FileHeaderReader b, Source c) {
        dataSpace = a;
        header    = b;
        source    = c;

        // The whole tree is read here, so lookups never trigger further reads from the source.
        Init(b.DirectoryEntryStartBlock());
    }

    /// <summary>
    /// When the header gives a positive count, that many blocks are chained. Otherwise the count
    /// comes from the stream size, rounded up: a 5000-byte stream with 512-byte sectors gives
    /// ceil(9.77) = 10 blocks. Only that fallback passes the extra true argument.
    /// </summary>
    void Init(uint a) {
        if (header.NumDirectoryEntryPerSector() > 0) {
            sectorChain = dataSpace.ChainBlocks(a, (ulong) header.NumDirectoryEntryPerSector(), StringLookup.Get(-1326168223));
        } else {
            sectorChain = dataSpace.ChainBlocks(a, (ulong) Math.Ceiling(source.GetStreamSize() / (double) header.PhysicalSectorSize()), StringLookup.Get(-1326168223), true);
        }

        // The walk starts at entry 0, the root, with an empty path prefix.
        InitDirectoryEntries(0, string.Empty);
    }

    /// <summary>
    /// Adds entry a, then visits its left subtree, its right subtree and its child subtree, in that
    /// order. Siblings keep the prefix b. Children get b plus this entry's name plus a backslash,
    /// but the root adds no name. So the root's children get the prefix "\" and the children of a
    /// storage named S under it get "\S\".
    /// </summary>
    void InitDirectoryEntries(uint a, String b) {
        DirectoryEntry c = InitDirectoryEntry(a, b);

        uint d = c.LeftSiblingId();
        uint e = c.RightSiblingId();
        uint f = c.ChildId();

        // An id that is already in the list means a link loops back. Throwing here stops a corrupt
        // tree from recursing forever.
        if (directoryEntryList.Exists(delegate (DirectoryEntry g) { return g.DirectoryEntryID() == c.DirectoryEntryID(); })) {
            throw new OleObjectException("Error in OLE document structure!");
        }

        // The entry is added before its links are followed, so the list is in pre-order.
        directoryEntryList.Add(c);

        // uint.MaxValue marks an absent link in all three fields.
        if (d != uint.MaxValue)
            InitDirectoryEntries(d, b);

        if (e != uint.MaxValue)
            InitDirectoryEntries(e, b);

        if (f != uint.MaxValue)
            InitDirectoryEntries(f, b + (a == 0 ? string.Empty : c.OlefileName()) + "\\");
    }

    DirectoryEntry InitDirectoryEntry(uint a, String b) {
        // Positions the source at the entry's bytes before the entry is constructed from the
        // header and the source.
        SeekPosInNextBlock(a);

        return new DirectoryEntry(header, source, a, b);
    }

    /// <summary>
    /// Each directory entry takes 128 bytes. The sector index is a*128 divided by the sector size,
    /// and the offset inside that sector is the remainder. With 512-byte sectors, entry 9 starts at
    /// byte 1152, which is sector index 2 at offset 128.
    /// </summary>
    void SeekPosInNextBlock(uint a) {
        // The product is computed as uint and then cast to int, so a product of 2^31 or more turns
        // negative and is rejected below. An index past the end of sectorChain throws from the
        // list indexer instead.
        int b = (int) (a * 128) / header.PhysicalSectorSize();

        if (b < 0) {
            throw new ArgumentOutOfRangeException();
        }

        source.SeekPosition(sectorChain[b], (a * 128) % header.PhysicalSectorSize());
    }

    /// <summary>
    /// An empty name returns null. A name starting with a backslash is matched against escaped
    /// stream names, and any other name against plain names. The first match is returned, or null
    /// when nothing matches.
    /// </summary>
    internal DirectoryEntry FindEntry(String a) {
        if (a.Length < 1) return null;
        return (a[0] == '\\') ? directoryEntryList.Find(delegate (DirectoryEntry b) { return b.EscapedStreamName() == a; }) : directoryEntryList.Find(delegate (DirectoryEntry b) { return b.OlefileName() == a; });
    }

    internal DirectoryEntry FindEntryById(uint a) {
        return directoryEntryList.Find(delegate (DirectoryEntry b) { return b.DirectoryEntryID() == a; });
    }

    /// <summary>
    /// The root is always id 0. A missing root throws instead of returning a value.
    /// </summary>
    internal uint GetRootStartSector() {
        DirectoryEntry rootDirectoryEntry = FindEntryById(0);

        if (rootDirectoryEntry == null) {
            throw new OfmlException("File is corrupted. Missing root directory entry.");
        }

        return rootDirectoryEntry.StartSector();
    }

    internal ulong GetRootSize() {
        DirectoryEntry rootDirectoryEntry = FindEntryById(0);

        if (rootDirectoryEntry == null) {
            throw new OfmlException("File is corrupted. Missing root directory entry.");
        }

        return rootDirectoryEntry.StreamSize();
    }

    /// <summary>
    /// Names come in traversal order and include storages and the root, not only streams.
    /// </summary>
    internal ReadOnlyCollection<string> GetEntryNames() {
        List<string> streamList = new List<string>();

        foreach (DirectoryEntry dirEntry in directoryEntryList) {
            streamList.Add(dirEntry.OlefileName());
        }

        return new ReadOnlyCollection<string>(streamList);
    }

    /// <summary>
    /// Same order as GetEntryNames, but returns the escaped names that FindEntry matches when a
    /// name starts with a backslash.
    /// </summary>
    internal ReadOnlyCollection<string> GetEntryKeys() {
        List<string> streamList = new List<string>();

        foreach (DirectoryEntry dirEntry in directoryEntryList) {
            streamList.Add(dirEntry.EscapedStreamName());
        }

        return new ReadOnlyCollection<string>(streamList);
    }

    /// <summary>
    /// Only entries of type STGTY_STREAM are listed, so storages and the root are left out.
    /// </summary>
    internal ReadOnlyCollection<string> GetStreamNames() {
        List<string> streamList = new List<string>();

        foreach (DirectoryEntry dirEntry in directoryEntryList) {
            if (dirEntry.EntryType() == StorageType2.STGTY_STREAM) streamList.Add(dirEntry.OlefileName());
        }

        return new ReadOnlyCollection<string>(streamList);
    }

    internal ReadOnlyCollection<string> GetStreamKeys() {
        List<string> streamList = new List<string>();

        foreach (DirectoryEntry dirEntry in directoryEntryList) {
            if (dirEntry.EntryType() == StorageType2.STGTY_STREAM) streamList.Add(dirEntry.EscapedStreamName());
        }

        return new ReadOnlyCollection<string>(streamList);
    }

    /// <summary>
    /// Wraps the live list rather than a copy.
    /// </summary>
    internal ReadOnlyCollection<DirectoryEntry> GetEntries() {
        return new ReadOnlyCollection<DirectoryEntry>(directoryEntryList);
    }

    internal ReadOnlyCollection<DirectoryEntry> GetStreamEntries() {
        // FindAll builds a new list, so this result is a snapshot of the stream entries only.
        return new ReadOnlyCollection<DirectoryEntry>(directoryEntryList.FindAll(
                            delegate (DirectoryEntry de) {
                                return de.EntryType() == StorageType2.STGTY_STREAM;
                            }));
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class DirectorySource : SourceProvider {
    public DirectorySource() {
    }

    /// <summary>
    /// An iterator, so nothing touches the file system until it is enumerated, and any error from
    /// Directory.GetFiles surfaces then. An absolute file path yields just that file. A path ending
    /// in a separator yields the matching files that pass the same check. Any other path yields
    /// nothing.
    /// </summary>
    internal static IEnumerable<SourceEntry> EnumerateFiles(string dirPath, SearchOption searchOption) {
        if (IsAbsoluteFilePath(dirPath)) {
            yield return new FileSourceEntry(dirPath);
        } else if (PackUriHelper.EndsWithSeparator(dirPath)) {
            // Uses the search pattern built on this line.
            var fileNames = Directory.GetFiles(dirPath, ("e280" + "*"), searchOption);

            foreach (var fileName in fileNames) {
                if (IsAbsoluteFilePath(fileName))
                    yield return new FileSourceEntry(fileName);
            }
        }
    }

    internal override SourceCollection CreateSource(string absolutePath) {
        // The Uri constructor throws for a path that is not absolute. Only the top directory is
        // searched.
        return new SourceCollection(new Uri(absolutePath, UriKind.Absolute), EnumerateFiles(absolutePath, SearchOption.TopDirectoryOnly));
    }

    /// <summary>
    /// Returns null, rather than throwing, when the path is not an absolute file path or the file
    /// does not exist.
    /// </summary>
    internal override SourceEntry TryOpenFile(string absolutePath) {
        if (!IsAbsoluteFilePath(absolutePath) || !File.Exists(absolutePath)) {
            return null;
        }

        return new FileSourceEntry(absolutePath);
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class PathForwarder : IOutlineSink {
    /// <summary>
    /// Only path commands (begin, move, line, quadratic and cubic) reach this sink. Glyph and
    /// figure callbacks do nothing, and each forwarded call passes true and false as its last two
    /// arguments.
    /// </summary>
    private readonly PathBuilder.IRenderSink sink;

    public PathForwarder(PathBuilder.IRenderSink sink) {
        this.sink = sink;
    }

    public void Visit(in GlyphInfo glyph) {
    }

    public void BeginFigure() {
    }

    /// <summary>
    /// Always returns true, so every glyph is accepted and its outline is forwarded.
    /// </summary>
    public bool Accept(in GlyphInfo glyph, in GlyphBounds bounds) {
        return true;
    }

    public void EndFigure() {
    }

    public void ClosePath() {
    }

    public void BeginPath() {
        sink.BeginPath();
    }

    public void LineTo(Vector2 point) {
        sink.LineTo(point, true, false);
    }

    public void MoveTo(Vector2 point) {
        sink.MoveTo(point, true, false);
    }

    public void QuadraticTo(Vector2 control, Vector2 end) {
        sink.QuadraticTo(control, end, true, false);
    }

    public void CubicTo(Vector2 control1, Vector2 control2, Vector2 end) {
        sink.CubicTo(control1, control2, end, true, false);
    }

    public GlyphKind GetGlyphKind() {
        return GlyphKind.None;
    }

    public void DrawGlyph(GlyphKind kind, Vector2 position, Vector2 scale, float size) {
    }

    /// <summary>
    /// The explicit interface members route to Accept and Visit, so calls through IOutlineSink
    /// behave the same as direct calls.
    /// </summary>
    bool IOutlineSink.BeginGlyph(in GlyphInfo glyph, in GlyphBounds bounds) {
        return Accept(in glyph, in bounds);
    }

    void IOutlineSink.EnterGlyph(in GlyphInfo glyph) {
        Visit(in glyph);
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class StreamHeader {
    private int width;
    private int height;
    private int depth;
    private int pitch;
    private int layers;
    private bool isReadOnly;
    private bool isHidden;
    private bool isLocked;
    private byte modeA;
    private byte modeB;
    private byte modeC;
    private byte modeD;
    private byte modeE;
    private string title;
    private string subject;
    private string author;
    private string keywords;
    private uint offset;
    private uint count;
    private uint[] values;

    /// <summary>
    /// Every setter only assigns its field. Unlike Create, this constructor keeps a null values
    /// array as it is.
    /// </summary>
    internal StreamHeader(int width, int height, int depth, int pitch, int layers, bool isReadOnly, bool isHidden, bool isLocked, byte modeA, byte modeB, byte modeC, byte modeD, byte modeE, string title, string subject, string author, string keywords, uint offset, uint count, uint[] values) {
        SetWidth(width);
        SetHeight(height);
        SetDepth(depth);
        SetPitch(pitch);
        SetLayers(layers);
        SetIsReadOnly(isReadOnly);
        SetIsHidden(isHidden);
        SetIsLocked(isLocked);
        SetModeA(modeA);
        SetModeB(modeB);
        SetModeC(modeC);
        SetModeD(modeD);
        SetModeE(modeE);
        SetTitle(title);
        SetSubject(subject);
        SetAuthor(author);
        SetKeywords(keywords);
        SetOffset(offset);
        SetCount(count);
        SetValues(values);
    }

    public int GetWidth() { return width; }
    public void SetWidth(int a) { width = a; }

    public int GetHeight() { return height; }
    public void SetHeight(int a) { height = a; }

    public int GetDepth() { return depth; }
    public void SetDepth(int a) { depth = a; }

    public int GetPitch() { return pitch; }
    public void SetPitch(int a) { pitch = a; }

    public int GetLayers() { return layers; }
    public void SetLayers(int a) { layers = a; }

    public bool GetIsReadOnly() { return isReadOnly; }
    public void SetIsReadOnly(bool a) { isReadOnly = a; }

    public bool GetIsHidden() { return isHidden; }
    public void SetIsHidden(bool a) { isHidden = a; }

    public bool GetIsLocked() { return isLocked; }
    public void SetIsLocked(bool a) { isLocked = a; }

    public byte GetModeA() { return modeA; }
    public void SetModeA(byte a) { modeA = a; }

    public byte GetModeB() { return modeB; }
    public void SetModeB(byte a) { modeB = a; }

    public byte GetModeC() { return modeC; }
    public void SetModeC(byte a) { modeC = a; }

    public byte GetModeD() { return modeD; }
    public void SetModeD(byte a) { modeD = a; }

    public byte GetModeE() { return modeE; }
    public void SetModeE(byte a) { modeE = a; }

    public string GetTitle() { return title; }
    public void SetTitle(string a) { title = a; }

    public string GetSubject() { return subject; }
    public void SetSubject(string a) { subject = a; }

    public string GetAuthor() { return author; }
    public void SetAuthor(string a) { author = a; }

    public string GetKeywords() { return keywords; }
    public void SetKeywords(string a) { keywords = a; }

    public uint GetOffset() { return offset; }
    public void SetOffset(uint a) { offset = a; }

    public uint GetCount() { return count; }
    public void SetCount(uint a) { count = a; }

    public uint[] GetValues() { return values; }
    public void SetValues(uint[] a) { values = a; }

    /// <summary>
    /// Fixed part: five int32 values (20 bytes), eight single bytes (8), strings of 64+128+64+64
    /// (320) and two uint32 values (8), which is 356 bytes. Each value adds 4 bytes, so three
    /// values give 368.
    /// </summary>
    public uint GetTotalSize() {
        return (uint) (356 + GetValues().Length * 4);
    }

    public static StreamHeader Create(int width, int height, int depth, int pitch, int layers, bool isReadOnly, bool isHidden, bool isLocked, byte modeA, byte modeB, byte modeC, byte modeD, byte modeE, string title, string subject, string author, string keywords, uint offset, uint count, uint[] values) {
        // A null values array becomes an empty one, so GetTotalSize can read its length.
        return new StreamHeader(width, height, depth, pitch, layers, isReadOnly, isHidden, isLocked, modeA, modeB, modeC, modeD, modeE, title, subject, author, keywords, offset, count, values ?? Array.Empty<uint>());
    }

    public static StreamHeader Read(Stream stream) {
        int width  = BinaryIO.ReadInt32(stream);
        int height = BinaryIO.ReadInt32(stream);
        int depth  = BinaryIO.ReadInt32(stream);
        int pitch  = BinaryIO.ReadInt32(stream);
        int layers = BinaryIO.ReadInt32(stream);
        // Any nonzero byte counts as true.
        bool isReadOnly = stream.ReadByte() != 0;
        bool isHidden   = stream.ReadByte() != 0;
        bool isLocked   = stream.ReadByte() != 0;
        byte modeA = (byte) stream.ReadByte();
        byte modeB = (byte) stream.ReadByte();
        byte modeC = (byte) stream.ReadByte();
        byte modeD = (byte) stream.ReadByte();
        byte modeE = (byte) stream.ReadByte();
        string title    = BinaryIO.ReadFixedString(stream, 64);
        string subject  = BinaryIO.ReadFixedString(stream, 128);
        string author   = BinaryIO.ReadFixedString(stream, 64);
        string keywords = BinaryIO.ReadFixedString(stream, 64);
        uint offset = BinaryIO.ReadUInt32(stream);
        uint count  = BinaryIO.ReadUInt32(stream);
        uint[] values;

        if (stream.CanSeek) {
            // On a seekable stream, count must fit in the remaining bytes, 4 bytes per value,
            // before anything is allocated. With 40 bytes left, at most 10 values pass. Math.Max
            // keeps a position past the end from giving a negative remainder.
            if (count > (ulong) Math.Max(0L, stream.Length - stream.Position) / 4) {
                throw new EndOfStreamException();
            }

            values = new uint[count];

            for (int i = 0; i < count; i++) {
                values[i] = BinaryIO.ReadUInt32(stream);
            }
        } else {
            // Without a length to check against, the starting capacity is capped at 1024, and the
            // list grows only as values are actually read.
            List<uint> valueList = new List<uint>((int) Math.Min(count, 1024u));

            for (uint i = 0; i < count; i++) {
                valueList.Add(BinaryIO.ReadUInt32(stream));
            }

            values = valueList.ToArray();
        }

        return new StreamHeader(width, height, depth, pitch, layers, isReadOnly, isHidden, isLocked, modeA, modeB, modeC, modeD, modeE, title, subject, author, keywords, offset, count, values);
    }

    /// <summary>
    /// Writes fields in the same order and sizes that Read consumes. Changing either method, or
    /// GetTotalSize, needs the other two changed to match.
    /// </summary>
    public void Write(Stream stream) {
        BinaryIO.WriteInt32(stream, GetWidth());
        BinaryIO.WriteInt32(stream, GetHeight());
        BinaryIO.WriteInt32(stream, GetDepth());
        BinaryIO.WriteInt32(stream, GetPitch());
        BinaryIO.WriteInt32(stream, GetLayers());
        stream.WriteByte((byte) (GetIsReadOnly() ? 1 : 0));
        stream.WriteByte((byte) (GetIsHidden() ? 1 : 0));
        stream.WriteByte((byte) (GetIsLocked() ? 1 : 0));
        stream.WriteByte(GetModeA());
        stream.WriteByte(GetModeB());
        stream.WriteByte(GetModeC());
        stream.WriteByte(GetModeD());
        stream.WriteByte(GetModeE());
        BinaryIO.WriteFixedString(stream, GetTitle(), 64);
        BinaryIO.WriteFixedString(stream, GetSubject(), 128);
        BinaryIO.WriteFixedString(stream, GetAuthor(), 64);
        BinaryIO.WriteFixedString(stream, GetKeywords(), 64);
        BinaryIO.WriteUInt32(stream, GetOffset());
        BinaryIO.WriteUInt32(stream, GetCount());

        // Writes count values by indexing the values array, so the array must hold at least count
        // entries.
        for (int i = 0; i < GetCount(); i++) {
            BinaryIO.WriteUInt32(stream, GetValues()[i]);
        }
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class PlaceholderSource : CodecBase {
    /// <summary>
    /// Holds only a name and a location. The codec operations below all throw
    /// NotSupportedException.
    /// </summary>
    readonly string name;
    readonly string location;

    public PlaceholderSource(string name, string location) {
        this.name     = name;
        this.location = location;
    }

    [SpecialName]
    public override string Name() {
        return name;
    }

    [SpecialName]
    public override string Location() {
        return location;
    }

    [SpecialName]
    public override bool IsVirtual() {
        return false;
    }

    public override DecodedImage Open(Stream a) {
        throw new NotSupportedException();
    }

    public override bool TryResolve(ImageFormat a) {
        throw new NotSupportedException();
    }

    public override IImageEncoder Build(EncodeOptions a) {
        throw new NotSupportedException();
    }

    public override Stream Convert(Stream stream, double resolution, double width, double height) {
        throw new NotSupportedException();
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal abstract class ReadableBase : Jbig2Segment {
    protected int LeftBound;
    protected int TopBound;
    protected int RightBound;
    protected int BottomBound;
    protected StateTracker Tracker = new StateTracker();

    public ReadableBase(Jbig2Document containingFile)
        : base(containingFile) {
    }

    /// <summary>
    /// Reads four groups of shorts in the order left, top, right and bottom, converting each group
    /// to one int. Then one more short is read and applied to Tracker. The reads consume the stream
    /// in sequence, so their order must not change.
    /// </summary>
    public override void InitAfterReadingHeader() {
        short[] a = new short[4];
        Reader.ReadInt16(a);

        LeftBound = ShortConverter.ToInt32(a);

        a = new short[4];
        Reader.ReadInt16(a);

        TopBound = ShortConverter.ToInt32(a);

        // Diagnostic output appears only when DebugEnabled is set, and it does not affect the
        // values read.
        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("The type after reading the object is:" + LeftBound.ToString() + "    original   " + TopBound.ToString());

        a = new short[4];
        Reader.ReadInt16(a);

        RightBound = ShortConverter.ToInt32(a);

        a = new short[4];
        Reader.ReadInt16(a);

        BottomBound = ShortConverter.ToInt32(a);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("The objectSubTye after reading the object is:" + RightBound.ToString() + "    version   " + BottomBound.ToString());

        short b = Reader.ReadInt16();

        Tracker.Apply(b);

        if (Jbig2Document.DebugEnabled)
            Console.WriteLine("enhMetaProps.enhMetaWidth:" + b.ToString());
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class FormatDescriptor : IProducer<FormatHandler>, IStringProvider {
    private FormatDescriptor() {
    }

    /// <summary>
    /// The private constructor and this static field make GetInstance return the same object every
    /// time.
    /// </summary>
    private static readonly FormatDescriptor instance = new FormatDescriptor();

    public static FormatDescriptor GetInstance() {
        return instance;
    }

    [SpecialName]
    public string GetPrimaryString() {
        // Both strings come from StringLookup by key.
        return StringLookup.Get(-1326026639);
    }

    [SpecialName]
    public string GetSecondaryString() {
        return StringLookup.Get(-1326026351);
    }

    [SpecialName]
    public IEnumerable<string> GetStringList() {
        return FormatNames.Primary;
    }

    [SpecialName]
    public IEnumerable<string> GetAlternateStringList() {
        return FormatNames.Alternate;
    }

    /// <summary>
    /// Each call returns a new FormatHandler.
    /// </summary>
    public FormatHandler Produce() {
        return new FormatHandler();
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class CurveParameters : CurveBase, IEquatable<CurveParameters> {
    private readonly FontType formula;
    private readonly float amplitude;
    private readonly float frequency;
    private readonly float phase;
    private readonly float bias;
    private readonly float slope;
    private readonly float threshold;

    /// <summary>
    /// All seven parameters are readonly, so an instance never changes after construction.
    /// </summary>
    public CurveParameters(FontType formula, float amplitude, float frequency, float phase, float bias, float slope, float threshold)
        : base(CurveKind.FormulaCurve) {
        this.formula   = formula;
        this.amplitude = amplitude;
        this.frequency = frequency;
        this.phase     = phase;
        this.bias      = bias;
        this.slope     = slope;
        this.threshold = threshold;
    }

    public FontType GetFormula() {
        return formula;
    }

    public float GetAmplitude() {
        return amplitude;
    }

    public float GetFrequency() {
        return frequency;
    }

    public float GetPhase() {
        return phase;
    }

    public float GetBias() {
        return bias;
    }

    public float GetSlope() {
        return slope;
    }

    public float GetThreshold() {
        return threshold;
    }

    /// <summary>
    /// Equal only when the base comparison holds, other is a CurveParameters, and all seven fields
    /// match with ==. Because float == is false for NaN, an instance with a NaN field is not equal
    /// even to itself.
    /// </summary>
    public override bool Equals(CurveBase other) {
        if (base.Equals(other)) {
            CurveParameters parameters = other as CurveParameters;

            if (parameters != null) {
                return GetFormula() == parameters.GetFormula() && GetAmplitude() == parameters.GetAmplitude() && GetFrequency() == parameters.GetFrequency() && GetPhase() == parameters.GetPhase() && GetBias() == parameters.GetBias() && GetSlope() == parameters.GetSlope() && GetThreshold() == parameters.GetThreshold();
            }
        }

        return false;
    }

    public bool Equals(CurveParameters other) {
        // Delegates to the CurveBase overload, so both Equals methods always give the same answer.
        return Equals((CurveBase) other);
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class ProcessorFactory : ImageSourceBase {
    private readonly ReferenceAxis context;

    public ProcessorFactory(ReferenceAxis context) {
        this.context = context;
    }

    public ReferenceAxis GetContext() {
        return context;
    }

    /// <summary>
    /// Each call creates a new renderer and passes this factory to it, alongside metrics, colour
    /// table and options.
    /// </summary>
    public Renderer<TPixel> CreateProcessor<TPixel>(FontMetrics3 metrics, ColorTable<TPixel> colorTable, QuantizerOptions options) where TPixel : unmanaged, IPixel<TPixel> {
        return new ContextRenderer<TPixel>(metrics, this, colorTable, options);
    }
}

////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

internal sealed class NamedResource : ResourceBase {
    /// <summary>
    /// Owner and key are handed to the base type unchanged.
    /// </summary>
    public NamedResource(ResourceOwner owner, string key)
        : base(owner, key) {
    }

    [SpecialName]
    public override string DisplayName() {
        // Display name and description are both looked up from StringLookup by key.
        return StringLookup.Get(-1326138414);
    }

    [SpecialName]
    public override string Description() {
        return StringLookup.Get(-1326138871);
    }
}
