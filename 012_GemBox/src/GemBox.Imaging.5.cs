/// <summary>
/// Imaging and layout support types that share no state with one another. The generic pixel helpers
/// pack or normalize channel values and write them into a copy of a pixel struct, and small helpers
/// read big- or little-endian integers and compute alignment padding. RegionDescriptor and
/// ByteArrayValue are key types that compare their contents, and StreamBuffer holds content as a
/// byte array with a MemoryStream over it, or as a path that it loads lazily. SegmentCursor looks
/// up a byte for each requested index, either through a dictionary or by moving forward through
/// runs. SpanTable recursively splits its bound arrays into four half-resolution child tables; the
/// remaining types wrap delegates, effects, kernels and caches.
/// </summary>
internal static class PixelHelpers
{
    /// <summary>
    /// The gray byte is stored into value and value is then handed to the pixel. TPixel is
    /// constrained to unmanaged, so it is a value type and pixel is a copy: callers must use the
    /// returned pixel, and their own argument stays unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel WritePixelFromGray8<TPixel>(PixelValueB value, byte gray, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        value.__n07ef14af0a9c988a56d56a10(gray);
        pixel.__n736c7b7f5fdca903707b4f55(value);
        return pixel;
    }
    /// <summary>
    /// Channels are ORed into one 64-bit word at bits 0, 16 and 32. The constant equals 2^64 −
    /// 2^48, so only its top 16 bits are set, which fills the lane that alpha uses in
    /// PackRgba16ToPixel with 0xFFFF. For example, red 0x1234 with green and blue 0 gives
    /// 0xFFFF000000001234. Each channel must fit in 16 bits, or its high bits spill into the next
    /// lane.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel PackRgb16ToPixel<TPixel>(Rgba16Value value, ulong red, ulong green, ulong blue, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        value.__n07ef14af0a9c988a56d56a10(red | green << 16 | blue << 32 | 18446462598732840960ul);
        pixel.__n8e0da39dc60dbf8b3924fc7e(value);
        return pixel;
    }
    /// <summary>
    /// Same layout as PackRgb16ToPixel with an explicit alpha at bit 48. Alpha bits above 0xFFFF
    /// are shifted past bit 63 and dropped.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel PackRgba16ToPixel<TPixel>(Rgba16Value value, ulong red, ulong green, ulong blue, ulong alpha, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        value.__n07ef14af0a9c988a56d56a10(red | green << 16 | blue << 32 | alpha << 48);
        pixel.__n8e0da39dc60dbf8b3924fc7e(value);
        return pixel;
    }
    /// <summary>
    /// Each channel is scaled by 1/2^24 and alpha is fixed at 1. For example, 8388608 maps to 0.5
    /// and 16777215 maps to 0.99999994.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromRgb24Normalized<TPixel>(ulong red, ulong green, ulong blue, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(red * (1.0f / 16777216), green * (1.0f / 16777216), blue * (1.0f / 16777216), 1F);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// One vector multiply scales all four lanes, so alpha is read as a 24-bit value just like the
    /// color channels.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromRgba24Normalized<TPixel>(ulong red, ulong green, ulong blue, ulong alpha, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(red, green, blue, alpha) * (1.0f / 16777216);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// Dividing by uint.MaxValue maps 4294967295 to 1.0 and 0 to 0. Each ulong is converted to
    /// float before multiplying, so large inputs are rounded to float precision first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromRgb32Normalized<TPixel>(ulong red, ulong green, ulong blue, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(red * (1.0f / uint.MaxValue), green * (1.0f / uint.MaxValue), blue * (1.0f / uint.MaxValue), 1F);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// This is the four-channel form of the previous method: alpha is scaled by the same 32-bit
    /// factor instead of being fixed at 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromRgba32Normalized<TPixel>(ulong red, ulong green, ulong blue, ulong alpha, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(red, green, blue, alpha) * (1.0f / uint.MaxValue);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// This follows the same copy-and-return pattern as WritePixelFromGray8, but with a 16-bit gray
    /// value and a different pixel member.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel WritePixelFromGray16<TPixel>(Gray16Value value, ushort gray, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        value.__n07ef14af0a9c988a56d56a10(gray);
        pixel.__nd8df3fcd419ae00422a08150(value);
        return pixel;
    }
    /// <summary>
    /// The one gray value is copied into red, green and blue with alpha 1, using the same 2^24
    /// scale as FromRgb24Normalized.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromGray24Normalized<TPixel>(ulong gray, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(gray * (1.0f / 16777216), gray * (1.0f / 16777216), gray * (1.0f / 16777216), 1F);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// This is the 32-bit gray form; gray uint.MaxValue gives white at 1.0.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel FromGray32Normalized<TPixel>(ulong gray, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        var vector = new System.Numerics.Vector4(gray * (1.0f / uint.MaxValue), gray * (1.0f / uint.MaxValue), gray * (1.0f / uint.MaxValue), 1F);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// The vector is passed by reference to MathUtils.aglk before the write. Any change that call
    /// makes is stored in the pixel and also stays in the caller's variable after return.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static TPixel WriteClampedVector<TPixel>(ref System.Numerics.Vector4 vector, TPixel pixel) where TPixel : unmanaged, IElement<TPixel>
    {
        MathUtils.aglk(ref vector);
        pixel.__n60525dca3a70906f38434e91(vector);
        return pixel;
    }
    /// <summary>
    /// These three values are built once in the static constructor and handed out by the getters
    /// below.
    /// </summary>
    static readonly System.Numerics.Vector4 zeroVector;
    static readonly Rgba16Value zeroRgba16;
    static readonly Gray16Value zeroGray16;
    static PixelHelpers()
    {
        zeroVector = new System.Numerics.Vector4(0, 0, 0, 0);
        zeroRgba16 = new Rgba16Value(0, 0, 0, 0);
        zeroGray16 = new Gray16Value(0);
    }
    public static System.Numerics.Vector4 GetZeroVector()
    {
        return zeroVector;
    }
    public static Rgba16Value GetZeroRgba16()
    {
        return zeroRgba16;
    }
    public static Gray16Value GetZeroGray16()
    {
        return zeroGray16;
    }
    /// <summary>
    /// BinaryPrimitives reads only the first two bytes, high byte first, so bytes 0x01 0x02 give
    /// 258. Extra bytes are ignored, and a span shorter than two bytes throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static ushort ReadBigEndianUShort(System.ReadOnlySpan<byte> span)
    {
        return System.Buffers.Binary.BinaryPrimitives.ReadUInt16BigEndian(span);
    }
    /// <summary>
    /// The bytes 0x01 0x02 give 513 here, because the low byte comes first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static ushort ReadLittleEndianUShort(System.ReadOnlySpan<byte> span)
    {
        return System.Buffers.Binary.BinaryPrimitives.ReadUInt16LittleEndian(span);
    }
    /// <summary>
    /// Reads the first four bytes, high byte first; a shorter span throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint ReadBigEndianUInt(System.ReadOnlySpan<byte> span)
    {
        return System.Buffers.Binary.BinaryPrimitives.ReadUInt32BigEndian(span);
    }
    /// <summary>
    /// Reads the first four bytes, low byte first; a shorter span throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static uint ReadLittleEndianUInt(System.ReadOnlySpan<byte> span)
    {
        return System.Buffers.Binary.BinaryPrimitives.ReadUInt32LittleEndian(span);
    }
    /// <summary>
    /// Returns how many units must be added to count to reach the next multiple of alignment: 10
    /// with 4 gives 2, and 8 with 4 gives 0. An alignment of 0 throws DivideByZeroException. A
    /// negative count gives a negative remainder in C#, so -1 with 4 returns 5.
    /// </summary>
    public static int CalculatePadding(int count, int alignment)
    {
        var remainder = count % alignment;
        if (remainder == 0)
        {
            return 0;
        }
        else
        {
            return alignment - remainder;
        }
    }
}
/// <summary>
/// Holds the inverse of the matrix that ihv builds for the alignment. The inverse is computed once
/// in the constructor, so each TransformPoint call only multiplies.
/// </summary>
internal sealed class InverseTransformer : TransformProvider
{
    readonly System.Numerics.Matrix4x4 inverseMatrix;
    readonly TextAlignment alignment;
    /// <summary>
    /// With no argument, the alignment is AlignmentPresets.zoh.
    /// </summary>
    public InverseTransformer() : this(AlignmentPresets.zoh) { }
    public InverseTransformer(TextAlignment alignment) : base()
    {
        this.alignment = alignment;
        // For a singular matrix, Matrix4x4.Invert returns false and sets every element of the
        // output to NaN; that result is stored either way.
        System.Numerics.Matrix4x4.Invert(ihv(alignment), out var inverted);
        this.inverseMatrix = inverted;
    }
    public TextAlignment GetSettings()
    {
        return alignment;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public TransformedPoint TransformPoint(in Paint2 point)
    {
        return new TransformedPoint(System.Numerics.Vector3.Transform(point.agul(), inverseMatrix), this.alignment);
    }
}
/// <summary>
/// Pairs a class record with one chunk per class, both read by ResolverFactory.ReadClassRecords.
/// Chunks are indexed by the class index that the record returns.
/// </summary>
internal sealed class PatternMatcher2 : Asset
{
    readonly Record record;
    readonly ChunkEntry[] chunks;
    PatternMatcher2(Record record, ChunkEntry[] chunks, ColorMapperOptions options) : base(options)
    {
        this.record = record;
        this.chunks = chunks;
    }
    /// <summary>
    /// The record comes back through the out parameter of the same read that returns the chunk
    /// array.
    /// </summary>
    public static PatternMatcher2 Create(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        var chunks = ResolverFactory.ReadClassRecords(reader, offset, out var record);
        return new PatternMatcher2(record, chunks, options);
    }
    /// <summary>
    /// Returns false when the glyph at position is 0 or has no class. Otherwise it tries the tables
    /// of that class's chunk in order.
    /// </summary>
    public override bool TryMatchAt(ElementProcessor processor, Input input, ChunkIndex index, MatchScope scope, int position, int count)
    {
        var glyph = index[position].ruf();
        if (glyph == 0)
        {
            return false;
        }
        var classIndex = record.GetIndex(glyph);
        if (classIndex <= -1)
        {
            return false;
        }
        var chunk = chunks[classIndex];
        var cursor = new GlyphCursor(processor, index, position, this.ire());
        // remaining counts the positions after the first one, so count 3 gives 2, and a table with
        // three offsets is skipped without calling zfs. The first table that fits and matches
        // decides the result: whatever zfp returns is returned, and later tables are not tried.
        foreach (var table in chunk.ahuz())
        {
            var remaining = count - 1;
            if (table.GetOffsets().Length <= remaining && RuleMatcher2.zfs(cursor, 1, table.GetOffsets()))
            {
                return RuleMatcher2.zfp(processor, input, scope, this.ire(), table.GetTables(), index, position, count);
            }
        }
        return false;
    }
}
/// <summary>
/// Each overload wraps a new DampedProcessor built from its arguments. Overloads that take a
/// Placement pass it through WithOption; the others use With.
/// </summary>
internal static class EffectExtensions6
{
    public static Element3 ApplyStyle(this Element3 element)
    {
        return element.With(new DampedProcessor());
    }
    public static Element3 ApplyStyle(this Element3 element, float amount)
    {
        return element.With(new DampedProcessor(amount));
    }
    public static Element3 ApplyStyle(this Element3 element, Color3 first, Color3 second)
    {
        return element.With(new DampedProcessor(first, second));
    }
    public static Element3 ApplyStyle(this Element3 element, Color3 first, Color3 second, float amount)
    {
        return element.With(new DampedProcessor(first, second, amount));
    }
    public static Element3 ApplyStyle(this Element3 element, Color3 first, Color3 second, Placement placement)
    {
        return element.WithOption(new DampedProcessor(first, second), placement);
    }
    public static Element3 ApplyStyle(this Element3 element, Color3 first, Color3 second, float amount, Placement placement)
    {
        return element.WithOption(new DampedProcessor(first, second, amount), placement);
    }
}
/// <summary>
/// A key of kind Screening that is equal to another only when base, mode and every child match in
/// order.
/// </summary>
internal sealed class RegionDescriptor : BaseKey, System.IEquatable<RegionDescriptor>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly ScreenUnitMode screenMode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly ChildNode[] children;
    public RegionDescriptor(ScreenUnitMode screenMode, ChildNode[] children) : this(screenMode, children, DateTimeSource.Unknown)
    {
    }
    public RegionDescriptor(ScreenUnitMode screenMode, ChildNode[] children, DateTimeSource source) : base(ValueKind.Screening, source)
    {
        this.screenMode = screenMode;
        // A null children array is rejected here, so GetChildren never returns null.
        this.children = children ?? throw new System.ArgumentNullException(StringResources.GetString(1104303256));
    }
    public ScreenUnitMode GetRegionSource()
    {
        return screenMode;
    }
    public ChildNode[] GetChildren()
    {
        return children;
    }
    /// <summary>
    /// The as cast turns any other BaseKey subtype into null, so the typed Equals returns false for
    /// it.
    /// </summary>
    public override bool Equals(BaseKey obj)
    {
        return Equals(obj as RegionDescriptor);
    }
    /// <summary>
    /// Checks run from cheapest to most costly. SequenceEqual compares children element by element
    /// in order, and arrays of different lengths are never equal.
    /// </summary>
    public bool Equals(RegionDescriptor other)
    {
        if (other is null)
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        return base.Equals(other)
            && this.GetRegionSource() == other.GetRegionSource()
            && (System.MemoryExtensions.SequenceEqual<ChildNode>(System.MemoryExtensions.AsSpan(GetChildren()), other.GetChildren()));
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as RegionDescriptor);
    }
    /// <summary>
    /// Only the children count is hashed, which agrees with Equals because equal sequences have
    /// equal length. Descriptors that differ only in child contents share a hash.
    /// </summary>
    public override int GetHashCode()
    {
        return System.HashCode.Combine(this.amcu(), this.GetRegionSource(), this.GetChildren().Length);
    }
}
/// <summary>
/// Holds either one point with no widths, or three points each with its own width. Slots are
/// addressed through the index fields set in the static constructor.
/// </summary>
internal abstract class SampleEntry
{
    protected internal static readonly string lineSeparator;
    protected internal static readonly int singleIndex;
    protected internal static readonly int firstIndex;
    protected internal static readonly int secondIndex;
    protected internal static readonly int thirdIndex;
    public DescriptorBox[] points;
    public abstract int ComputeLength();
    /// <summary>
    /// widths stays null for the single-point shape, so code that reads widths must handle null.
    /// </summary>
    protected internal SampleEntry(DescriptorBox point) : base()
    {
        points = new DescriptorBox[1];
        this.widths = null;
        points[singleIndex] = point;
    }
    /// <summary>
    /// The three points and three widths use the same indices, 0 to 2, so widths[i] belongs with
    /// points[i].
    /// </summary>
    protected internal SampleEntry(DescriptorBox first, DescriptorBox second, DescriptorBox third, Descriptor2 firstWidth, Descriptor2 secondWidth, Descriptor2 thirdWidth) : base()
    {
        points = new DescriptorBox[3];
        this.widths = new Descriptor2[3];
        points[firstIndex] = first;
        points[secondIndex] = second;
        points[thirdIndex] = third;
        this.widths[firstIndex] = firstWidth;
        this.widths[secondIndex] = secondWidth;
        this.widths[thirdIndex] = thirdWidth;
    }
    public Descriptor2[] widths;
    /// <summary>
    /// singleIndex and firstIndex are both 0. The static constructor runs before any instance
    /// constructor, so these indices are already set when the constructors use them.
    /// </summary>
    static SampleEntry()
    {
        lineSeparator = System.Environment.NewLine;
        singleIndex = 0;
        firstIndex = 0;
        secondIndex = 1;
        thirdIndex = 2;
    }
    /// <summary>
    /// The concrete subclass for three points is chosen by ShapeFactory.waw; the single-point form
    /// below goes through ShapeBuilder2.abxk.
    /// </summary>
    public static SampleEntry Create(DescriptorBox first, DescriptorBox second, DescriptorBox third, Descriptor2 firstWidth, Descriptor2 secondWidth, Descriptor2 thirdWidth)
    {
        return ShapeFactory.waw(first, second, third, firstWidth, secondWidth, thirdWidth);
    }
    public static SampleEntry Create(DescriptorBox point)
    {
        return ShapeBuilder2.abxk(point);
    }
}
/// <summary>
/// A key whose equality and hash both come from the byte contents, not from the array reference.
/// </summary>
internal sealed class ByteArrayValue : BaseKey, System.IEquatable<ByteArrayValue>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly byte[] data;
    public ByteArrayValue(byte[] value) : this(value, DateTimeSource.Unknown)
    {
    }
    public ByteArrayValue(byte[] value, DateTimeSource source) : base(ValueKind.UInt8Array, source)
    {
        // The caller's array is stored without copying, so changing it after construction changes
        // Equals and GetHashCode. A null array throws.
        data = (value) ?? throw new System.ArgumentNullException(StringResources.GetString(1104303343));
    }
    public byte[] GetData()
    {
        return data;
    }
    public override bool Equals(BaseKey obj)
    {
        return Equals(obj as ByteArrayValue);
    }
    /// <summary>
    /// Equality requires an equal base and byte-for-byte equal data of the same length.
    /// </summary>
    public bool Equals(ByteArrayValue other)
    {
        if (other is null)
        {
            return false;
        }
        if (object.ReferenceEquals(this, other))
        {
            return true;
        }
        return base.Equals(other)
            && (System.MemoryExtensions.SequenceEqual<byte>(System.MemoryExtensions.AsSpan(GetData()), other.GetData()));
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as ByteArrayValue);
    }
    public override int GetHashCode()
    {
        // The array is combined by content, as Equals compares it.
        System.HashCode hash = new System.HashCode();
        hash.Add(this.amcu());
        hash.AddBytes(this.GetData());
        return hash.ToHashCode();
    }
}
/// <summary>
/// Holds content either as a byte array with a MemoryStream over it, or as a path only. bytes is
/// only ever set together with the stream, or just before SetBytesAndStream runs. Every constructor
/// ends in the (name, bytes, path) overload.
/// </summary>
internal sealed class StreamBuffer
{
    System.IO.MemoryStream memoryStream;
    internal System.IO.MemoryStream GetStream()
    {
        return memoryStream;
    }
    private void SetStream(System.IO.MemoryStream stream)
    {
        memoryStream = stream;
    }
    byte[] bytes;
    internal byte[] GetBytes()
    {
        return bytes;
    }
    private void SetBytes(byte[] value)
    {
        bytes = value;
    }
    string name;
    /// <summary>
    /// True only when there is neither a loaded stream nor a path; byte content always comes with a
    /// stream.
    /// </summary>
    internal bool IsEmpty()
    {
        return this.GetStream() == null && this.GetPath() == null;
    }
    public string GetName()
    {
        return this.name;
    }
    internal void SetName(string value)
    {
        this.name = value;
    }
    readonly string path;
    public string GetPath()
    {
        return this.path;
    }
    public bool HasNoStream()
    {
        return this.GetStream() == null;
    }
    /// <summary>
    /// A null stream makes ReadStreamBytes return null, so nothing is loaded now and the content is
    /// read from path on demand.
    /// </summary>
    internal StreamBuffer(string name, string path) : this(name, (System.IO.Stream)null!, path)
    {
    }
    internal StreamBuffer(string name, System.IO.Stream stream) : this(name, stream, (string?)null)
    {
    }
    internal StreamBuffer(string name, byte[] bytes) : this(name, bytes, (string)null!)
    {
    }
    /// <summary>
    /// The stream is read fully into bytes during construction, so the buffer does not keep a
    /// reference to it.
    /// </summary>
    internal StreamBuffer(string name, System.IO.Stream stream, string path) : this(name, ReadStreamBytes(stream), path)
    {
    }
    internal StreamBuffer(string name, byte[] bytes, string path) : base()
    {
        SetName(name);
        this.path = path;
        // With null bytes, the stream stays unset, so OpenStream and GetMemoryStream fall back to
        // the path.
        if (bytes != null)
            SetBytesAndStream(bytes);
    }
    object payload;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal object Payload
    {
        get
        {
            return this.payload;
        }
        private set
        {
            this.payload = value;
        }
    }
    /// <summary>
    /// The underlying array is reused only when its length equals the stream length. For example, a
    /// buffer with 256 bytes of capacity holding 100 bytes of data fails that check and is copied
    /// by ReadAllBytes.
    /// </summary>
    static byte[] ReadStreamBytes(System.IO.Stream stream)
    {
        if (stream is null)
        {
            return null!;
        }
        if (StreamHelper.TryGetMemoryBuffer(stream, out var buffer) && buffer.Array!.Length == stream.Length)
        {
            return buffer.Array;
        }
        return StreamHelper.ReadAllBytes(stream);
    }
    /// <summary>
    /// publiclyVisible lets GetBuffer return the shared array, and writable lets writes go straight
    /// into bytes. A MemoryStream over a fixed array cannot grow past data.Length.
    /// </summary>
    internal void SetBytesAndStream(byte[] data)
    {
        this.SetBytes(data);
        this.SetStream(new System.IO.MemoryStream(data, 0, data.Length, writable: true, publiclyVisible: true));
    }
    /// <summary>
    /// Each call returns a new stream, which the caller owns. Streams over loaded bytes share the
    /// array but keep their own position; otherwise the path is opened through StreamCopier.
    /// </summary>
    public System.IO.Stream OpenStream()
    {
        if (this.GetStream() == null)
        {
            return StreamCopier.OpenStream(this.GetPath());
        }
        var data = this.GetBytes();
        return new System.IO.MemoryStream(data, 0, data.Length, writable: true, publiclyVisible: true);
    }
    /// <summary>
    /// Loads from the path on first use and caches both bytes and stream. Every call returns that
    /// same instance with Position reset to 0. Because the instance is shared, disposing it makes
    /// later calls throw ObjectDisposedException.
    /// </summary>
    internal System.IO.MemoryStream GetMemoryStream()
    {
        if (this.GetStream() == null)
        {
            if (this.GetBytes() == null)
            {
                using (var stream = this.OpenStream())
                {
                    this.SetBytes(StreamHelper.ReadAllBytes(stream));
                }
            }
            this.SetBytesAndStream(this.GetBytes());
        }
        this.GetStream()!.Position = 0;
        return this.GetStream()!;
    }
    /// <summary>
    /// The second argument is one of two resource strings, picked by whether a stream is loaded.
    /// The third argument is the stream length when a stream is loaded, and the path otherwise.
    /// </summary>
    public override string ToString()
    {
        return string.Format(null, StringResources.GetString(1104264944), this.GetName(), (this.GetStream() != null) ? StringResources.GetString(1104264710) : StringResources.GetString(1104264733), (this.GetStream() != null) ? this.GetStream()!.Length.ToString((System.IFormatProvider)null) : this.GetPath());
    }
}
internal sealed class RecordHeader4 : BaseRecord
{
    public int Id;
    public int Version;
    public int Count;
    public Point2 Kind;
    public int Offset;
    public int Length;
    public int Checksum;
    /// <summary>
    /// Each field is read at once from data at a fixed position relative to offset through the
    /// BoxBase readers; Kind is read as a triple.
    /// </summary>
    protected internal RecordHeader4(int size, byte[] data, int offset, int limit) : base(size, data, offset, offset + 8)
    {
        Id = BoxBase.ReadInt32(data, (offset + 0));
        Version = BoxBase.ReadInt32(data, (offset + 4));
        Count = BoxBase.ReadInt32(data, (offset + 4));
        Kind = BoxBase.ReadTriple(data, (offset + 4));
        Offset = BoxBase.ReadInt32(data, (offset + 12));
        Length = BoxBase.ReadInt32(data, (offset + 4));
        Checksum = BoxBase.ReadInt32(data, (offset + 4));
    }
}
/// <summary>
/// Adapts an Action&lt;T0, T1, T2&gt; to DelegateBase by carrying its three arguments as a single
/// value tuple.
/// </summary>
internal sealed class TupleAction<T0, T1, T2> : DelegateBase
{
    public TupleAction(System.Action<T0, T1, T2> action)
    {
        this.action = action;
    }
    readonly System.Action<T0, T1, T2> action;
    /// <summary>
    /// The three arguments travel to ixv as one tuple together with the flag; InvokeBoxed expects
    /// exactly this tuple shape back.
    /// </summary>
    public void Push(T0 first, T1 second, T2 third, bool flag)
    {
        ixv((first, second, third), flag);
    }
    [System.Runtime.CompilerServices.SpecialName]
    protected override System.Delegate GetDelegate()
    {
        return action;
    }
    /// <summary>
    /// Unboxing to (T0, T1, T2) throws InvalidCastException if state holds another type, and
    /// NullReferenceException if state is null.
    /// </summary>
    protected override void InvokeBoxed(object state)
    {
        var (item1, item2, item3) = ((T0, T1, T2))state;
        action(item1, item2, item3);
    }
}
internal static class ParallelOptionsExtensions
{
    /// <summary>
    /// A new options object is built on each call, with only MaxDegreeOfParallelism copied. A value
    /// of -1 means no limit; 0, or anything below -1, makes the setter throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static System.Threading.Tasks.ParallelOptions ToParallelOptions(this RenderContext context)
    {
        var options = new System.Threading.Tasks.ParallelOptions();
        options.MaxDegreeOfParallelism = context.GetMaxDegreeOfParallelism();
        return options;
    }
}
/// <summary>
/// A mutable struct: Seek changes its fields, so a copy that calls Seek does not advance the
/// original.
/// </summary>
internal struct SegmentCursor
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly int mode;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly EntryRecord[] entries;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly System.Collections.Generic.Dictionary<int, byte> lookup;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    ushort currentIndex;
    /// <summary>
    /// A non-empty entry array must hold at least two entries, because entries[1] is read to close
    /// the first range. The first range is then from entries[0].lcg() up to, but not including,
    /// entries[1].lcg().
    /// </summary>
    public SegmentCursor(ConfigurationSnapshot snapshot)
    {
        this.mode = snapshot.GetOffsetY();
        entries = snapshot.Entries;
        lookup = snapshot.Lookup;
        currentIndex = 0;
        this.entryIndex = 0;
        if (this.entries.Length != 0)
        {
            this.currentEntry = this.entries[0];
            this.nextStart = this.entries[1].lcg();
        }
        else
        {
            this.currentEntry = default;
            this.nextStart = 0;
        }
        // The current byte starts at 0.
        this.SetCurrentByte(0);
    }
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    ushort nextStart;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    EntryRecord currentEntry;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    int entryIndex;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    byte currentByte;
    public readonly byte GetCurrentByte()
    {
        return this.currentByte;
    }
    private void SetCurrentByte(byte value)
    {
        this.currentByte = value;
    }
    /// <summary>
    /// Mode 0 looks the index up in the dictionary, and a missing key throws KeyNotFoundException.
    /// Mode 3 walks the runs forward, and any other mode throws NotSupportedException.
    /// </summary>
    public void Seek(ushort index)
    {
        switch (this.mode)
        {
            case 0:
                {
                    this.SetCurrentByte(this.lookup[index]);
                    this.currentIndex = index;
                    return;
                }
            case 3:
                {
                    // The index is inside the current run, so no advance is needed.
                    if (index >= this.currentEntry.lcg() && index < this.nextStart)
                    {
                        this.SetCurrentByte(this.currentEntry.lch());
                    }
                    else
                    {
                        // Moves forward exactly one entry. With run starts 0, 10, 20, 30 and the
                        // cursor on the first run, Seek(12) lands in the run from 10, but Seek(25)
                        // throws, because 25 is not in the range from 10 to 20. The entry index
                        // stays advanced even after the throw. Moving back also throws. The last
                        // entry is only ever used as an end bound.
                        this.entryIndex++;
                        this.currentEntry = this.entries[this.entryIndex];
                        this.nextStart = this.entries[this.entryIndex + 1].lcg();
                        if (index >= this.currentEntry.lcg() && index < this.nextStart)
                        {
                            this.SetCurrentByte(this.currentEntry.lch());
                        }
                        else
                        {
                            throw new System.NotSupportedException();
                        }
                    }
                    this.currentIndex = index;
                    return;
                }
            default:
                {
                    throw new System.NotSupportedException();
                }
        }
    }
}
/// <summary>
/// Pairs a VectorProcessor with conversion options. CreateProcessor wraps the processor in a
/// FilterAction and hands it, together with the options, to FilterProcessor2.
/// </summary>
internal sealed class ProcessorFactory4 : IEffect
{
    public ProcessorFactory4(VectorProcessor processor, PixelConversionModifiers options)
    {
        this.processor = processor;
        this.options = options;
    }
    readonly VectorProcessor processor;
    public VectorProcessor Source
    {
        get
        {
            return this.processor;
        }
    }
    readonly PixelConversionModifiers options;
    public PixelConversionModifiers GetBounds()
    {
        return this.options;
    }
    public IRenderScope<TPixel> CreateProcessor<TPixel>(RenderContext context, BufferDescriptor<TPixel> buffer, Placement placement) where TPixel : unmanaged, IElement<TPixel>
    {
        var action = new FilterAction(this.Source);
        return new FilterProcessor2<TPixel, FilterAction>(action, context, this.GetBounds(), buffer, placement);
    }
    /// <summary>
    /// Fill runs the processor on the whole span in place and does not read the cursor, so the
    /// result depends only on the values, not on where they lie.
    /// </summary>
    internal readonly struct FilterAction : IVectorFiller
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly VectorProcessor processor;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public FilterAction(VectorProcessor processor)
        {
            this.processor = processor;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void Fill(System.Span<System.Numerics.Vector4> values, Cursor cursor)
        {
            processor(values);
        }
    }
}
internal static class BlurKernels
{
    /// <summary>
    /// The 3 and 5 sizes both come from KernelFactory.CreateLaplacianKernel.
    /// </summary>
    public static Matrix2<float> CreateBlurKernel3()
    {
        return KernelFactory.CreateLaplacianKernel(3);
    }
    public static Matrix2<float> CreateBlurKernel5()
    {
        return KernelFactory.CreateLaplacianKernel(5);
    }
    /// <summary>
    /// The weights sum to zero: 16 − 4×2 − 4×1 − 4×1 = 0, so a flat region gives a zero response.
    /// The float[,] is converted to Matrix2&lt;float&gt; on return.
    /// </summary>
    public static Matrix2<float> CreateSharpenKernel()
    {
        return new float[,]
        {
            {  0f,  0f, -1f,  0f,  0f },
            {  0f, -1f, -2f, -1f,  0f },
            { -1f, -2f, 16f, -2f, -1f },
            {  0f, -1f, -2f, -1f,  0f },
            {  0f,  0f, -1f,  0f,  0f },
        };
    }
}
/// <summary>
/// Memoizes hex keys per font and per stream instance; the abstract members are left to subclasses.
/// </summary>
internal abstract class ResolverBase2 : IResourceCache
{
    public abstract ContentWriter CloneResource(ContentWriter writer);
    protected readonly System.Collections.Generic.Dictionary<FontBase, string> hashCache = new();
    protected readonly System.Collections.Generic.Dictionary<System.IO.Stream, string> streamCache = new();
    /// <summary>
    /// On a miss, the font's stream is opened, hex-encoded, wrapped between two resource strings
    /// and disposed. Later calls return the cached string without opening the font again.
    /// </summary>
    public string ComputeKey(FontBase font)
    {
        if (this.hashCache.TryGetValue(font, out var key))
            return key;
        using (var stream = font.__nbbe186ded13f264fa86d927b())
            this.hashCache.Add(font, key = StringResources.GetString(1104260161) + StreamExtensions4.ToHexString(stream) + StringResources.GetString(1104295728));
        return key;
    }
    /// <summary>
    /// Stream does not override Equals, so this cache is keyed by instance. A stream whose content
    /// changes after its first key still returns the old key, and the stream is neither closed nor
    /// disposed here.
    /// </summary>
    public string ComputeKey(System.IO.Stream stream)
    {
        if (this.streamCache.TryGetValue(stream, out var key))
            return key;
        this.streamCache.Add(stream, key = StreamExtensions4.ToHexString(stream));
        return key;
    }
    public abstract bool TryCreateLayout(object source, DoubleSize size, StyleSpec style, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out LayoutBuilder layout);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(PaletteEntry entry, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(FontSpec font, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(IResourceCache.LayoutKey key, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(GlyphCell[] cells, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(PatternBase pattern, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(Pen2 pen, out int index);
    public abstract bool __nffad7a2071f0c5ae2ad121d9(ArrayHelper<byte> data, out int index);
    public abstract bool TryGetLayout(object source, out LayoutBuilder layout);
    protected ResolverBase2() : base()
    {
    }
}
/// <summary>
/// Keeps two lists that are reused across calls. Reset clears them but keeps their capacity, and
/// Accumulate hands both lists to CollectorHelpers.alvn.
/// </summary>
internal sealed class PendingCollector
{
    internal readonly System.Collections.Generic.List<SourceEntry2> sourceEntries;
    internal readonly System.Collections.Generic.List<TargetEntry> targetEntries;
    public PendingCollector()
    {
        this.sourceEntries = new System.Collections.Generic.List<SourceEntry2>();
        this.targetEntries = new System.Collections.Generic.List<TargetEntry>();
    }
    public void Reset()
    {
        this.sourceEntries.Clear();
        this.targetEntries.Clear();
    }
    public void Accumulate(CollectorSource source, SelectionTarget target, bool flag)
    {
        CollectorHelpers.alvn(source, target, flag, this.sourceEntries, this.targetEntries);
    }
}
/// <summary>
/// Stores the four bound arrays by reference. When node.abne is set, it also builds four child
/// tables at half resolution.
/// </summary>
internal sealed class SpanTable : SubsampleBase
{
    public int[] leftBounds;
    public int[] topBounds;
    public int[] rightBounds;
    public int[] bottomBounds;
    public SpanTable(CurveNode node, int[] left, int[] top, int[] right, int[] bottom, int count) : base(node.abnn, node.abno, node.abnp, node.abnq)
    {
        leftBounds = left;
        topBounds = top;
        rightBounds = right;
        bottomBounds = bottom;
        if (node.abne)
        {
            this.akne = true;
            // The parity of node.abnl and node.abnm decides whether set A or set B rounds up for
            // each axis.
            var parityX = node.abnl % 2;
            var parityY = node.abnm % 2;
            var horizontalBounds = node.__n2d5b6fe53cfc4ee8ef41b690();
            var verticalBounds = node.__n355562b766f3b825a00326e0();
            var shiftLeftA = horizontalBounds.__n0c6fa3977320e16ee4a35d02();
            var shiftLeftB = horizontalBounds.__n9829ff335f7348268ff119a2();
            var shiftRightA = horizontalBounds.__n764d06ce826e4264f29ca009();
            var shiftRightB = horizontalBounds.__n15be9a5657dd9e9f9ebd34a2();
            var shiftTopA = verticalBounds.__n0c6fa3977320e16ee4a35d02();
            var shiftTopB = verticalBounds.__n9829ff335f7348268ff119a2();
            var shiftBottomA = verticalBounds.__n764d06ce826e4264f29ca009();
            var shiftBottomB = verticalBounds.__n15be9a5657dd9e9f9ebd34a2();
            var leftA = new int[count];
            var topA = new int[count];
            var rightA = new int[count];
            var bottomA = new int[count];
            var leftB = new int[count];
            var topB = new int[count];
            var rightB = new int[count];
            var bottomB = new int[count];
            // Each bounds array must hold at least count entries. With even parity and shifts of
            // 0, left 5 gives leftA 3 and leftB 2, and right 10 gives rightA 5 and rightB 4.
            // Integer division truncates toward zero, so a numerator of -1 gives 0.
            for (var i = count - 1; i >= 0; i--)
            {
                var x = leftBounds[i];
                if (parityX == 0)
                {
                    leftA[i] = (x + 1 - shiftLeftA) / 2;
                    leftB[i] = (x - shiftLeftB) / 2;
                }
                else
                {
                    leftA[i] = (x - shiftLeftA) / 2;
                    leftB[i] = (x + 1 - shiftLeftB) / 2;
                }
                var y = topBounds[i];
                if (parityY == 0)
                {
                    topA[i] = (y + 1 - shiftTopA) / 2;
                    topB[i] = (y - shiftTopB) / 2;
                }
                else
                {
                    topA[i] = (y - shiftTopA) / 2;
                    topB[i] = (y + 1 - shiftTopB) / 2;
                }
                x = rightBounds[i];
                if (parityX == 0)
                {
                    rightA[i] = (x + shiftRightA) / 2;
                    rightB[i] = (x - 1 + shiftRightB) / 2;
                }
                else
                {
                    rightA[i] = (x - 1 + shiftRightA) / 2;
                    rightB[i] = (x + shiftRightB) / 2;
                }
                y = bottomBounds[i];
                if (parityY == 0)
                {
                    bottomA[i] = (y + shiftBottomA) / 2;
                    bottomB[i] = (y - 1 + shiftBottomB) / 2;
                }
                else
                {
                    bottomA[i] = (y - 1 + shiftBottomA) / 2;
                    bottomB[i] = (y + shiftBottomB) / 2;
                }
            }
            // The children combine the A and B sets: B with B, A across with B down, B across with
            // A down, and A with A. They share the same arrays, for example leftB in two of them.
            // Recursion stops at a child node whose abne is false.
            this.aknd = new SpanTable(node.__nb116652714c8685fa1baa4a0(), leftB, topB, rightB, bottomB, count);
            this.aknb = new SpanTable(node.__n22e051e86e8abf949484efc7(), leftA, topB, rightA, bottomB, count);
            this.aknc = new SpanTable(node.__n2a1cdf8385e1829489fa14a6(), leftB, topA, rightB, bottomA, count);
            this.akna = new SpanTable(node.__n3d659d1493b5d4bc4c10bfbf(), leftA, topA, rightA, bottomA, count);
        }
    }
}
