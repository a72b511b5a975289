/*
 * Tries image operations against an ordered list of codec engines and falls back from one engine
 * to the next until one succeeds. The static fields build one engine per platform, using a
 * placeholder engine when a platform probe is unavailable, and combine them into preset chains.
 * Each Run call walks the candidates produced by GetCandidates, records the engine that succeeds
 * as the options' current codec, and rethrows an EngineException's inner exception at once. Other
 * failures are collected per engine and combined into one InvalidOperationException. ConvertToPng
 * uses ComputeLayout to crop or pad the first frame before encoding it to PNG through a chain.
 */
#nullable enable
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;

internal sealed partial class RenderChain
{
    /// <summary>
    /// Order decides which engine is tried first, and each engine's index here is also its slot in
    /// the exception array built by Run.
    /// </summary>
    private readonly CodecBase2[] engines;

    /// <summary>
    /// Backs DefaultChain with AllEngines and logs each engine's MIME type along with its
    /// IsSupported result.
    /// </summary>
    private RenderChain() : this(AllEngines)
    {
        DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104348427));
        foreach (CodecBase2 engine in AllEngines)
            DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104348511), (object)engine.MimeType(), (object)(engine.IsSupported() ? StringResources.GetString(1104348542) : StringResources.GetString(1104348492)));
    }

    internal RenderChain(params CodecBase2[] implementations)
    {
        this.engines = implementations;
    }

    /// <summary>
    /// Static initializers run in textual order, so AllEngines and the chains below must stay after
    /// the engine fields; moved above them, they would capture null entries. A failed probe gives a
    /// placeholder engine, so every slot is non-null.
    /// </summary>
    internal static readonly CodecBase2 PrimaryWindowsEngine = ImageSignatureProbe.IsAvailable ? CreateWindowsEngine(true) : new UnavailableEngine(StringResources.GetString(1104348526), StringResources.GetString(1104347792));
    internal static readonly CodecBase2 SecondaryWindowsEngine = ImageSignatureProbe.IsAvailable ? CreateWindowsEngine(false) : new UnavailableEngine(StringResources.GetString(1104348526), StringResources.GetString(1104347792));
    internal static readonly CodecBase2 LinuxEngine = EnvironmentProbe.IsAvailable ? CreateLinuxEngine() : new UnavailableEngine(StringResources.GetString(1104347861), StringResources.GetString(1104347840));
    internal static readonly CodecBase2 MacEngine = BitmapProbe.IsAvailable ? CreateMacEngine() : new UnavailableEngine(StringResources.GetString(1104347651), StringResources.GetString(1104347699));
    internal static readonly CodecBase2 NativeEngine = CreateNativeEngine();
    internal static readonly CodecBase2 FallbackEngine = new ImageCodec2();
    internal static readonly CodecBase2[] AllEngines = { NativeEngine, PrimaryWindowsEngine, MacEngine, LinuxEngine, FallbackEngine };

    internal static readonly RenderChain DefaultChain = new RenderChain();
    internal static readonly RenderChain FullChain = new RenderChain(NativeEngine, PrimaryWindowsEngine, MacEngine, LinuxEngine, FallbackEngine);
    internal static readonly RenderChain SafeChain = new RenderChain(NativeEngine, FallbackEngine);
    internal static readonly RenderChain MacChain = new RenderChain(MacEngine, NativeEngine, FallbackEngine);
    /// <summary>
    /// Refers to the same instance as SafeChain, not a separate chain.
    /// </summary>
    internal static readonly RenderChain SafeChainAlias = SafeChain;
    internal static readonly RenderChain AlternateChain = new RenderChain(PrimaryWindowsEngine, LinuxEngine, NativeEngine, FallbackEngine, MacEngine);

    private static CodecBase2 CreateWindowsEngine(bool primary)
        => new ImageCodec(primary);

    private static CodecBase2 CreateLinuxEngine()
        => new BitmapCodec();

    private static CodecBase2 CreateMacEngine()
        => new ImageDecoder();

    private static CodecBase2 CreateNativeEngine()
        => new NativeCodec();

    internal CodecBase2[] GetEngines()
        => engines;

    /// <summary>
    /// The detected format and the same stream are both stored in the request before decoding.
    /// </summary>
    public ImageReader LoadDocument(Stream stream)
    {
        var fileFormat = ImageReader.DetectFormat(stream, out _);

        DecodeRequest request = new DecodeRequest();
        request.SetFormat(fileFormat);
        request.SetStream(stream);

        return RunDecode(request);
    }

    /// <summary>
    /// Each Run* wrapper selects one engine method through the lambda; the string names the
    /// operation in log lines and in the final error message.
    /// </summary>
    public void RunPngOptions(EncodeOptions options)
        => Run(options, codec => codec.SupportsEncoding, StringResources.GetString(1104347769));

    public void RunJpegOptions(CropOperation options)
        => Run(options, codec => codec.TryCrop, StringResources.GetString(1104348044));

    public void RunTiffOptions(ClipSource options)
        => Run(options, codec => codec.TryClipToShapes, StringResources.GetString(1104348090));

    public void RunXpsOptions(ShapeBuffer options)
        => Run(options, codec => codec.TryComposeLayers, StringResources.GetString(1104348121));

    public void RunGifOptions(ResizeOperation options)
        => Run(options, codec => codec.TryOverlay, StringResources.GetString(1104348148));

    public void RunBmpOptions(OrientationRequest options)
        => Run(options, codec => codec.TryOrient, StringResources.GetString(1104348130));

    public void RunWebpOptions(ColorMatrixSource options)
        => Run(options, codec => codec.TryApplyColorMatrix, StringResources.GetString(1104347907));

    /// <summary>
    /// Takes the first frame and reads its pixels as Bgra32 through the callback. It pads them when
    /// needed, encodes the result as PNG into a MemoryStream through state.Chain, and returns that
    /// stream. The initial capacity is 4 bytes per output pixel; for a 100×50 frame with a default
    /// profile, that is 20000.
    /// </summary>
    private static Stream ConvertToPng(ImageReader reader, (ColorProfile Profile, PixelConverter Converter, ArrayPool<byte> Pool, RenderChain Chain) state)
    {
        RasterImage frame = reader.GetFrames().GetItem(0);
        int width = frame.Width();
        int height = frame.Height();
        bool padded = ComputeLayout(width, height, state.Profile, out int outputWidth, out int outputHeight, out BlockLayout layout, out int padLeft, out int padTop, out int padRight, out int padBottom);
        MemoryStream output = new MemoryStream(outputWidth * outputHeight * 4);
        ArrayPool<byte> pool = state.Pool;

        frame.ReadPixels(segment =>
        {
            // The buffer is reassigned when padding applies, so the finally block disposes
            // whichever buffer is current at that point.
            PooledBuffer3<byte> buffer = BufferFactory<byte>.Create(segment, null, false);
            try
            {
                if (padded)
                {
                    int size = 4 * outputWidth * outputHeight;
                    byte[] paddedPixels = pool.Rent(size);
                    // When a crop layout exists, width and height become the layout size, so
                    // PadBlock copies the cropped block rather than the full frame.
                    if (!layout.IsEmpty())
                    {
                        width = layout.GetWidth();
                        height = layout.GetHeight();
                    }
                    BitUnpacker2.PadBlock(segment.Array!, segment.Offset, paddedPixels, 0, width, height, padTop, padLeft, padRight, padBottom);
                    segment = new ArraySegment<byte>(paddedPixels, 0, size);
                    buffer = BufferFactory<byte>.Create(segment, null, true);
                }

                // The frame's GetPixelData value is passed only when its format's color space is
                // Rgb; otherwise null is passed.
                RasterImage image = RasterImage.Create(outputWidth, outputHeight, PixelFormat2.Bgra32, buffer, null,
                    ImageMath.GetColorSpace(frame.GetFormat()) == ColorSpace.Rgb ? frame.GetPixelData() : null,
                    frame.DpiX(), frame.DpiY(), null);

                state.Chain.Encode(new EncodeOptions(output, ImageFormat2.Png, 0, false), image,
                    (encoder, source) => encoder.WriteFrame(source, null, PixelFormat2.Default, null, null));
            }
            finally
            {
                buffer.Dispose();
            }
        }, PixelFormat2.Bgra32, state.Converter, layout, pool);

        // Rewound so the caller reads the PNG from the start.
        output.Position = 0;
        return output;
    }

    /// <summary>
    /// Splits a packed ARGB int into bytes and pairs that color with the same RGB at alpha 0. For
    /// 0x80FF0000, alpha is 0x80 and red is 0xFF, giving (FF,0,0,0x80) → (FF,0,0,0). The byte casts
    /// keep only the low 8 bits, so the sign from &gt;&gt; 24 does not matter.
    /// </summary>
    private static PixelColorSwapper CreateColorSwapper(int argb)
    {
        byte alpha = (byte)(argb >> 24);
        byte red = (byte)(argb >> 16);
        byte green = (byte)(argb >> 8);
        byte blue = (byte)argb;
        return new PixelColorSwapper(new PixelColor(red, green, blue, alpha), new PixelColor(red, green, blue, 0));
    }

    /// <summary>
    /// Turns the profile's fractional margins into pixel margins, adding 0.5 and truncating.
    /// Positive margins crop, and negative ones become padding. With width 200, a left margin of
    /// 0.1 gives 20; a margin of -0.05 gives (int)(-9.5) = -9, so padLeft is 9. A default profile
    /// means neither crop nor padding.
    /// </summary>
    private static bool ComputeLayout(int width, int height, ColorProfile profile, out int outputWidth, out int outputHeight, out BlockLayout layout, out int padLeft, out int padTop, out int padRight, out int padBottom)
    {
        if (profile == default(ColorProfile))
        {
            outputWidth = width;
            outputHeight = height;
            layout = default(BlockLayout);
            padLeft = 0;
            padTop = 0;
            padRight = 0;
            padBottom = 0;
            return false;
        }

        int left = (int)(profile.GetLeft() * width + 0.5);
        int top = (int)(profile.GetTop() * height + 0.5);
        int right = (int)(profile.GetRight() * width + 0.5);
        int bottom = (int)(profile.GetBottom() * height + 0.5);

        // The non-short-circuit | makes all four ClampNegative calls run, so every padding
        // out-parameter is assigned even after an earlier one returns true.
        bool padded = ClampNegative(ref left, out padLeft) | ClampNegative(ref top, out padTop) | ClampNegative(ref right, out padRight) | ClampNegative(ref bottom, out padBottom);

        layout = new BlockLayout(left, top, width - left - right, height - top - bottom);
        outputWidth = layout.GetWidth();
        outputHeight = layout.GetHeight();

        // A layout covering the whole frame is cleared to default, which callers treat as "no
        // crop"; outputWidth and outputHeight were already taken from it.
        if (layout == new BlockLayout(0, 0, width, height))
            layout = default(BlockLayout);

        if (padded)
        {
            outputWidth += padLeft + padRight;
            outputHeight += padTop + padBottom;
        }

        return padded;
    }

    /// <summary>
    /// Moves a negative margin into padding: -9 becomes value 0 with padding 9. Non-negative values
    /// are left as they are, with padding 0.
    /// </summary>
    private static bool ClampNegative(ref int value, out int padding)
    {
        if (value < 0)
        {
            padding = -value;
            value = 0;
            return true;
        }

        padding = 0;
        return false;
    }

    /// <summary>
    /// Lazy iterator, so ResetAttempts runs on the first MoveNext, not on the call. It makes two
    /// passes; each pass yields the current codec first if this chain contains it, then the other
    /// engines in order. With engines [N, F] and current F, it yields F, N, F, N. Run stops
    /// enumeration as soon as one engine succeeds.
    /// </summary>
    private IEnumerable<CodecBase2> GetCandidates<TOptions>(TOptions options) where TOptions : IOptions
    {
        options.ResetAttempts();
        while (options.GetAttemptCount() < 2)
        {
            CodecBase2? current = options.GetCurrentCodec();
            if (current != null && engines.Contains(current))
                yield return current;

            foreach (var instance in engines)
            {
                if (instance != current)
                    yield return instance;
            }

            // The attempt counter ends the loop after two passes; Run logs it plus one as the
            // attempt number.
            options.IncrementAttempt();
        }
    }

    private void Run<TOptions>(TOptions options, Func<CodecBase2, ItemAcceptor<TOptions>> tryMethod, string methodName) where TOptions : IOptions
    {
        DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104347941), (object)methodName);

        Exception?[]? exceptions = null;
        foreach (var instance in GetCandidates(options))
        {
            try
            {
                // Unsupported engines are skipped without recording an exception, so their
                // error-message entry uses the no-exception formats.
                if (!instance.IsSupported())
                    continue;

                DiagnosticLog.GetWriter().Write(StringResources.GetString(1104347273), (object)(options.GetAttemptCount() + 1), (object)instance.MimeType());

                // Recording the winning engine makes the next GetCandidates on these options try
                // it first.
                if (tryMethod(instance)(options))
                {
                    options.SetCurrentCodec(instance);
                    DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104347297));
                    return;
                }

                DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104347347));
            }
            catch (EngineException ex)
            {
                DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104347336), (object)ex.InnerException!.Message);
                // Rethrows the inner exception with its original stack trace, ending the loop
                // without trying further engines.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            catch (Exception ex)
            {
                DiagnosticLog.GetWriter().WriteLine(StringResources.GetString(1104347336), (object)ex.Message);
                // Allocated on the first failure and indexed like engines; a failure in the second
                // pass overwrites that engine's first-pass exception.
                exceptions ??= new Exception?[engines.Length];
                var instanceIndex = Array.IndexOf(engines, instance);
                if (instanceIndex >= 0)
                    exceptions[instanceIndex] = ex;
            }
        }

        // Reached only when no engine succeeded; ThrowFallbackException always throws, so its
        // generic return value is never used.
        ThrowFallbackException<object>(exceptions, methodName);
    }

    /// <summary>
    /// Adapts a TryFunc to an ItemAcceptor by writing the out value into the captured result on
    /// every attempt. Run returns immediately after a success, so the result left is the successful
    /// engine's. If every engine fails, Run throws and the default is never returned.
    /// </summary>
    private TResult Run<TOptions, TResult>(TOptions options, Func<CodecBase2, TryFunc<TOptions, TResult>> tryMethod, string methodName) where TOptions : IOptions
    {
        TResult result = default!;
        Func<CodecBase2, ItemAcceptor<TOptions>> tryMethodWithOut = inst =>
        {
            TryFunc<TOptions, TResult> method = tryMethod(inst);
            return opts => method(opts, out result);
        };

        Run(options, tryMethodWithOut, methodName);
        return result;
    }

    /// <summary>
    /// Builds one message with the operation name and then one entry per engine, in chain order.
    /// The first recorded exception becomes the inner exception and gets an extra marker after its
    /// entry. Engines without an exception are described by MIME type alone for ImageCodec, and by
    /// MIME type and file extension otherwise.
    /// </summary>
    private T ThrowFallbackException<T>(Exception?[]? exceptions, string methodName)
    {
        exceptions ??= new Exception?[engines.Length];

        Exception? singleException = null;
        var exceptionBuilder = StringBuilderHelper.Rent(16);

        exceptionBuilder.Append(methodName).Append(StringResources.GetString(1104347362));
        for (int i = 0; i < exceptions.Length; i++)
        {
            var exception = exceptions[i];
            var instance = engines[i];

            if (exception is not null)
            {
                exceptionBuilder.AppendFormat(CultureInfo.InvariantCulture, StringResources.GetString(1104347154),
                    instance.MimeType(), exception.GetType(), exception.Message);
                if (singleException is null)
                {
                    singleException = exception;
                    exceptionBuilder.Append(StringResources.GetString(1104347224));
                }
            }
            else if (instance is ImageCodec)
            {
                exceptionBuilder.AppendFormat(CultureInfo.InvariantCulture, StringResources.GetString(1104347526),
                    instance.MimeType());
            }
            else
            {
                exceptionBuilder.AppendFormat(CultureInfo.InvariantCulture, StringResources.GetString(1104355033),
                    instance.MimeType(), instance.FileExtension());
            }
        }
        if (exceptionBuilder.Length > 0)
            exceptionBuilder.Length--;

        throw new InvalidOperationException(StringBuilderHelper.ToStringAndReturn(exceptionBuilder), singleException);
    }

    /// <summary>
    /// Returns null when the reader's format already matches the target. Otherwise it redirects the
    /// options to a new MemoryStream, encodes the first frame into it, and returns that stream.
    /// </summary>
    private MemoryStream? ConvertFormat(ImageReader reader, EncodeOptions options)
    {
        if (reader.GetFormat() == options.GetFormat()) // If format is equal ...
            return null; // don't convert to a new format.

        // ... otherwise, convert to the appropriate format...
        MemoryStream draw = new MemoryStream();
        options.SetStream(draw);

        Encode(options, reader, (encoder, source) => encoder.WriteFrame(source.GetFrames().GetItem(0), null, PixelFormat2.Default, null, null));

        return draw; // ... and use the new stream for saving.
    }

    /// <summary>
    /// Pairs a value with a HasValue flag; the one-argument constructor leaves Value at its
    /// default.
    /// </summary>
    private readonly struct OptionalValue<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly bool HasValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly T Value;

        public OptionalValue(bool hasValue)
        {
            HasValue = hasValue;
            Value = default!;
        }

        public OptionalValue(bool hasValue, T value) : this(hasValue)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Holds either a result or an exception; Error being null marks success.
    /// </summary>
    private readonly struct Outcome<T>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly T Result;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public readonly Exception? Error;

        public Outcome(T result)
        {
            Result = result;
            Error = null;
        }

        public Outcome(Exception error)
        {
            Result = default!;
            Error = error;
        }
    }

    /// <summary>
    /// Try-pattern delegate whose bool reports success and whose out parameter carries the value.
    /// </summary>
    private delegate bool TryFunc<TValue, TResult>(TValue value, out TResult result);

    private delegate bool ItemAcceptor<TValue>(TValue value);
}

/// <summary>
/// Holds a quality byte, default 0, and a pixel format, default Pixel24. Clone copies both through
/// the private constructor.
/// </summary>
internal sealed class PixelOptions : CloneableSettings
{
    private byte quality;
    private PixelFormat3 pixelFormat = PixelFormat3.Pixel24;

    public PixelOptions()
    {  }

    private PixelOptions(PixelOptions settings)
    {
        SetPixelFormat(settings.GetPixelFormat());
        SetQuality(settings.GetQuality());
    }

    public PixelFormat3 GetPixelFormat()
        => pixelFormat;

    public void SetPixelFormat(PixelFormat3 value)
        => pixelFormat = value;

    public byte GetQuality()
        => quality;

    public void SetQuality(byte value)
        => quality = value;

    public CloneableSettings Clone()
        => new PixelOptions(this);
}

/// <summary>
/// Represents a segment as x = direction·y + transform over its y range; StartX and EndX hold the
/// two points' y values. The points are centered on their midpoint before the coefficients are
/// computed. For (0,0) and (4,2), direction is 2 and transform is 0, so y = 1 gives x = 2. Equal y
/// values make deltaY zero, which yields infinite or NaN coefficients under float division.
/// </summary>
internal readonly struct EdgeLine
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float StartX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public readonly float EndX;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float direction;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly float transform;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int filter;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal EdgeLine(Argument pos, Argument pos2, int orientation)
    {
        this.StartX = pos.GetY();
        this.EndX = pos2.GetY();
        this.filter = orientation;

        var deltaY = pos2.GetY() - pos.GetY();

        var offsetX = (pos.GetX() + pos2.GetX()) * 0.5f;
        var offsetY = (pos.GetY() + pos2.GetY()) * 0.5f;

        pos.SetX(pos.GetX() - offsetX);
        pos.SetY(pos.GetY() - offsetY);
        pos2.SetX(pos2.GetX() - offsetX);
        pos2.SetY(pos2.GetY() - offsetY);

        this.direction = (pos2.GetX() - pos.GetX()) / deltaY;
        this.transform = (pos.GetX() * pos2.GetY() - pos2.GetX() * pos.GetY()) / deltaY;
        this.transform += offsetX - direction * offsetY;
    }

    /// <summary>
    /// Unpacks the orientation value: bit 0 is the steep flag, bits 1–2 the first field and bits
    /// 3–4 the second. For 13 (0b01101), IsSteep is true, GetFirstBits returns 2 and GetSecondBits
    /// returns 1.
    /// </summary>
    public bool IsSteep()
        => (filter & 1) == 1;
    public int GetFirstBits()
        => (filter & 6) >> 1;
    public int GetSecondBits()
        => (filter & 24) >> 3;

    /// <summary>
    /// Gives the segment's x at the given y, using the coefficients computed in the constructor.
    /// </summary>
    public float EvaluateAt(float position)
        => direction * position + transform;

    public override string ToString()
        => $"{StringResources.GetString(1104335055)}{StartX}{StringResources.GetString(1104335088)}{EndX}{StringResources.GetString(1104335077)}{GetFirstBits()}{StringResources.GetString(1104335086)}{GetSecondBits()}{StringResources.GetString(1104334584)}{(IsSteep() ? StringResources.GetString(1104334852) : StringResources.GetString(1104334867))}{StringResources.GetString(1104334863)}{direction}{StringResources.GetString(1104334897)}{transform}{StringResources.GetString(1104334907)}";
}

/// <summary>
/// A key wrapping a non-empty array of tile parameters, with columns and rows taken from the first
/// tile. Equality requires equal base keys, equal columns and rows, and element-wise equal tiles;
/// the hash mixes the kind, columns, rows and each tile, so equal groups hash alike.
/// </summary>
internal sealed class TileGroup : BaseKey, IEquatable<TileGroup>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int columns;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int rows;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly CodecParameters[] tiles;

    public TileGroup(CodecParameters[] tiles)
        : this(tiles, DateTimeSource.Unknown)
    {  }

    public TileGroup(CodecParameters[] tiles, DateTimeSource source)
        : base(ValueKind.MultiProcessElements, source)
    {
        Guard.NotNull(tiles, StringResources.GetString(1104336099));
        // The empty-array check must come before tiles[0] is read just below.
        Guard.IsTrue(tiles.Length != 0, StringResources.GetString(1104336099), StringResources.GetString(1104304352));

        columns = tiles[0].GetWindowBits();
        rows = tiles[0].GetMemoryLevel();
        this.tiles = tiles;

        Guard.Verify(tiles.Any(entry => entry.GetWindowBits() != GetColumns() || entry.GetMemoryLevel() != GetRows()), StringResources.GetString(1104336099), StringResources.GetString(1104304138));
    }

    public int GetColumns()
        => columns;

    public int GetRows()
        => rows;

    public CodecParameters[] GetTiles()
        => tiles;

    public override bool Equals(BaseKey? other)
        => other is TileGroup group && Equals(group);

    public bool Equals(TileGroup? other)
    {
        if (other is null)
            return false;

        // Same-instance shortcut that skips the element-wise tile comparison.
        if (ReferenceEquals(this, other))
            return true;

        return base.Equals((BaseKey)other)
            && GetColumns() == other.GetColumns()
            && GetRows() == other.GetRows()
            && GetTiles().AsSpan().SequenceEqual(other.GetTiles());
    }

    public override bool Equals(object? obj)
        => obj is TileGroup group
        && Equals(group);

    /// <summary>
    /// Tiles are added in array order, matching the ordered SequenceEqual comparison in Equals.
    /// </summary>
    public override int GetHashCode()
    {
        var hash = new HashCode();
        hash.Add(GetKind());
        hash.Add(GetColumns());
        hash.Add(GetRows());
        foreach (var tile in GetTiles())
            hash.Add(tile);
        return hash.ToHashCode();
    }
}
#nullable disable
