/*
 * Holds an ordered list of image codecs and runs one operation against them in turn until a codec
 * succeeds; the static preset chains put the same shared codec instances in different orders. Each
 * Write method passes its options object and one codec method to TryCodecs, which walks
 * EnumerateCodecs: the preferred codec first if this chain holds it, then the rest, over two
 * attempts counted by the options object. Unavailable codecs are skipped, and a
 * ProcessingException4 rethrows its inner exception at once. Other exceptions are kept per codec
 * slot until ThrowFailure reports them together. ToPngStream crops or pads a decoded frame and
 * re-encodes it as PNG.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;

#nullable disable
internal partial class EncoderChain
{
    /// <summary>
    /// This is the try order for this chain. ThrowFailure and the exception slots in TryCodecs
    /// index errors by these same positions, so the order and length must stay fixed while a call
    /// is running.
    /// </summary>
    private readonly ImageCodecBase[] codecs;

    /// <summary>
    /// Builds a chain over every codec and writes one trace line per codec, giving its name and
    /// whether IsAvailable reports it usable.
    /// </summary>
    private EncoderChain()
      : this(EncoderChain.AllCodecs)
    {
        TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898296138));
        foreach (ImageCodecBase codec in EncoderChain.AllCodecs)
            TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898296222), (object)codec.GetName(), (object)(codec.IsAvailable() ? ResourceStrings.ResolveString(1898296255) : ResourceStrings.ResolveString(1898296205)));
    }

    internal EncoderChain(params ImageCodecBase[] a)
    {
        this.codecs = a;
    }

    /// <summary>
    /// When WPF is missing, this field and the next get an UnavailableCodec built from two resource
    /// strings, so the chains below still hold a non-null entry in that position.
    /// </summary>
    internal static readonly ImageCodecBase PrimaryManagedCodec = WpfAvailability.IsAvailable ? EncoderChain.CreateManagedCodec(true) : (ImageCodecBase)new UnavailableCodec(ResourceStrings.ResolveString(1898296239), ResourceStrings.ResolveString(1898296225));
    internal static readonly ImageCodecBase ManagedCodecSafe = WpfAvailability.IsAvailable ? EncoderChain.CreateManagedCodec(false) : (ImageCodecBase)new UnavailableCodec(ResourceStrings.ResolveString(1898296239), ResourceStrings.ResolveString(1898296225));
    internal static readonly ImageCodecBase GdiCodec = FeatureFlags.GdiEnabled ? EncoderChain.CreateGdiCodec() : (ImageCodecBase)new UnavailableCodec(ResourceStrings.ResolveString(1898296292), ResourceStrings.ResolveString(1898295313));
    internal static readonly ImageCodecBase LibraryCodec = LibrarySupport.IsSupported ? EncoderChain.CreateLibraryCodec() : (ImageCodecBase)new UnavailableCodec(ResourceStrings.ResolveString(1898295378), ResourceStrings.ResolveString(1898295362));
    /// <summary>
    /// Static initializers run in text order, so each codec field must be declared before AllCodecs
    /// and the chains that read it; moving them below would leave null entries.
    /// </summary>
    internal static readonly ImageCodecBase DefaultCodec = EncoderChain.CreateDefaultCodec();
    internal static readonly ImageCodecBase PngCodec = (ImageCodecBase)new PngImageCodec();
    internal static readonly ImageCodecBase[] AllCodecs = new ImageCodecBase[5]
    {
        EncoderChain.DefaultCodec,
        EncoderChain.PrimaryManagedCodec,
        EncoderChain.LibraryCodec,
        EncoderChain.GdiCodec,
        EncoderChain.PngCodec
    };
    /// <summary>
    /// Default is built after AllCodecs so that its constructor reads the filled array;
    /// PreferredChain and the chains after it reorder the same codec instances.
    /// </summary>
    internal static readonly EncoderChain Default = new EncoderChain();
    internal static readonly EncoderChain PreferredChain = new EncoderChain(EncoderChain.PrimaryManagedCodec, EncoderChain.LibraryCodec, EncoderChain.DefaultCodec, EncoderChain.GdiCodec, EncoderChain.PngCodec);
    internal static readonly EncoderChain BasicChain = new EncoderChain(EncoderChain.DefaultCodec, EncoderChain.PngCodec);
    internal static readonly EncoderChain LibraryFirstChain = new EncoderChain(EncoderChain.LibraryCodec, EncoderChain.DefaultCodec, EncoderChain.PngCodec);
    /// <summary>
    /// This refers to the same instance as BasicChain, not a copy.
    /// </summary>
    internal static readonly EncoderChain FallbackChain = EncoderChain.BasicChain;
    internal static readonly EncoderChain NativeFirstChain = new EncoderChain(EncoderChain.PrimaryManagedCodec, EncoderChain.GdiCodec, EncoderChain.DefaultCodec, EncoderChain.PngCodec, EncoderChain.LibraryCodec);

    private static ImageCodecBase CreateManagedCodec(bool a)
    {
        return (ImageCodecBase)new ManagedCodec(a);
    }

    private static ImageCodecBase CreateGdiCodec()
    {
        return (ImageCodecBase)new GdiImageCodec();
    }

    private static ImageCodecBase CreateLibraryCodec()
    {
        return (ImageCodecBase)new LibraryCodecImpl();
    }

    private static ImageCodecBase CreateDefaultCodec()
    {
        return (ImageCodecBase)new ImageCodec();
    }

    internal ImageCodecBase[] GetCodecs()
    {
        return this.codecs;
    }

    /// <summary>
    /// Works out the format from the stream's content and hands both the format and the stream to
    /// Decode; the detected name is not used.
    /// </summary>
    public ImageDecoder3 ReadDocument(Stream a)
    {
        string name;
        ImageFormat3 index = ImageDecoder3.DetectFormat(a, out name);
        DecodeRequest operations = new DecodeRequest();
        operations.SetFormat(index);
        operations.SetStream(a);
        return this.Decode(operations);
    }

    /// <summary>
    /// Each Write method pairs one options type with the codec method that handles it. The string
    /// is the operation's name, used in trace output and in the failure message.
    /// </summary>
    public void WriteSaveRequest(EncodeJob a)
    {
        this.TryCodecs<EncodeJob>(a, (Func<ImageCodecBase, TryPredicate<EncodeJob>>)(codec => new TryPredicate<EncodeJob>(codec.ValidateFrames)), ResourceStrings.ResolveString(1898295480));
    }

    public void WriteBitmap(TableCellInfo a)
    {
        this.TryCodecs<TableCellInfo>(a, (Func<ImageCodecBase, TryPredicate<TableCellInfo>>)(codec => new TryPredicate<TableCellInfo>(codec.DrawCell)), ResourceStrings.ResolveString(1898295501));
    }

    public void WriteTiff(PathGeometry5 a)
    {
        this.TryCodecs<PathGeometry5>(a, (Func<ImageCodecBase, TryPredicate<PathGeometry5>>)(codec => new TryPredicate<PathGeometry5>(codec.DrawPath)), ResourceStrings.ResolveString(1898295547));
    }

    public void WriteGif(ChunkBuffer a)
    {
        this.TryCodecs<ChunkBuffer>(a, (Func<ImageCodecBase, TryPredicate<ChunkBuffer>>)(codec => new TryPredicate<ChunkBuffer>(codec.DrawFigure)), ResourceStrings.ResolveString(1898295576));
    }

    public void WriteJpeg(CellReference a)
    {
        this.TryCodecs<CellReference>(a, (Func<ImageCodecBase, TryPredicate<CellReference>>)(codec => new TryPredicate<CellReference>(codec.DrawImage)), ResourceStrings.ResolveString(1898295557));
    }

    public void WritePng(PngOptions a)
    {
        this.TryCodecs<PngOptions>(a, (Func<ImageCodecBase, TryPredicate<PngOptions>>)(codec => new TryPredicate<PngOptions>(codec.ApplyOrientation)), ResourceStrings.ResolveString(1898295603));
    }

    public void WriteWebp(ColorMatrixSource a)
    {
        this.TryCodecs<ColorMatrixSource>(a, (Func<ImageCodecBase, TryPredicate<ColorMatrixSource>>)(codec => new TryPredicate<ColorMatrixSource>(codec.DrawColorMatrix)), ResourceStrings.ResolveString(1898295634));
    }

    /// <summary>
    /// The tuple holds the crop or pad edges, the pixel converter passed to ReadPixels, the pool
    /// for temporary pixel arrays, and the chain that encodes the PNG. Only the first frame is
    /// used.
    /// </summary>
    private static Stream ToPngStream(ImageDecoder3 a, (EdgeThickness, PixelConverter2, ArrayPool<byte>, EncoderChain) b)
    {
        RasterImageFrame frame = a.GetFrames().GetItem(0);
        int frameWidth = frame.GetPixelWidth();
        int frameHeight = frame.GetPixelHeight();
        // The cropped flag is true only when some edge was negative; the frame is then padded, and
        // width and height include the padding.
        bool cropped = EncoderChain.ComputeCrop(frameWidth, frameHeight, b.Item1, out int width, out int height, out DecodeOptions region, out int left, out int top, out int right, out int bottom);
        // The capacity is sized for 4-byte Bgra32 pixels of the output size.
        MemoryStream output = new MemoryStream(width * height * 4);
        ArrayPool<byte> pool = b.Item3;
        frame.ReadPixels((Action<ArraySegment<byte>>)(segment =>
        {
            MemoryBuffer<byte> buffer = BufferFactory<byte>.Wrap(segment, (ArrayPool<byte>)null, false);
            try
            {
                if (cropped)
                {
                    // Rents a buffer for the padded output. The copy below writes the source
                    // pixels, or only the region when one is set, at the top and left offsets,
                    // with right and bottom as margins.
                    int length = 4 * width * height;
                    byte[] pixels = pool.Rent(length);
                    // An empty region means the whole frame is kept, so the copy then uses the
                    // full frame size.
                    if (!region.IsEmpty())
                    {
                        frameWidth = region.GetWidth();
                        frameHeight = region.GetHeight();
                    }
                    BitmapCopier.Copy(segment.Array, segment.Offset, pixels, 0, frameWidth, frameHeight, top, left, right, bottom);
                    segment = new ArraySegment<byte>(pixels, 0, length);
                    buffer = BufferFactory<byte>.Wrap(segment, (ArrayPool<byte>)null, true);
                }
                // The raw data of the source frame is passed on only when its pixel format's color
                // space is RGB; for other color spaces null is passed.
                RasterImageFrame converted = RasterImageFrame.Create(width, height, PixelFormat3.Bgra32, buffer, null, PixelFormatExtensions.GetColorSpace(frame.GetPixelFormat()) == ColorSpaceKind2.Rgb ? frame.GetRawData() : null, frame.GetHorizontalDpi(), frame.GetVerticalDpi(), null);
                b.Item4.Encode<RasterImageFrame>(new EncodeJob((Stream)output, ImageFormat3.Png, 0, false), converted, (Action<StreamSourceBase, RasterImageFrame>)((source, image) => source.Process(image, null, PixelFormat3.Default, null, null)));
            }
            finally
            {
                // Disposes whichever buffer is current: the wrapped input segment, or the rented
                // padded copy when cropped is set.
                buffer.Dispose();
            }
        }), PixelFormat3.Bgra32, b.Item2, region, pool);
        // Rewinds the stream so the caller reads the PNG from the start.
        output.Position = 0L;
        return (Stream)output;
    }

    /// <summary>
    /// Splits a packed 32-bit value from high byte to low: alpha, then three channel bytes. For
    /// example 0x80FF0000 gives alpha 0x80 with channels FF, 00, 00. The second state of the pair
    /// has the same channels with alpha 0.
    /// </summary>
    private static ColorPair CreateColorPair(int a)
    {
        byte num1 = (byte)(a >> 24);
        byte num2 = (byte)(a >> 16);
        byte num3 = (byte)(a >> 8);
        byte num4 = (byte)a;
        return new ColorPair(new AlphaState(num2, num3, num4, num1), new AlphaState(num2, num3, num4, (byte)0));
    }

    /// <summary>
    /// The edges are fractions of the frame size, rounded by adding 0.5 and truncating. For a
    /// 200x100 frame with left 0.1, top 0.2, right 0.1 and bottom 0, the region is (20, 20, 160,
    /// 80), the output is 160x80 and the result is false. The default edge value keeps the whole
    /// frame with no region and no padding.
    /// </summary>
    private static bool ComputeCrop(int a, int b, EdgeThickness c, out int d, out int e, out DecodeOptions f, out int g, out int h, out int i, out int j)
    {
        if (c == new EdgeThickness())
        {
            d = a;
            e = b;
            f = new DecodeOptions();
            g = 0;
            h = 0;
            i = 0;
            j = 0;
            return false;
        }
        int x1 = (int)((double)c.GetLeft() * (double)a + 0.5);
        int y1 = (int)((double)c.GetTop() * (double)b + 0.5);
        int num1 = (int)((double)c.GetRight() * (double)a + 0.5);
        int num2 = (int)((double)c.GetBottom() * (double)b + 0.5);
        // Bitwise | runs all four clamps so every out value is assigned. With left -0.05 on width
        // 200, x1 becomes (int)(-9.5) = -9, so g is 9, x1 is 0, and the output width grows by 9
        // beyond the region.
        bool flag = EncoderChain.ClampToZero(ref x1, out g) | EncoderChain.ClampToZero(ref y1, out h) | EncoderChain.ClampToZero(ref num1, out i) | EncoderChain.ClampToZero(ref num2, out j);
        f = new DecodeOptions(x1, y1, a - x1 - num1, b - y1 - num2);
        d = f.GetWidth();
        e = f.GetHeight();
        // A region that covers the whole frame becomes an empty DecodeOptions, which ToPngStream
        // treats as "copy the full frame".
        if (f == new DecodeOptions(0, 0, a, b))
            f = new DecodeOptions();
        if (flag)
        {
            d += g + i;
            e += h + j;
        }
        return flag;
    }

    /// <summary>
    /// For a negative input, the magnitude goes to b, the input becomes 0 and the method returns
    /// true. Zero and positive values are left as they are, with b set to 0.
    /// </summary>
    private static bool ClampToZero(ref int a, out int b)
    {
        if (a < 0)
        {
            b = -a;
            a = 0;
            return true;
        }
        b = 0;
        return false;
    }

    /// <summary>
    /// A lazy iterator; the options object is touched only as the caller advances. BeginAttempts
    /// starts the count, and every full pass ends with NextAttempt, so the loop stops once
    /// GetAttempt reaches 2.
    /// </summary>
    private IEnumerable<ImageCodecBase> EnumerateCodecs<T>(T a) where T : IOptions
    {
        a.BeginAttempts();
        while (a.GetAttempt() < 2)
        {
            ImageCodecBase preferred = a.GetPreferredCodec();
            // A preferred codec that this chain does not hold is never yielded; the whole list is
            // then tried in its normal order.
            if (preferred != null && ((IEnumerable<ImageCodecBase>)this.codecs).Contains<ImageCodecBase>(preferred))
                yield return preferred;
            foreach (ImageCodecBase codec in this.codecs)
            {
                // Reference comparison stops the preferred codec from being tried twice in one
                // pass.
                if ((object)codec != (object)preferred)
                    yield return codec;
            }
            a.NextAttempt();
        }
    }

    /// <summary>
    /// The first codec whose predicate returns true is recorded on the options object with
    /// SetUsedCodec, and the method returns. A false result moves on to the next codec. If every
    /// codec is exhausted, the method ends in ThrowFailure.
    /// </summary>
    private void TryCodecs<T>(T a, Func<ImageCodecBase, TryPredicate<T>> b, string c) where T : IOptions
    {
        TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898295668), (object)c);
        Exception[] exceptions = (Exception[])null;
        foreach (ImageCodecBase codec in this.EnumerateCodecs<T>(a))
        {
            try
            {
                if (codec.IsAvailable())
                {
                    TraceOutput.GetWriter().Write(ResourceStrings.ResolveString(1898295752), (object)(a.GetAttempt() + 1), (object)codec.GetName());
                    if (b(codec)(a))
                    {
                        a.SetUsedCodec(codec);
                        TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898295792));
                        return;
                    }
                    TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898295778));
                }
            }
            catch (ProcessingException4 processingError)
            {
                TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898296841), (object)processingError.InnerException.Message);
                // ExceptionDispatchInfo rethrows the inner exception and keeps its original stack
                // trace; this ends the whole attempt loop without trying the remaining codecs.
                ExceptionDispatchInfo.Capture(processingError.InnerException).Throw();
            }
            catch (Exception ex)
            {
                TraceOutput.GetWriter().WriteLine(ResourceStrings.ResolveString(1898296841), (object)ex.Message);
                // The slot array is created only when an exception first occurs. A codec that
                // fails on both attempts keeps only its later exception.
                if (exceptions == null)
                    exceptions = new Exception[this.codecs.Length];
                int index = Array.IndexOf<ImageCodecBase>(this.codecs, codec);
                if (index >= 0)
                    exceptions[index] = ex;
            }
        }
        // ThrowFailure always throws, so this method never returns normally after running through
        // every codec.
        this.ThrowFailure<object>(exceptions, c);
    }

    /// <summary>
    /// Each call writes result through its out argument, failed calls included. TryCodecs returns
    /// right after the first success, so the value left in result comes from that successful call.
    /// </summary>
    private TResult TryCodecs<T, TResult>(T a, Func<ImageCodecBase, TryOutFunc<T, TResult>> b, string c) where T : IOptions
    {
        TResult result = default(TResult);
        this.TryCodecs<T>(a, (Func<ImageCodecBase, TryPredicate<T>>)(codec =>
        {
            TryOutFunc<T, TResult> func = b(codec);
            return new TryPredicate<T>(options => func(options, out result));
        }), c);
        return result;
    }

    private T ThrowFailure<T>(Exception[] a, string b)
    {
        // A null array means no codec threw, so every slot falls to one of the two no-exception
        // branches and each codec is still listed.
        if (a == null)
            a = new Exception[this.codecs.Length];
        Exception exception = (Exception)null;
        StringBuilder stringBuilder = StringBuilderPool.Acquire(16);
        stringBuilder.Append(b).Append(ResourceStrings.ResolveString(1898296883));
        for (int index = 0; index < a.Length; ++index)
        {
            Exception currentException = a[index];
            ImageCodecBase codec = this.codecs[index];
            if (currentException != null)
            {
                stringBuilder.AppendFormat((IFormatProvider)CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898296867), (object)codec.GetName(), (object)currentException.GetType(), (object)currentException.Message);
                // The first exception in chain order becomes the inner exception of the thrown
                // InvalidOperationException, and an extra marker is appended after its line.
                if (exception == null)
                {
                    exception = currentException;
                    stringBuilder.Append(ResourceStrings.ResolveString(1898296985));
                }
            }
            else if (codec is ManagedCodec)
                stringBuilder.AppendFormat((IFormatProvider)CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898297047), (object)codec.GetName());
            else
                stringBuilder.AppendFormat((IFormatProvider)CultureInfo.InvariantCulture, ResourceStrings.ResolveString(1898296344), (object)codec.GetName(), (object)codec.MimeType());
        }
        if (stringBuilder.Length > 0)
        {
            // Removes the final character of the last piece appended before the message is built.
            --stringBuilder.Length;
        }
        throw new InvalidOperationException(StringBuilderPool.ToStringAndRelease(stringBuilder), exception);
    }

    /// <summary>
    /// Returns null when the decoded image is already in the target format, so no new stream is
    /// created. Otherwise it encodes the first frame into a new MemoryStream, which is also set on
    /// the job.
    /// </summary>
    private MemoryStream ReencodeIfNeeded(ImageDecoder3 a, EncodeJob b)
    {
        if (a.GetFormat() == b.GetFormat())
            return (MemoryStream)null;
        MemoryStream memoryStream = new MemoryStream();
        b.SetStream((Stream)memoryStream);
        this.Encode<ImageDecoder3>(b, a, (Action<StreamSourceBase, ImageDecoder3>)((source, decoder) => source.Process(decoder.GetFrames().GetItem(0), null, PixelFormat3.Default, null, null)));
        return memoryStream;
    }

    /// <summary>
    /// Carries either a value or the exception that prevented it; the other field stays at its
    /// default.
    /// </summary>
    private readonly struct AttemptResult<T0>
    {
        public readonly T0 value;

        public readonly Exception exception;

        public AttemptResult(T0 a)
        {
            this.value = a;
            this.exception = (Exception)null;
        }

        public AttemptResult(Exception a)
        {
            this.value = default(T0);
            this.exception = a;
        }
    }

    /// <summary>
    /// Carries a success flag together with an optional value; the single-argument constructor
    /// leaves the value at its default.
    /// </summary>
    private readonly struct OptionalResult<T0>
    {
        public readonly bool hasValue;

        public readonly T0 value;

        public OptionalResult(bool a)
        {
            this.hasValue = a;
            this.value = default(T0);
        }

        public OptionalResult(bool a, T0 b) : this(a)
        {
            this.value = b;
        }
    }

    /// <summary>
    /// A codec operation that reports success as a bool; TryCodecs moves to the next codec when it
    /// returns false.
    /// </summary>
    private delegate bool TryPredicate<T0>(T0 a);

    private delegate bool TryOutFunc<T0, T1>(T0 a, out T1 b);
}
