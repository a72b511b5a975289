/*
 * Converts decoded images into encoder output, either straight from a stream-format reader or
 * frame by frame from a ChartModel, and supplies a few small spreadsheet functions. For model
 * frames, WriteFrame picks a writer by source pixel format. Each writer sets the colour space and
 * bit depth on the PixelEncoder, then asks the frame's CopyPixels for a buffer shaped by an
 * optional BitmapFilter. The callback hands that buffer to WriteStream, which deflates it, using a
 * predictor when the value is above 1. Alpha is written as a soft mask, a 1-bit mask or blended
 * into a background, depending on the options' version and AllowSoftMask.
 */
using System;
using System.Buffers;
using System.IO;
using System.Text;

#region ImageWriter2
/// <summary>
/// Stateless helpers; all shared state is the PixelEncoder passed in, which WriteFrame resets
/// before each frame.
/// </summary>
internal static class ImageWriter2
{
    /// <summary>
    /// Picks a reader from the format that ChartModel.DetectFormat reports; formats other than the
    /// four listed give null, which TryWriteFromReader treats as failure.
    /// </summary>
    private static ImageReaderBase CreateReader(Stream stream)
    {
        switch (ChartModel.DetectFormat(stream, out var subtype))
        {
            case ImageFormat.Png:
                return new PngImageReader(stream);
            case ImageFormat.Jpeg:
                return new JpegImageReader(stream);
            case ImageFormat.Jpeg2000:
                return new Jpeg2000ImageReader(stream, subtype == StringTable.GetLabel(-535360802));
            case ImageFormat.Tiff:
                return new FaxTiffReader(stream);
            default:
                return null;
        }
    }

    /// <summary>
    /// Returns false and leaves hasMorePages false when the reader is null, reports a zero header
    /// length, or needs a header length above the options' version; otherwise hasMorePages comes
    /// from ReadPage.
    /// </summary>
    private static bool TryWriteFromReader(PixelEncoder target, ImageReaderBase reader, PixelFrame options, ArrayPool<byte> pool, out bool hasMorePages)
    {
        hasMorePages = false;

        if (reader == null)
            return false;

        // The page is read before any size or pixel call, so a failed ReadPage leaves the target
        // untouched.
        if (reader.GetHeaderLength() != 0 && options.GetVersion() >= reader.GetHeaderLength())
        {
            if (!reader.ReadPage(options.GetFrameIndex(), out hasMorePages))
                return false;
        }
        else
            return false;

        int width = reader.GetImageWidth();
        int height = reader.GetImageHeight();

        target.SetSize(width, height);
        reader.WritePixels(target, options, pool);

        var palette = reader.GetPaletteBytes();
        if (options.IncludePalette() && palette != null)
            target.SetPalette(palette);

        // Physical size is inches times 72; for example 300 pixels at 150 dpi gives 2 inches, so
        // 144. If either resolution is NaN, no size is set.
        double dpiX = reader.GetXResolutionDpi();
        double dpiY = reader.GetYResolutionDpi();
        if (!double.IsNaN(dpiX) && !double.IsNaN(dpiY))
            target.SetPhysicalSize(
                (width / dpiX) * 72,
                (height / dpiY) * 72
            );

        if (options.IncludeColorInfo())
            target.SetColorInfo(reader.GetPixelFormat());

        return true;
    }

    /// <summary>
    /// Returns false only when the frame index is past the model's frame count; otherwise it writes
    /// the frame and returns true.
    /// </summary>
    private static bool WriteFrame(PixelEncoder target, ChartModel model, PixelFrame options, ArrayPool<byte> pool)
    {
        // Reset comes first so size, masks or colour data from an earlier frame are not carried
        // into this one.
        target.Reset();

        if (options.GetFrameIndex() >= model.Frames().Count)
            return false;

        FilterPipeline frame = model.Frames().GetFrame(options.GetFrameIndex());

        int width = frame.GetImageWidth();
        int height = frame.GetImageHeight();

        target.SetSize(width, height);

        PixelFormat2 format = frame.GetSourcePixelFormat();
        switch (format)
        {
            case PixelFormat2.BlackWhite:
            case PixelFormat2.Gray2:
            case PixelFormat2.Gray4:
            case PixelFormat2.Gray8:
                WriteGray(target, frame, format, pool);
                break;

            case PixelFormat2.Gray16:
                WriteGray16(target, frame, options, pool);
                break;

            case PixelFormat2.Indexed1:
            case PixelFormat2.Indexed2:
            case PixelFormat2.Indexed4:
            case PixelFormat2.Indexed8:
                WriteIndexed(target, frame, format, options, pool);
                break;

            case PixelFormat2.Rgb24:
                WriteRgb(target, frame, pool);
                break;

            case PixelFormat2.Bgra32:
            case PixelFormat2.Pbgra32:
                WriteBgra32(target, frame, format, options, pool);
                break;

            case PixelFormat2.Rgb48:
                WriteRgb48(target, frame, options, pool);
                break;

            case PixelFormat2.Rgba64:
            case PixelFormat2.Prgba64:
                WriteRgba64(target, frame, format, options, pool);
                break;

            case PixelFormat2.Cmyk32:
                WriteCmyk(target, frame, pool);
                break;

            // Any pixel format not listed is requested from the pipeline as Bgra32 and handled
            // like an alpha image.
            default:
                WriteBgra32(target, frame, PixelFormat2.Bgra32, options, pool);
                break;
        }

        double dpiX = frame.GetXResolutionDpi();
        double dpiY = frame.GetYResolutionDpi();
        if (!double.IsNaN(dpiX) && !double.IsNaN(dpiY))
            target.SetPhysicalSize(
                (width / dpiX) * 72,
                (height / dpiY) * 72
            );

        // Colour info here comes from the model's colour context and type, not from the frame's
        // ICC profile.
        if (options.IncludeColorInfo())
            target.SetColorInfo(ChartModel.CreateColorInfo(model.GetColorContext(), model.GetColorType()));

        return true;
    }

    /// <summary>
    /// Depths below 8 bits use predictor 1, so WriteStream deflates without a predictor stage;
    /// 8-bit gray uses predictor 15.
    /// </summary>
    private static void WriteGray(PixelEncoder target, FilterPipeline frame, PixelFormat2 format, ArrayPool<byte> pool)
    {
        target.SetColorSpace(ColorSpaceKind.Gray, null, frame.GetIccProfile(), false);
        int bitDepth = PixelFormatExtensions.GetBitsPerPixel(format);
        target.SetBitsPerComponent(bitDepth);
        frame.CopyPixels(bytes => WriteStream(target, bytes, frame.GetImageHeight(), bitDepth < 8 ? 1 : 15, frame.GetImageWidth(), 1, bitDepth), format, null, default(FilterDefaults), pool);
    }

    /// <summary>
    /// At version 15 or above the full 16 bits are kept with the SwapGray16 filter. Below that, the
    /// frame is requested as Gray8 and written as 8-bit gray.
    /// </summary>
    private static void WriteGray16(PixelEncoder target, FilterPipeline frame, PixelFrame options, ArrayPool<byte> pool)
    {
        if (options.GetVersion() >= 15)
        {
            target.SetColorSpace(ColorSpaceKind.Gray, null, frame.GetIccProfile(), false);
            target.SetBitsPerComponent(16);
            frame.CopyPixels(bytes => WriteStream(target, bytes, frame.GetImageHeight(), 15, frame.GetImageWidth(), 1, 16), PixelFormat2.Gray16, BitmapFilter.SwapGray16, default(FilterDefaults), pool);
        }
        else
            WriteGray(target, frame, PixelFormat2.Gray8, pool);
    }

    private static void WriteIndexed(PixelEncoder target, FilterPipeline frame, PixelFormat2 format, PixelFrame options, ArrayPool<byte> pool)
    {
        bool usesAlphaIndexes = false;
        var palette = frame.GetPalette();

        // ConvertAll runs the lambda at once, so usesAlphaIndexes is final before CopyPixels
        // decides whether to pad. An entry whose ARGB can't be read counts as opaque (255).
        var alphaPalette = Array.ConvertAll(palette, color =>
        {
            if (color.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
            {
                if (alpha != byte.MaxValue)
                    usesAlphaIndexes = true;
                return alpha;
            }
            else
                return byte.MaxValue;
        });

        int bitDepth = PixelFormatExtensions.GetBitsPerPixel(format);

        // With transparent entries, PaddingFilter widens each row to stride plus width, leaving
        // room for one extra byte per pixel after the packed indices.
        frame.CopyPixels(WriteIndexedRows, format, usesAlphaIndexes ? new PaddingFilter(bitDepth) : null, default(FilterDefaults), pool);

        void WriteIndexedRows(ArraySegment<byte> bytes)
        {
            int width = frame.GetImageWidth();
            int height = frame.GetImageHeight();

            if (usesAlphaIndexes)
            {
                // off skips the packed index block and points at the copy that PaddingFilter
                // expanded to one byte per pixel.
                int off = bytes.Offset + PixelFormatExtensions.GetStride(bitDepth, width) * height;

                // Soft-mask path: AlphaPaletteFilter turns the expanded indices in place into
                // alpha bytes, which are written as an 8-bit mask of width times height bytes.
                if (options.GetVersion() >= 14 && options.AllowSoftMask())
                {
                    target.SetColorSpace(ColorSpaceKind.Indexed, palette, frame.GetIccProfile(), false);
                    target.SetBitsPerComponent(bitDepth);

                    new AlphaPaletteFilter(alphaPalette).ProcessPixels(bytes.Array, off, width, height);
                    WriteStream(target.CreateSoftMask(8), new Span<byte>(bytes.Array, off, width * height), height, 15, width, 1, 8);
                }
                else
                {
                    // Without a soft mask, PaletteFilter works against the given background, or
                    // white when none is set.
                    Brush3? backgroundColor = options.GetBackgroundColor();
                    var paletteFilter = new PaletteFilter(palette, alphaPalette, backgroundColor.GetValueOrDefault(BorderColor.White));

                    paletteFilter.ProcessPixels(bytes.Array, off, width, height);

                    // The palette from the filter replaces the frame's palette only when a
                    // background colour was given.
                    target.SetColorSpace(ColorSpaceKind.Indexed, backgroundColor.HasValue ? paletteFilter.ToColors() : palette, frame.GetIccProfile(), false);
                    target.SetBitsPerComponent(bitDepth);

                    // The 1-bit mask is written only when the filter reports unmapped pixels. It
                    // is read from off using a 1-bit stride.
                    if (paletteFilter.HasUnmappedPixels())
                        WriteStream(target.CreateMask(), new Span<byte>(bytes.Array, off, PixelFormatExtensions.GetStride(1, width) * height), height, 1, width, 1, 1);
                }
            }
            else
            {
                target.SetColorSpace(ColorSpaceKind.Indexed, palette, frame.GetIccProfile(), false);
                target.SetBitsPerComponent(bitDepth);
            }

            // WriteStream writes only rows times the packed stride, so the mask or alpha bytes
            // after off are never included in the index data.
            WriteStream(target, bytes, height, bitDepth < 8 ? 1 : 15, width, 1, bitDepth);
        }
    }

    /// <summary>
    /// Asks the pipeline for Bgr24 and writes 3 components at 8 bits with predictor 15.
    /// </summary>
    private static void WriteRgb(PixelEncoder target, FilterPipeline frame, ArrayPool<byte> pool)
    {
        target.SetColorSpace(ColorSpaceKind.Rgb, null, frame.GetIccProfile(), false);
        target.SetBitsPerComponent(8);
        frame.CopyPixels(bytes => WriteStream(target, bytes, frame.GetImageHeight(), 15, frame.GetImageWidth(), 3, 8), PixelFormat2.Bgr24, null, default(FilterDefaults), pool);
    }

    private static void WriteBgra32(PixelEncoder target, FilterPipeline frame, PixelFormat2 format, PixelFrame options, ArrayPool<byte> pool)
    {
        target.SetColorSpace(ColorSpaceKind.Rgb, null, frame.GetIccProfile(), false);
        target.SetBitsPerComponent(8);

        // A soft mask needs both version 14 or above and AllowSoftMask; otherwise alpha is removed
        // through the background filter.
        bool usesSoftMask = options.GetVersion() >= 14 && options.AllowSoftMask();
        Brush3? backgroundColor = options.GetBackgroundColor();
        BackgroundFilter alphaOptions = null;

        BitmapFilter alphaFilter;
        if (usesSoftMask)
            alphaFilter = BitmapFilter.Combine(BitmapFilter.StripAlpha, BitmapFilter.ExtractAlpha);
        else
        {
            // Premultiplied input is unpremultiplied before alpha is stripped, so the background
            // filter sees straight colour values.
            BitmapFilter unpremultiply = format == PixelFormat2.Pbgra32 ? BitmapFilter.Unpremultiply : null;
            alphaOptions = new BackgroundFilter(backgroundColor.HasValue, backgroundColor.GetValueOrDefault());
            alphaFilter = BitmapFilter.Combine(unpremultiply, BitmapFilter.StripAlpha, alphaOptions);
        }

        frame.CopyPixels(bytes =>
        {
            int width = frame.GetImageWidth();
            int height = frame.GetImageHeight();
            // Alpha or mask bytes start after a 4-bytes-per-pixel region, past the 3-component
            // colour data that the last WriteStream reads.
            int off = bytes.Offset + 4 * width * height;

            if (usesSoftMask)
            {
                PixelEncoder softMask = target.CreateSoftMask(8);
                WriteStream(softMask, new Span<byte>(bytes.Array, off, width * height), height, 15, width, 1, 8);
                if (format == PixelFormat2.Pbgra32)
                    softMask.SetPremultiplied();
            }
            else if (alphaOptions.RequiresMask())
                WriteStream(target.CreateMask(), new Span<byte>(bytes.Array, off, PixelFormatExtensions.GetStride(1, width) * height), height, 1, width, 1, 1);

            // alphaOptions is only read in the non-soft-mask branch, where it was created; the
            // soft-mask branch never touches it.
            WriteStream(target, bytes, height, 15, width, 3, 8);
        }, format, alphaFilter, default(FilterDefaults), pool);
    }

    /// <summary>
    /// Below version 15 the image is reduced to the 8-bit RGB path.
    /// </summary>
    private static void WriteRgb48(PixelEncoder target, FilterPipeline frame, PixelFrame options, ArrayPool<byte> pool)
    {
        if (options.GetVersion() >= 15)
        {
            target.SetColorSpace(ColorSpaceKind.Rgb, null, frame.GetIccProfile(), false);
            target.SetBitsPerComponent(16);
            frame.CopyPixels(WriteRgb48Rows, PixelFormat2.Rgb48, BitmapFilter.SwapRgb48, default(FilterDefaults), pool);
        }
        else
            WriteRgb(target, frame, pool);

        void WriteRgb48Rows(ArraySegment<byte> bytes)
        {
            int width = frame.GetImageWidth();
            int height = frame.GetImageHeight();

            WriteStream(target, bytes, height, 15, width, 3, 16);
        }
    }

    /// <summary>
    /// At version 15 or above a 16-bit soft mask is always created, even if every pixel is opaque;
    /// below that the frame is requested as Bgra32 and follows that path's alpha rules.
    /// </summary>
    private static void WriteRgba64(PixelEncoder target, FilterPipeline frame, PixelFormat2 format, PixelFrame options, ArrayPool<byte> pool)
    {
        if (options.GetVersion() >= 15)
        {
            target.SetColorSpace(ColorSpaceKind.Rgb, null, frame.GetIccProfile(), false);
            target.SetBitsPerComponent(16);
            frame.CopyPixels(bytes =>
            {
                int width = frame.GetImageWidth();
                int height = frame.GetImageHeight();

                PixelEncoder softMask = target.CreateSoftMask(16);

                // Alpha is taken from after 8 bytes per pixel of colour data, and spans 2 bytes
                // per pixel.
                WriteStream(softMask, new Span<byte>(bytes.Array, bytes.Offset + 8 * width * height, 2 * width * height), height, 15, width, 1, 16);
                if (format == PixelFormat2.Prgba64)
                    softMask.SetPremultiplied();

                WriteStream(target, bytes, height, 15, width, 3, 16);
            }, format, BitmapFilter.Combine(BitmapFilter.SwapRgba64, BitmapFilter.ExtractAlpha16), default(FilterDefaults), pool);
        }
        else
            WriteBgra32(target, frame, PixelFormat2.Bgra32, options, pool);
    }

    private static void WriteCmyk(PixelEncoder target, FilterPipeline frame, ArrayPool<byte> pool)
    {
        byte[] data = frame.GetIccProfile();

        // An embedded profile is kept only if it declares a CMYK colour space; any other profile
        // is dropped so it can't clash with the CMYK data.
        if (data != null && new IccProfileReader(data).GetColorSpace() != ColorSpaceKind.Cmyk)
            data = null;

        target.SetColorSpace(ColorSpaceKind.Cmyk, null, data, false);
        target.SetBitsPerComponent(8);
        frame.CopyPixels(bytes =>
        {
            int width = frame.GetImageWidth();
            int height = frame.GetImageHeight();

            WriteStream(target, bytes, height, 15, width, 4, 8);
        }, PixelFormat2.Cmyk32, null, default(FilterDefaults), pool);
    }

    /// <summary>
    /// Writes exactly rows times the stride for components times bitsPerComponent bits from the
    /// start of data; any bytes past that are ignored.
    /// </summary>
    private static void WriteStream(PixelEncoder target, Span<byte> data, int rows, int predictor, int width, int components, int bitsPerComponent)
    {
        int length = rows * PixelFormatExtensions.GetStride(components * bitsPerComponent, width);

        var deflateStream = new DeflateOutputStream(new ZlibHeader(8, 7, false, 2, 0u), target.OpenStream(predictor, width, components, bitsPerComponent), false);
        // Values of 1 or less write straight to the deflate stream; larger values are cast to
        // FilterMethod and encoded by a PredictorStream placed in front of it.
        Stream stream = predictor <= 1 ? deflateStream :
            new PredictorStream((FilterMethod)predictor, components, bitsPerComponent, width, deflateStream, false);

        using (stream)
        {
            // Leaving the using block disposes the outermost stream, which ends this write.
            StreamHelper2.Write(stream, data.Slice(0, length));
        }
    }

    /// <summary>
    /// Keeps the packed indices and appends a copy of them expanded to one byte per pixel, for
    /// later alpha or palette processing.
    /// </summary>
    private sealed class PaddingFilter : BitmapFilter
    {
        private readonly int bitsPerPixel;

        public PaddingFilter(int bitsPerPixel)
        {
            this.bitsPerPixel = bitsPerPixel;
        }

        /// <summary>
        /// Per row, the output is the packed stride plus one byte per pixel, so the expanded copy
        /// fits after the packed block.
        /// </summary>
        public override int GetOutputSize(int width)
        {
            return PixelFormatExtensions.GetStride(bitsPerPixel, width) + width;
        }

        public override void ProcessPixels(byte[] data, int offset, int width, int height)
        {
            // The packed block is copied to just after itself; the source and target ranges don't
            // overlap.
            int size = PixelFormatExtensions.GetStride(bitsPerPixel, width) * height;
            Buffer.BlockCopy(data, offset, data, offset + size, size);

            BitmapFilter expand;
            switch (bitsPerPixel)
            {
                case 1:
                    expand = BitmapFilter.Expand1Bit;
                    break;
                case 2:
                    expand = BitmapFilter.Expand2Bit;
                    break;
                case 4:
                    expand = BitmapFilter.Expand4Bit;
                    break;
                case 8:
                default:
                    expand = null;
                    break;
            }

            // At 8 bits, or any depth not listed, the copy is already one byte per pixel and is
            // left as it is.
            if (expand != null)
                expand.ProcessPixels(data, offset + size, width, height);
        }
    }
}
#endregion

#region Atan2Function
internal sealed class Atan2Function : BinaryNumericFunction
{
    public Atan2Function()
    {

    }

    /// <summary>
    /// Argument order is swapped for Math.Atan2; for example x = 1, y = 1 gives π/4. The origin
    /// raises a DivisionByZero error instead of returning 0.
    /// </summary>
    public override double Compute(double x, double y)
    {
        if (x == default(double) && y == default(double))
            throw new CodedException(ErrorValue.DivisionByZero);

        return Math.Atan2(y, x);
    }
}
#endregion

#region AverageFunction2
internal sealed class AverageFunction2 : ArrayFunctionBase
{
    public AverageFunction2()
    {

    }

    /// <summary>
    /// An empty input gives 0 rather than an error.
    /// </summary>
    protected internal override double Compute(double[] values)
    {
        if (values.Length == 0)
            return 0.0;

        return MathFunctions.Average(values);
    }
}
#endregion

#region SumTermsFunction
/// <summary>
/// Builds a text result from two numbers and a suffix: the first number, then the second as a
/// coefficient followed by the suffix.
/// </summary>
internal sealed class SumTermsFunction : OperatorBase, IImageMixer
{
    public SumTermsFunction()
    {

    }

    public static IImageMixer Instance = new SumTermsFunction();

    /// <summary>
    /// PlusToken is the default suffix and one of the only two accepted suffixes.
    /// </summary>
    public static string PlusToken = StringTable.GetLabel(-535599646);
    public static string MinusToken = StringTable.GetLabel(-535608350);

    public override Expression Evaluate(int row, int column, Expression first, Expression second)
    {
        return Evaluate(row, column, first, second, new StringPtg(PlusToken));
    }

    /// <summary>
    /// Arguments are resolved and converted in order, so an error from the first wins. A resolve
    /// failure returns its own error; a number conversion failure returns ErrorValue.Value.
    /// </summary>
    public override Expression Evaluate(int row, int column, Expression first, Expression second, Expression suffixArgument)
    {
        Expression firstValue;
        try
        {
            firstValue = ValueConverter3.ResolveSingle(first, row, column);
        }
        catch (CodedException e)
        {
            return e.Error();
        }

        double firstNumber = 0;
        try
        {
            firstNumber = ValueConverter3.ToNumber(firstValue);
        }
        catch (CodedException)
        {
            return ErrorValue.Value;
        }

        Expression secondValue;
        try
        {
            secondValue = ValueConverter3.ResolveSingle(second, row, column);
        }
        catch (CodedException e)
        {
            return e.Error();
        }

        double secondNumber = 0;
        try
        {
            secondNumber = ValueConverter3.ToNumber(secondValue);
        }
        catch (CodedException)
        {
            return ErrorValue.Value;
        }

        // An empty suffix falls back to PlusToken.
        string suffix = ValueConverter3.ToText(suffixArgument);

        if (suffix.Length == 0)
            suffix = PlusToken;

        // Text equal to either token's upper-case form is rejected first; after that only exact
        // matches of the two tokens pass.
        if (suffix.Equals(PlusToken.ToUpper()) || suffix.Equals(MinusToken.ToUpper()))
            return ErrorValue.Value;
        else if (!suffix.Equals(PlusToken) && !suffix.Equals(MinusToken))
            return ErrorValue.Value;

        var result = new StringBuilder();

        // A zero term is left out; with first 0 and second 5 the result is 5 followed by the
        // suffix, and with both 0 it is empty text.
        if (firstNumber != 0)
        {
            if (IsWholeNumber(firstNumber))
                result.Append((int)firstNumber);
            else
                result.Append(firstNumber);
        }

        if (secondNumber != 0)
        {
            // A plus sign is added only between terms; a negative second number brings its own
            // minus, so 3 and -2 give 3-2 followed by the suffix.
            if (result.Length != 0 && secondNumber > 0)
                result.Append('+');

            // A coefficient of 1 or -1 is not written, so only the suffix shows; -1 keeps its minus
            // sign.
            if (secondNumber == -1d)
                result.Append('-');
            else if (secondNumber != 1d)
            {
                if (IsWholeNumber(secondNumber))
                    result.Append((int)secondNumber);
                else
                    result.Append(secondNumber);
            }

            result.Append(suffix);
        }

        return new StringPtg(result.ToString());
    }

    /// <summary>
    /// Whole values print without a decimal part, so 2.0 prints as 2; NaN and infinities count as
    /// not whole and print as doubles.
    /// </summary>
    private bool IsWholeNumber(double value)
    {
        return value == Math.Floor(value) && !double.IsInfinity(value);
    }

    /// <summary>
    /// Only two or three arguments are accepted; any other count returns ErrorValue.Value.
    /// </summary>
    public Expression Evaluate(Expression[] arguments, EvalContext context)
    {
        if (arguments.Length == 2)
            return Evaluate(context.GetRow(), context.GetColumn(), arguments[0], arguments[1]);
        if (arguments.Length == 3)
            return Evaluate(context.GetRow(), context.GetColumn(), arguments[0], arguments[1], arguments[2]);
        return ErrorValue.Value;
    }
}
#endregion

#region FunctionExtensions
/// <summary>
/// Both wrap the context in a ContextOperation built from ContextExtensions.GetContext of that same
/// context; one uses WithOptions, the other WithStyle with the given options.
/// </summary>
internal static class FunctionExtensions
{
    public static IStyleContext WrapWithDefault(this IStyleContext context)
    {
        return context.WithOptions(new ContextOperation(ContextExtensions.GetContext(context)));
    }

    public static IStyleContext WrapWithOptions(this IStyleContext context, RenderOptions options)
    {
        return context.WithStyle(new ContextOperation(ContextExtensions.GetContext(context)), options);
    }
}
#endregion
