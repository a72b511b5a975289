/*
 * Shared helpers for writing a binary record stream: an integer size value, a writer that emits a
 * header and later patches totals into it, a bundle that writes three parts in order, and a
 * settings object set up by visitors. With HeaderWriter, the caller writes the header and all
 * records first, then calls UpdateHeader. UpdateHeader rescans records from offset 40 to find the
 * largest record size and the object count. It then rewrites the 18 bytes at offset 22.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal readonly struct IntSize
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int width;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly int height;

    private IntSize(int a, int b)
    {
        width = a;
        height = b;
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public override string ToString()
    {
        return ResourceStrings.GetString(-1865222408) + Width().ToString() + ResourceStrings.GetString(-1865244128) + Height().ToString() + ResourceStrings.GetString(-1865222878);
    }

    public static IntSize Create(int a, int b)
    {
        return new IntSize(a, b);
    }

    public static IntSize CreateFromFloat(float a, float b)
    {
        // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
        return new IntSize((int)Math.Round(a), (int)Math.Round(b));
    }

    public static IntSize CreateFromDouble(double a, double b)
    {
        return new IntSize((int)Math.Round(a), (int)Math.Round(b));
    }

    public static IntSize Read(Stream a)
    {
        // Reads width then height, the same order Write uses.
        return new IntSize(StreamExtensions6.ReadInt32(a), StreamExtensions6.ReadInt32(a));
    }

    public void Write(Stream a)
    {
        StreamExtensions6.WriteInt32(a, Width());
        StreamExtensions6.WriteInt32(a, Height());
    }

    public static implicit operator IntSize(SizeD a)
    {
        // Rounds both dimensions the same way as the factory methods.
        return new IntSize((int)Math.Round(a.anzz()), (int)Math.Round(a.aoab()));
    }

    public static implicit operator SizeD(IntSize a)
    {
        return new SizeD(a.Width(), a.Height());
    }
}

internal sealed class HeaderWriter : IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Stream stream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private BinaryWriter writer;

    public HeaderWriter(Stream stream)
    {
        this.stream = stream;
        // The BinaryWriter does not leave the stream open, so Dispose closes the stream too.
        writer = new BinaryWriter(stream);
    }

    public void WriteHeader(IBinarySerializable a)
    {
        a.WriteTo(writer);
    }

    public void UpdateHeader()
    {
        // The header is patched in place, which needs seeking, so a forward-only stream throws.
        if (!stream.CanSeek)
        {
            throw new FontFormatException(ResourceStrings.GetString(-1865300368));
        }

        stream.Seek(22, SeekOrigin.Begin);

        byte[] wwdHeader = new byte[18];
        // The 18 bytes after the first 22 are parsed into an InfoElement so that its other fields
        // survive the rewrite.
        stream.Read(wwdHeader, 0, 18);
        var r = new InfoElement();
        using (var ms = new MemoryStream(wwdHeader))
        using (var br = new BinaryReader(ms))
        {
            ScanMaxima(out var maxRecordSize, out var objectCount);

            // Takes the size of everything after the first 22 bytes, rounds it up to even and
            // halves it into 16-bit words. A 123-byte stream gives 101, then 102, then 51.
            var length = stream.Length - 22;
            if (length % 2 == 1)
                ++length;
            var fcMac = length / 2;

            r.ReadFrom(br);
            // Stores the word count, object count and largest record size in the parsed header
            // before it is serialized again.
            r.atvz((UInt32)fcMac);
            r.atwb((UInt16)objectCount);
            r.atwd(maxRecordSize);
        }

        var data = new byte[18];

        // write the header to a byte array
        using (var ms = new MemoryStream())
        using (var bw = new BinaryWriter(ms))
        {
            r.WriteTo(bw);
            data = ms.ToArray();
        }

        // Writes back at the offset it was read from, then returns to the end so later writes
        // append.
        stream.Seek(22, SeekOrigin.Begin);
        writer.Write(data);
        stream.Seek(0, SeekOrigin.End);
    }

    protected void ScanMaxima(out UInt32 maxRecordSize, out UInt32 objectCount)
    {
        maxRecordSize = 0;
        objectCount = 0;

        // Records start after the 22-byte header and the 18-byte block, at byte 40.
        stream.Seek(40, SeekOrigin.Begin);

        var reader = new BinaryReader(stream);

        while (true)
        {
            try
            {
                if (stream.Position == stream.Length)
                {
                    break;
                }

                // Each record starts with its size in 16-bit words and a function code; these six
                // bytes are already consumed before the skip.
                UInt32 size = reader.ReadUInt32();
                UInt16 function = reader.ReadUInt16();
                var skip = 6; //bytes to skip

                maxRecordSize = Math.Max(size, maxRecordSize);

                // Only these two function codes carry an object index. The count is the highest
                // index plus one, so index 4 gives at least 5.
                if (function == 0x012D || function == 0x01F0)
                {
                    UInt16 objectIndex = reader.ReadUInt16();

                    objectCount = Math.Max(objectIndex + 1u, objectCount);

                    skip += 2;
                }

                // Moves to the next record. A size of 4 words with an object index read (8 bytes
                // consumed) skips 0 further bytes.
                stream.Seek(size * 2 - skip, SeekOrigin.Current);
            }
            catch (EndOfStreamException)
            {
                // A record that runs past the end stops the scan, keeping the totals found so far.
                break;
            }
        }

        // Leaves the position at the end, where UpdateHeader expects it.
        stream.Seek(0, SeekOrigin.End);
    }

    public void PadToEven()
    {
        // Writes at the current position, so it pads the end only when the stream is positioned
        // there.
        if (stream.Length % 2 == 1)
        {
            writer.Write((Byte)0);
        }
    }

    public void Dispose()
    {
        // The writer is cleared after closing, so a second Dispose does nothing.
        if (writer != null)
        {
            writer.Close();
            writer = null;
        }
    }
}

internal sealed class SerializationBundle
{
    private readonly PrimaryRecord primary;

    private readonly PixelPoint secondary;

    private readonly PixelColor tertiary;

    private SerializationBundle(PrimaryRecord a, PixelPoint b, PixelColor c)
    {
        primary = a;
        secondary = b;
        tertiary = c;
    }

    public PrimaryRecord GetPrimary()
    {
        return primary;
    }

    public PixelPoint GetSecondary()
    {
        return secondary;
    }

    public PixelColor GetTertiary()
    {
        return tertiary;
    }

    public static SerializationBundle Create(PrimaryRecord a, PixelPoint b, PixelColor c)
    {
        return new SerializationBundle(a, b, c);
    }

    public void WriteTo(Stream a)
    {
        // The three parts are written back to back in a fixed order: primary, then secondary, then
        // tertiary.
        StreamExtensions6.bzit(a, GetPrimary());
        GetSecondary().WriteTo(a);
        GetTertiary().Write(a);
    }
}

internal sealed class ExecutionSettings
{
    private bool isEnabled;

    /// <summary>
    /// Defaults are a buffer size of 8096, one degree of parallelism per processor, and a max size
    /// of 1048576 (1024 × 1024).
    /// </summary>
    private int bufferSize = 8096;

    private int degreeOfParallelism = Environment.ProcessorCount;

    private MemoryPool policy = MemoryPool.GetDefault();

    private readonly IDictionary<object, object> sharedState = new System.Collections.Concurrent.ConcurrentDictionary<object, object>();

    private StreamOrigin context = StreamOrigin.Current;

    private Registry registry = new Registry();

    private IResourceLoader formatter = new FileStreamFactory();

    private int maxSize = 1048576;

    private FrameFactoryBase handler = new FrameFactory();

    public ExecutionSettings()
    {
    }

    /// <summary>
    /// Each visitor's Accept runs in array order, so later visitors see, and can override, what
    /// earlier ones set. A null array leaves the defaults.
    /// </summary>
    public ExecutionSettings(params IDocumentVisitor[] a)
    {
        if (a != null)
        {
            foreach (var c in a)
            {
                c.Accept(this);
            }
        }
    }

    private static readonly Lazy<ExecutionSettings> lazyDefault = new Lazy<ExecutionSettings>(CreateDefault);

    /// <summary>
    /// Static initializers run in textual order, so lazyDefault already exists here and its Value
    /// is forced during type initialization. Default therefore returns one shared instance built by
    /// CreateDefault.
    /// </summary>
    private static readonly ExecutionSettings defaultSettings = lazyDefault.Value;

    public static ExecutionSettings Default()
    {
        return defaultSettings;
    }

    public int GetDegreeOfParallelism()
    {
        return degreeOfParallelism;
    }

    public void SetDegreeOfParallelism(int a)
    {
        // Accepts -1 or any positive value; 0 and anything below -1 throw.
        if (a == 0 || a < -1)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865255931));
        }

        degreeOfParallelism = a;
    }

    public int GetBufferSize()
    {
        return bufferSize;
    }

    public void SetBufferSize(int a)
    {
        if (a <= 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(-1865255816));
        }

        bufferSize = a;
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void SetEnabled(bool a)
    {
        isEnabled = a;
    }

    public IDictionary<object, object> GetSharedState()
    {
        return sharedState;
    }

    public IEnumerable<ICatalog> GetItems()
    {
        return GetRegistry().mea();
    }

    public StreamOrigin GetContext()
    {
        return context;
    }

    public void SetContext(StreamOrigin a)
    {
        context = a;
    }

    public Registry GetRegistry()
    {
        return registry;
    }

    private void SetRegistry(Registry a)
    {
        registry = a;
    }

    public MemoryPool GetPolicy()
    {
        return policy;
    }

    public void SetPolicy(MemoryPool a)
    {
        Guard.NotNull(a, ResourceStrings.GetString(-1865255865));
        policy = a;
    }

    internal int CountRegistry()
    {
        return GetRegistry().mdy();
    }

    internal IResourceLoader GetFormatter()
    {
        return formatter;
    }

    internal void SetFormatter(IResourceLoader a)
    {
        formatter = a;
    }

    internal int GetMaxSize()
    {
        return maxSize;
    }

    internal void SetMaxSize(int a)
    {
        maxSize = a;
    }

    internal FrameFactoryBase GetHandler()
    {
        return handler;
    }

    internal void SetHandler(FrameFactoryBase a)
    {
        handler = a;
    }

    public void Apply(IDocumentVisitor a)
    {
        Guard.NotNull(a, ResourceStrings.GetString(-1865255759));
        a.Accept(this);
    }

    public ExecutionSettings Clone()
    {
        var a = new ExecutionSettings();

        // The registry, policy, handler and formatter references are shared with the clone, not
        // duplicated. isEnabled is not copied, so the clone starts as false, and the clone gets
        // its own empty shared-state dictionary.
        a.SetDegreeOfParallelism(GetDegreeOfParallelism());
        a.SetBufferSize(GetBufferSize());
        a.SetRegistry(GetRegistry());
        a.policy = policy;
        a.SetHandler(GetHandler());
        a.SetContext(GetContext());
        a.SetFormatter(GetFormatter());
        a.SetMaxSize(GetMaxSize());

        return a;
    }

    internal static ExecutionSettings CreateDefault()
    {
        // Builds the default by applying eight visitors, in this order, through the params
        // constructor.
        return new ExecutionSettings(
            new cfj(),
            new ServiceModule(),
            new avt(),
            new bzb(),
            new jvn(),
            new gqs(),
            new ServiceRegistrar(),
            new byi()
        );
    }
}
