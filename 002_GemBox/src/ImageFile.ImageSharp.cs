/*
 * Adapts a generic imaging library, reached through ImageCore and its extension classes, to the
 * ImageCodecBase contract: it decodes streams, resizes images, applies in-place edits to frame
 * resources, and encodes frames. Edits such as crop, resize, orientation, color matrix and figure
 * drawing all go through Apply, which either mutates the resource's image or swaps in an edited
 * copy. Encoding is done by FrameEncoder: the first WriteFrame creates the image and records its
 * pixel format, palette, DPI and ICC bytes, and later frames are appended. Dispose converts and
 * saves that image with an encoder from EncoderFactories. PixelFormat2 declares one instance per
 * library pixel type, and the reflection map below indexes those instances.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;

internal sealed partial class ImageCodec : ImageCodecBase
{
    /// <summary>
    /// Built by reflecting over every public static PixelFormat2 field, so adding a field to
    /// PixelFormat2 adds a lookup entry without other changes. Reading the fields runs
    /// PixelFormat2's static constructor first, so the values are already assigned. ToDictionary
    /// throws during type initialization if two formats report the same source type.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly Dictionary<Type, PixelFormat2> PixelFormatsByType = typeof(PixelFormat2)
        .GetFields(BindingFlags.Static | BindingFlags.Public)
        .Where(field => field.FieldType == typeof(PixelFormat2))
        .Select(field => (PixelFormat2)field.GetValue(null))
        .ToDictionary(format => format.GetSourceType());

    public ImageCodec()
    {
    }

    /// <summary>
    /// Resolved through ResourceStrings by numeric id on every access; nothing is cached here.
    /// </summary>
    public override string Name => ResourceStrings.ResolveString(1898401274);

    public override string MimeType => ResourceStrings.ResolveString(1898296644);

    /// <summary>
    /// Loads the whole image eagerly and keeps the detected format, which FrameDecoder.GetFormat
    /// maps to an ImageFormat3. The stream is handed on without being rewound.
    /// </summary>
    public override ImageDecoder3 Decode(Stream stream)
    {
        ImageCore image = ImageCore.Load(stream, out INamedResource format);
        return new FrameDecoder(stream, FrameDecoder.GetFormat(format), image);
    }

    /// <summary>
    /// Lets a caller that has already loaded the image and knows its format build a decoder without
    /// loading the stream a second time.
    /// </summary>
    internal static ImageDecoder3 Decode(Stream stream, ImageFormat3 format, ImageCore image)
    {
        return new FrameDecoder(stream, format, image);
    }

    /// <summary>
    /// A format counts as supported exactly when FrameEncoder has an encoder factory for it, so the
    /// supported set is Bmp, Gif, Jpeg, Png and Tiff.
    /// </summary>
    public override bool SupportsFormat(ImageFormat3 format)
    {
        return FrameEncoder.EncoderFactories.ContainsKey(format);
    }

    public override StreamSourceBase CreateEncoder(EncodeJob job)
    {
        return new FrameEncoder(job);
    }

    /// <summary>
    /// Returns a new stream holding the re-encoded image. The image is resized only when
    /// TryGetScaledSize reports that scaling applies; otherwise it is re-encoded at its original
    /// size.
    /// </summary>
    public override Stream ResizeImage(Stream stream, double maxWidth, double maxHeight, double resolution)
    {
        ImageCore image = ImageCore.Load(stream, out INamedResource format);
        // Rewinds the caller's input stream after loading. The local variable is then rebound to a
        // new MemoryStream, so the input itself is never written to.
        stream.Position = 0L;

        // A threshold above 0.5 selects the smooth resampling kernel, and 0.5 or below selects the
        // sharp one.
        if (TryGetScaledSize(image.GetPixelWidth(), image.GetPixelHeight(), maxWidth, maxHeight, resolution, out int newWidth, out int newHeight, out double threshold))
            ImageExtensions2.ApplyInPlace(image, builder => ResizeExtensions.Resize(builder, newWidth, newHeight, threshold > 0.5 ? KernelFactory2.GetSmoothKernel() : KernelFactory2.GetSharpKernel()));

        // The capacity is only a starting guess of four bytes per pixel of the resized image, and
        // MemoryStream grows past it as needed. For a 1000x800 result it starts at 3,200,000
        // bytes.
        stream = new MemoryStream(image.GetPixelWidth() * image.GetPixelHeight() * 4);

        // A format that is the ProviderSingleton instance is saved through an explicitly
        // configured ImageEncoder. Any other format is saved with the library's own encoder for
        // that format.
        if (ReferenceEquals(format, ProviderSingleton.GetInstance()))
        {
            var encoder = new ImageEncoder();
            encoder.SetFirstOption(74);
            image.Save(stream, encoder);
        }
        else
        {
            ImageConversion.Save(image, stream, format);
        }

        // Rewinds the result so the caller can read it from the start.
        stream.Position = 0L;
        return stream;
    }

    /// <summary>
    /// Takes the first generic type argument of the image's runtime type and looks it up in
    /// PixelFormatsByType. A non-generic image type throws IndexOutOfRangeException, and an
    /// unregistered pixel type throws KeyNotFoundException.
    /// </summary>
    internal static PixelFormat2 GetPixelFormatOf(object image)
    {
        Type[] arguments = image.GetType().GetGenericArguments();
        return PixelFormatsByType[arguments[0]];
    }

    /// <summary>
    /// Returns null when FrameDecoder has no entry for the pixel format, so callers must handle a
    /// missing image.
    /// </summary>
    internal static ImageCore LoadFrame(PixelFormat3 pixelFormat, ReadOnlySpan<byte> data, int width, int height)
    {
        if (FrameDecoder.FormatsByPixelFormat.TryGetValue(pixelFormat, out CacheEntry2<PixelFormat2> entry))
            return entry.Value.LoadImage(data, width, height);

        return null;
    }

    /// <summary>
    /// GetImageResource decides which resource is edited and whether a copy is needed. With copy,
    /// ApplyCopy's result replaces the resource's image; without it, the existing image is changed
    /// in place. It always returns true, and exceptions from the action propagate.
    /// </summary>
    private bool Apply(BitmapFrame2 frame, bool shared, bool adjustColors, Action<IGraphicsBuilder> action)
    {
        GetImageResource(frame, shared, adjustColors, out ImageResource resource, out bool copy);

        if (copy)
            resource.SetImage(ImageExtensions2.ApplyCopy(resource.GetImage(), action));
        else
            ImageExtensions2.ApplyInPlace(resource.GetImage(), action);

        return true;
    }

    /// <summary>
    /// Falls back to black when the brush has no ARGB value. Note that FromRgba takes the channels
    /// in a different order from TryGetArgb's out parameters.
    /// </summary>
    private Brush2 ToBrush(Brush4 brush)
    {
        if (!brush.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
            return Brush2.Black;

        return Brush2.FromRgba(red, green, blue, alpha);
    }

    private FloatPoint2[] ToPoints(IList<Vector2> points)
    {
        return points.Select(point => new FloatPoint2((float)point.X, (float)point.Y)).ToArray();
    }

    /// <summary>
    /// Always reports success. A stream that cannot be loaded surfaces as an exception from Decode
    /// rather than as false.
    /// </summary>
    public override bool TryDecode(DecodeRequest request, out ImageDecoder3 decoder)
    {
        decoder = Decode(request.GetStream());
        return true;
    }

    /// <summary>
    /// Jobs with zero or one frame, or with null Frames (the null-conditional comparison is then
    /// false), always pass. Multi-frame jobs pass for Gif, and for Tiff unless the mode is 0 and
    /// some frame has alpha. Every other format rejects them. For example, three Png frames return
    /// false, while three opaque Tiff frames in mode 0 pass. PrepareJob runs only once validation
    /// has passed.
    /// </summary>
    public override bool ValidateFrames(EncodeJob job)
    {
        if (job.Frames?.Count > 1)
        {
            ImageFormat3 format = job.GetFormat();
            if (format != ImageFormat3.Gif)
            {
                if (format == ImageFormat3.Tiff)
                {
                    if (job.GetMode() == 0 &&
                        job.Frames.Any(frame => PixelFormatExtensions.HasAlpha(frame.GetRasterFrame().GetPixelFormat())))
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        PrepareJob(job);
        return true;
    }

    public override bool Crop(TableCellInfo crop)
    {
        // The crop rectangle is built from the left, top, right and bottom edges in that order.
        var rectangle = new ProcessingOptions(crop.GetLeft(), crop.GetTop(), crop.GetRight(), crop.GetBottom());
        return Apply(crop.GetParentLayout(), crop.IsShared(), false, builder => CropExtensions.Crop(builder, rectangle));
    }

    /// <summary>
    /// Returns false without changes when the outline frame has no ImageResource.
    /// </summary>
    public override bool DrawPath(PathGeometry5 path)
    {
        if (!path.GetOutline().TryGetResource<ImageResource>(out ImageResource resource))
            return false;

        // The mask size comes from the outline's raster frame, not from the resource image.
        int width = path.GetOutline().GetRasterFrame().GetPixelWidth();
        int height = path.GetOutline().GetRasterFrame().GetPixelHeight();

        using (ImageCore image = resource.GetImage())
        {
            // The mask starts blank, and each polygon of the path is filled black on it, one
            // polygon per point list.
            var mask = new ImageFrame<Pixel>(width, height);
            ImageExtensions2.ApplyInPlace(mask, builder =>
            {
                foreach (IList<Vector2> points in path.GetPaths())
                {
                    FloatPoint2[] polygon = ToPoints(points);
                    ContentExtensions3.AddElements(builder, Brush2.Black, polygon);
                }
            });

            // Draws the resource image onto the mask using ColorProfile.SrcOut at opacity 1 from
            // the origin. The resource then receives the image that CreateImage builds from the
            // mask and the original.
            PointExtensions.Attach(new TextShowOperation(image, IntPoint.Empty, Filter.Normal, ColorProfile.SrcOut, 1f, null), ImageCache.GetDefault(), mask, ProcessingOptionsFactory.FromImage(image));
            resource.SetImage(ImageConversion.CreateImage(mask, image));
            // The image taken from the resource is disposed when the using block ends, after the
            // resource has already been given its replacement.
            return true;
        }
    }

    public override bool DrawFigure(ChunkBuffer figure)
    {
        // Each chunk's image is drawn at its own offset onto the target frame, in chunk order.
        return Apply(figure.GetSource(), figure.IsShared(), false, builder =>
        {
            foreach (ChunkBuffer.ChunkEntry chunk in figure.GetChunks())
            {
                // This return leaves the whole lambda, so the first chunk without an ImageResource
                // stops the loop. Earlier chunks stay drawn, and Apply still returns true.
                if (!chunk.Source.TryGetResource<ImageResource>(out ImageResource resource))
                    return;

                var location = new IntPoint(chunk.Offset, chunk.OffsetY);
                ContentExtensions2.AppendTextOperator(builder, resource.GetImage(), location, 1f, null);
            }
        });
    }

    public override bool DrawImage(CellReference image)
    {
        // The column and row values are used as the new width and height in pixels.
        return Apply(image.GetSource(), image.IsShared(), false, builder => ResizeExtensions.Resize(builder, image.GetColumn(), image.GetRow()));
    }

    public override bool ApplyOrientation(PngOptions orientation)
    {
        return Apply(orientation.GetSource(), orientation.IsShared(), false, builder =>
        {
            Tuple<RotateMode, ProcessorConfiguration> operation;
            // Maps each transform to a rotation plus a flip. Flipping both axes equals a
            // 180-degree rotation, so RotateNoneFlipXY becomes Rotate180 with no flip, and
            // Rotate90FlipXY becomes Rotate270.
            switch (orientation.GetTransform())
            {
                case ImageTransform.RotateNoneFlipNone:
                    operation = Tuple.Create(RotateMode.None, ProcessorConfiguration.None);
                    break;
                case ImageTransform.RotateNoneFlipX:
                    operation = Tuple.Create(RotateMode.None, ProcessorConfiguration.Horizontal);
                    break;
                case ImageTransform.RotateNoneFlipXY:
                    operation = Tuple.Create(RotateMode.Rotate180, ProcessorConfiguration.None);
                    break;
                case ImageTransform.RotateNoneFlipY:
                    operation = Tuple.Create(RotateMode.None, ProcessorConfiguration.Vertical);
                    break;
                case ImageTransform.Rotate90FlipX:
                    operation = Tuple.Create(RotateMode.Rotate90, ProcessorConfiguration.Horizontal);
                    break;
                case ImageTransform.Rotate90FlipNone:
                    operation = Tuple.Create(RotateMode.Rotate90, ProcessorConfiguration.None);
                    break;
                case ImageTransform.Rotate90FlipY:
                    operation = Tuple.Create(RotateMode.Rotate90, ProcessorConfiguration.Vertical);
                    break;
                case ImageTransform.Rotate90FlipXY:
                    operation = Tuple.Create(RotateMode.Rotate270, ProcessorConfiguration.None);
                    break;
                default:
                    // Any transform value not listed above throws instead of being ignored.
                    throw new NotImplementedException();
            }

            ClipExtensions.Clip(builder, operation.Item1, operation.Item2);
        });
    }

    public override bool DrawColorMatrix(ColorMatrixSource matrix)
    {
        // This is the only edit that passes true for adjustColors.
        return Apply(matrix.GetSource(), matrix.IsShared(), true, builder =>
        {
            // The array must be at least 5x4, or indexing throws. Rows 0 to 3 and a fifth row at
            // index 4 are passed row by row into ColorMatrix2.
            float[,] values = matrix.GetValues();
            var colorMatrix = new ColorMatrix2(
                values[0, 0], values[0, 1], values[0, 2], values[0, 3],
                values[1, 0], values[1, 1], values[1, 2], values[1, 3],
                values[2, 0], values[2, 1], values[2, 2], values[2, 3],
                values[3, 0], values[3, 1], values[3, 2], values[3, 3],
                values[4, 0], values[4, 1], values[4, 2], values[4, 3]);
            PageExtensions.WithOperation(builder, colorMatrix);
        });
    }

    /// <summary>
    /// Collects frames into a single library image and writes it out when disposed. The base class
    /// calls WriteFrame once per frame with data already converted to a library pixel format.
    /// </summary>
    internal sealed class FrameEncoder : EncoderBase<PixelFormat2>
    {
        /// <summary>
        /// Gives the PNG color type and bit depth for each source pixel format. Premultiplied
        /// formats share the entries of their straight counterparts, and Cmyk32 is written as 8-bit
        /// Rgb, which matches its conversion to Rgb24 below.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Dictionary<PixelFormat3, (ColorType ColorType, PngBitDepth BitDepth)> PngColorTypes;

        /// <summary>
        /// Indexed by job.GetCompression(). Index 0 is null, meaning the Tiff factory chooses a
        /// compression itself, and an index past 6 throws.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly CompressionType2?[] Compressions;

        /// <summary>
        /// Keyed by output format; these keys also define SupportsFormat. Each factory receives the
        /// job, the first frame's pixel format and its palette.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly IDictionary<ImageFormat3, Func<EncodeJob, PixelFormat3, Brush4[], ImageEncoderBase>> EncoderFactories;

        /// <summary>
        /// Holds a single map stored under default(ImageFormat3).
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat2>> PixelFormatsByImageFormat;

        /// <summary>
        /// Stays null until the first WriteFrame, and is set back to null once Dispose has saved
        /// it, so a second Dispose writes nothing.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ImageCore image;

        /// <summary>
        /// The library format of the first frame. Later frames in a different format are
        /// transformed into it before being appended.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PixelFormat2 frameFormat;

        /// <summary>
        /// Applied once in Dispose when it differs from frameFormat.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PixelFormat2 outputFormat;

        /// <summary>
        /// This field and the four below are captured from the first frame only and drive encoder
        /// choice and metadata for the whole image.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PixelFormat3 pixelFormat;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Brush4[] palette;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double horizontalDpi;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double verticalDpi;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte[] rawData;

        internal FrameEncoder(EncodeJob job) : base(job)
        {
        }

        static FrameEncoder()
        {
            PngColorTypes = new Dictionary<PixelFormat3, (ColorType ColorType, PngBitDepth BitDepth)>()
            {
                { PixelFormat3.BlackWhite, (ColorType.Grayscale, PngBitDepth.Bit1) },
                { PixelFormat3.Gray2, (ColorType.Grayscale, PngBitDepth.Bit2) },
                { PixelFormat3.Gray4, (ColorType.Grayscale, PngBitDepth.Bit4) },
                { PixelFormat3.Gray8, (ColorType.Grayscale, PngBitDepth.Bit8) },
                { PixelFormat3.Gray16, (ColorType.Grayscale, PngBitDepth.Bit16) },
                { PixelFormat3.Indexed1, (ColorType.Palette, PngBitDepth.Bit1) },
                { PixelFormat3.Indexed2, (ColorType.Palette, PngBitDepth.Bit2) },
                { PixelFormat3.Indexed4, (ColorType.Palette, PngBitDepth.Bit4) },
                { PixelFormat3.Indexed8, (ColorType.Palette, PngBitDepth.Bit8) },
                { PixelFormat3.Rgb24, (ColorType.Rgb, PngBitDepth.Bit8) },
                { PixelFormat3.Bgra32, (ColorType.RgbWithAlpha, PngBitDepth.Bit8) },
                { PixelFormat3.Pbgra32, (ColorType.RgbWithAlpha, PngBitDepth.Bit8) },
                { PixelFormat3.Rgb48, (ColorType.Rgb, PngBitDepth.Bit16) },
                { PixelFormat3.Rgba64, (ColorType.RgbWithAlpha, PngBitDepth.Bit16) },
                { PixelFormat3.Prgba64, (ColorType.RgbWithAlpha, PngBitDepth.Bit16) },
                { PixelFormat3.Cmyk32, (ColorType.Rgb, PngBitDepth.Bit8) },
            };

            Compressions = new CompressionType2?[]
            {
                null,
                CompressionType2.None,
                CompressionType2.CcittGroup3Fax,
                CompressionType2.CcittGroup4Fax,
                CompressionType2.Lzw,
                CompressionType2.PackBits,
                CompressionType2.Deflate,
            };

            EncoderFactories = new Dictionary<ImageFormat3, Func<EncodeJob, PixelFormat3, Brush4[], ImageEncoderBase>>()
            {
                {
                    ImageFormat3.Bmp, (job, pixelFormat, palette) =>
                    {
                        var encoder = new ImageEncoder2();
                        encoder.SetConfiguration(CreateQuantizer(palette, job.GetDither()));
                        // Bit depths above 32 and a depth of 2 are adjusted by GetBmpBitsPerPixel;
                        // other depths pass through.
                        encoder.SetFormat(GetBmpBitsPerPixel(PixelFormatExtensions.GetBitsPerPixel(pixelFormat)));
                        // Receives whether the source pixel format has an alpha channel.
                        encoder.SetSkipMetadata(PixelFormatExtensions.HasAlpha(pixelFormat));
                        return encoder;
                    }
                },
                {
                    ImageFormat3.Gif, (job, pixelFormat, palette) =>
                    {
                        var encoder = new ImageEncoder4();
                        encoder.SetTransform(CreateQuantizer(palette, job.GetDither()));
                        return encoder;
                    }
                },
                {
                    ImageFormat3.Jpeg, (job, pixelFormat, palette) =>
                    {
                        var encoder = new ImageEncoder();
                        // JPEG output uses the source format's color space, and a null value is
                        // passed through for unmapped spaces.
                        encoder.SetSecondOption(GetJpegColor(PixelFormatExtensions.GetColorSpace(pixelFormat)));
                        return encoder;
                    }
                },
                {
                    ImageFormat3.Png, (job, pixelFormat, palette) =>
                    {
                        var encoder = new PngImageEncoder();
                        encoder.SetQuantizer(CreateQuantizer(palette, job.GetDither()));
                        // For a pixel format missing from PngColorTypes, both the color type and
                        // the bit depth are null.
                        encoder.SetColorType(GetPngColorType(pixelFormat, out PngBitDepth? bitDepth));
                        encoder.SetBitDepth(bitDepth);
                        encoder.SetFilter(PngFilterType2.Adaptive);
                        encoder.SetCompressionLevel(CompressionLevel2.Level6);
                        return encoder;
                    }
                },
                {
                    ImageFormat3.Tiff, (job, pixelFormat, palette) =>
                    {
                        var encoder = new TiffImageEncoder();
                        encoder.SetQuantizer(CreateQuantizer(palette, job.GetDither()));
                        // CCITT compressions force 1 bit per pixel, so the bit depth depends on
                        // the compression as well as the format.
                        encoder.SetBitsPerPixel(GetTiffBitsPerPixel(PixelFormatExtensions.GetBitsPerPixel(pixelFormat), Compressions[job.GetCompression()]));
                        CompressionType2? compression = Compressions[job.GetCompression()];
                        // With automatic compression, BlackWhite jobs use CCITT Group 4 and all
                        // others use Deflate. This check reads the job's pixel format rather than
                        // the pixelFormat argument.
                        encoder.SetCompression(compression ?? (job.GetPixelFormat() != PixelFormat3.BlackWhite ? CompressionType2.Deflate : CompressionType2.CcittGroup4Fax));
                        encoder.SetCompressionLevel(TiffCompressionLevel.Level6);
                        return encoder;
                    }
                },
            };

            // Maps each source pixel format to the library format it is loaded as, with a
            // converter where the bytes need reshaping. Sub-byte grays widen to L8, indexed
            // formats expand to Bgra32, and premultiplied formats go through dedicated converters.
            // Cmyk32 chains two converters to reach Rgb24.
            var formats = new ResourceMap<PixelFormat3, PixelFormat2>();
            formats.AddEntry(PixelFormat3.BlackWhite, PixelFormat2.L8, PixelConverter2.FromBlackWhite);
            formats.AddEntry(PixelFormat3.Gray2, PixelFormat2.L8, PixelConverter2.FromGray2);
            formats.AddEntry(PixelFormat3.Gray4, PixelFormat2.L8, PixelConverter2.FromGray4);
            formats.AddEntry(PixelFormat3.Gray8, PixelFormat2.L8);
            formats.AddEntry(PixelFormat3.Gray16, PixelFormat2.L16);
            formats.AddEntry(PixelFormat3.Indexed1, PixelFormat2.Bgra32, PixelConverter2.FromIndexed1);
            formats.AddEntry(PixelFormat3.Indexed2, PixelFormat2.Bgra32, PixelConverter2.FromIndexed2);
            formats.AddEntry(PixelFormat3.Indexed4, PixelFormat2.Bgra32, PixelConverter2.FromIndexed4);
            formats.AddEntry(PixelFormat3.Indexed8, PixelFormat2.Bgra32, PixelConverter2.FromIndexed8);
            formats.AddEntry(PixelFormat3.Rgb24, PixelFormat2.Rgb24);
            formats.AddEntry(PixelFormat3.Bgra32, PixelFormat2.Bgra32);
            formats.AddEntry(PixelFormat3.Pbgra32, PixelFormat2.Bgra32, PixelConverter2.FromPremultipliedBgra32);
            formats.AddEntry(PixelFormat3.Rgb48, PixelFormat2.Rgb48);
            formats.AddEntry(PixelFormat3.Rgba64, PixelFormat2.Rgba64);
            formats.AddEntry(PixelFormat3.Prgba64, PixelFormat2.Rgba64, PixelConverter2.FromPremultipliedRgba64);
            formats.AddEntry(PixelFormat3.Cmyk32, PixelFormat2.Rgb24, PixelConverter2.Combine(PixelConverter2.FromCmyk, PixelConverter2.ToRgb));

            PixelFormatsByImageFormat = new Dictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat2>>()
            {
                { default(ImageFormat3), formats },
            };
        }

        /// <summary>
        /// With a palette, builds a quantizer restricted to those colors, with one sample per
        /// palette entry. Entries without an ARGB value become default(Brush2). Without a palette,
        /// the primary provider's quantizer is used.
        /// </summary>
        internal static AffineMatrix CreateQuantizer(Brush4[] palette, bool dither)
        {
            AffineMatrix quantizer;
            if (palette != null)
            {
                ReadOnlyMemory<Brush2> colors = Array.ConvertAll(palette, brush =>
                {
                    if (!brush.TryGetArgb(out byte alpha, out byte red, out byte green, out byte blue))
                        return default(Brush2);

                    return Brush2.FromRgba(red, green, blue, alpha);
                });

                var settings = new ResampleSettings();
                settings.SetSampleCount(palette.Length);
                quantizer = new DocumentBase(colors, settings);
            }
            else
            {
                quantizer = Providers.GetPrimaryProvider();
            }

            // Dithering sets the shared kernel, and turning it off clears the kernel to null, so
            // the setting never carries over from an earlier call through this path.
            if (dither)
                quantizer.GetSettings().SetKernel(SharedStoreHolder.GetSharedStore());
            else
                quantizer.GetSettings().SetKernel(null);

            return quantizer;
        }

        /// <summary>
        /// Depths above 32 clamp to 32, so 48 or 64 become Pixel32, and 2 is widened to Pixel4. Any
        /// other value is cast numerically, so 24 becomes (BitsPerPixel)24.
        /// </summary>
        internal static BitsPerPixel GetBmpBitsPerPixel(int bitsPerPixel)
        {
            if (bitsPerPixel > 32)
                return BitsPerPixel.Pixel32;

            if (bitsPerPixel == 2)
                return BitsPerPixel.Pixel4;

            return (BitsPerPixel)bitsPerPixel;
        }

        /// <summary>
        /// Gray, RGB and CMYK each map to a JPEG color kind, and every other color space yields
        /// null.
        /// </summary>
        internal static JpegColorKind? GetJpegColor(ColorSpaceKind2 colorSpace)
        {
            switch (colorSpace)
            {
                case ColorSpaceKind2.Gray:
                    return JpegColorKind.Luminance;
                case ColorSpaceKind2.Rgb:
                    return JpegColorKind.YCbCrRatio420;
                case ColorSpaceKind2.Cmyk:
                    return JpegColorKind.Cmyk;
                default:
                    return null;
            }
        }

        internal static ColorType? GetPngColorType(PixelFormat3 pixelFormat, out PngBitDepth? bitDepth)
        {
            if (PngColorTypes.TryGetValue(pixelFormat, out (ColorType ColorType, PngBitDepth BitDepth) entry))
            {
                bitDepth = entry.BitDepth;
                return entry.ColorType;
            }

            bitDepth = null;
            return null;
        }

        /// <summary>
        /// CCITT and ThunderScan compressions force 1 bit whatever the source depth. Otherwise 32
        /// or more becomes Bit48, 2 becomes Bit4, and anything else is cast. For example, Bgra32 at
        /// 32 bpp gives Bit48, but with CcittGroup4Fax it gives Bit1.
        /// </summary>
        internal static BitDepth? GetTiffBitsPerPixel(int bitsPerPixel, CompressionType2? compression)
        {
            if (compression is CompressionType2.Ccitt1D or CompressionType2.CcittGroup3Fax or CompressionType2.CcittGroup4Fax or CompressionType2.ThunderScan)
                return BitDepth.Bit1;

            if (bitsPerPixel >= 32)
                return BitDepth.Bit48;

            if (bitsPerPixel == 2)
                return BitDepth.Bit4;

            return (BitDepth)bitsPerPixel;
        }

        protected override IDictionary<ImageFormat3, ResourceMap<PixelFormat3, PixelFormat2>> SupportedPixelFormats => PixelFormatsByImageFormat;

        /// <summary>
        /// Delegates to the cached converter of the format.
        /// </summary>
        protected override int GetBitsPerPixel(PixelFormat2 format)
        {
            return format.GetConverter().GetBitsPerPixel();
        }

        /// <summary>
        /// Writes image-level data only for Gif output when the source has GIF settings. The repeat
        /// count comes from GetFormatVersion, and the table mode from casting GetEncoding. The
        /// table length comes from Glyphs, or 256 when Glyphs is null, and comments are set only
        /// when names exist.
        /// </summary>
        private void WriteImageMetadata()
        {
            DocumentProperties properties = GetSource().Properties;
            if (properties == null)
                return;

            HuffmanTableSet metadata = image.GetMetadata();
            if (OpenReader() == ImageFormat3.Gif)
            {
                FontSettings gif = properties.GetGifSettings();
                if (gif != null)
                {
                    GifMetadataWriter writer = TableWriter.GetGifMetadata(metadata);
                    writer.SetRepeatCount(gif.GetFormatVersion());
                    writer.SetColorTableMode((ColorValue2)gif.GetEncoding());
                    writer.SetColorTableLength(gif.Glyphs?.Length ?? 256);
                    if (gif.GetNames() != null)
                        writer.SetComments(gif.GetNames());
                }
            }
        }

        /// <summary>
        /// Does nothing when there are no frame properties or no entry for this index. An index
        /// past the end of a non-null FrameProperties list throws.
        /// </summary>
        private void WriteFrameMetadata(int index)
        {
            ResourceHolder2 frameProperties = GetSource().FrameProperties?[index];
            if (frameProperties == null)
                return;

            FrameMetadata metadata = image.GetFrames()[index].GetMetadata();
            if (OpenReader() == ImageFormat3.Gif)
            {
                ImageDecodeSettings gif = frameProperties.GetResource();
                if (gif != null)
                {
                    Snapshot frameMetadata = TableWriter.GetGifMetadata(metadata);
                    frameMetadata.SetTag((GifDisposalMethod)gif.GetTransform());
                    // The timeout is stored in hundredths of a second with the fraction truncated,
                    // so 105 ms becomes 10.
                    frameMetadata.SetDepth((int)(gif.GetTimeout().TotalMilliseconds / 10d));
                }
            }
        }

        /// <summary>
        /// The first call creates the image and records the settings from that frame. Image
        /// metadata is written only after the image exists, because it writes into the image's
        /// metadata. Each later call loads the frame separately, fits and converts it, then appends
        /// its root frame.
        /// </summary>
        protected override void WriteFrame(RasterImageFrame frame, ArraySegment<byte> data, PixelFormat2 format, PixelFormat2 targetFormat, PixelFormat3 framePixelFormat)
        {
            if (image == null)
            {
                image = format.LoadImage(data, frame.GetPixelWidth(), frame.GetPixelHeight());
                frameFormat = format;
                outputFormat = targetFormat;
                WriteImageMetadata();
                pixelFormat = framePixelFormat;
                palette = frame.GetPaints();
                horizontalDpi = frame.GetHorizontalDpi();
                verticalDpi = frame.GetVerticalDpi();
                rawData = frame.GetRawData();
                WriteFrameMetadata(0);
                return;
            }

            using (ImageCore frameImage = format.LoadImage(data, frame.GetPixelWidth(), frame.GetPixelHeight()))
            {
                // A frame whose size differs from the first frame is fitted onto a canvas of the
                // first frame's size before it is appended.
                if (frameImage.GetPixelWidth() != image.GetPixelWidth() || frameImage.GetPixelHeight() != image.GetPixelHeight())
                    ImageExtensions2.ApplyInPlace(frameImage, FitToCanvas);

                if (frameFormat != format)
                {
                    using (ImageCore converted = frameFormat.Transform(frameImage))
                        image.GetFrames().AddFrame(converted.GetFrames().GetRootFrame());
                }
                else
                {
                    image.GetFrames().AddFrame(frameImage.GetFrames().GetRootFrame());
                }
            }

            // Metadata goes to the frame just appended, which is the last index.
            WriteFrameMetadata(image.GetFrames().GetCount() - 1);
        }

        /// <summary>
        /// Dispose performs the actual save: conversion to the output format, resolution and ICC
        /// metadata, then encoding to OpenStream(). If no frame was ever written, nothing is saved,
        /// but base.Dispose still runs.
        /// </summary>
        public override void Dispose()
        {
            if (image != null)
            {
                if (frameFormat != outputFormat)
                {
                    using (ImageCore source = image)
                        image = outputFormat.Transform(source);
                }

                HuffmanTableSet metadata = image.GetMetadata();
                metadata.SetResolutionUnits(ResolutionUnit.PixelsPerInch);

                // A DPI of NaN leaves that axis unset, while the unit is still set to pixels per
                // inch.
                if (!double.IsNaN(horizontalDpi))
                    metadata.SetHorizontalResolution(horizontalDpi);

                if (!double.IsNaN(verticalDpi))
                    metadata.SetVerticalResolution(verticalDpi);

                // ICC bytes that cannot be turned into a profile are ignored, and the image is
                // saved without one.
                try
                {
                    if (rawData != null)
                        metadata.SetIccProfile(new LicenseBlock(rawData));
                }
                catch
                {
                }

                // Throws KeyNotFoundException if OpenReader() returns a format without a factory.
                ImageEncoderBase encoder = EncoderFactories[OpenReader()](GetSource(), pixelFormat, palette);
                image.Save(OpenStream(), encoder);
                image.Dispose();
                image = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Uses the first frame's size as the target, centered, with padding filled by transparent
        /// white. A 50x40 frame under a 100x80 first frame is laid out centered on a 100x80 canvas.
        /// </summary>
        private void FitToCanvas(IGraphicsBuilder builder)
        {
            var options = new ResizeOptions();
            options.SetSize(new ColorSpace3(image.GetPixelWidth(), image.GetPixelHeight()));
            options.SetPosition(AnchorPosition.Center);
            options.SetMode(ResizeMode.BoxPad);
            options.SetPadColor(Brush2.FromRgba(255, 255, 255, 0));
            ResizeExtensions.Resize(builder, options);
        }
    }

    /// <summary>
    /// One shared instance exists per library pixel type, created through TypedPixelFormat in the
    /// static constructor. Subclasses supply conversion, loading and transformation for their pixel
    /// type.
    /// </summary>
    internal abstract class PixelFormat2
    {
        public static readonly PixelFormat2 A8;
        public static readonly PixelFormat2 Abgr32;
        public static readonly PixelFormat2 Argb32;
        public static readonly PixelFormat2 Bgr24;
        public static readonly PixelFormat2 Bgr565;
        public static readonly PixelFormat2 Bgra32;
        public static readonly PixelFormat2 Bgra4444;
        public static readonly PixelFormat2 Bgra5551;
        public static readonly PixelFormat2 Byte4;
        public static readonly PixelFormat2 HalfSingle;
        public static readonly PixelFormat2 HalfVector2;
        public static readonly PixelFormat2 HalfVector4;
        public static readonly PixelFormat2 L16;
        public static readonly PixelFormat2 L8;
        public static readonly PixelFormat2 La16;
        public static readonly PixelFormat2 La32;
        public static readonly PixelFormat2 NormalizedByte2;
        public static readonly PixelFormat2 NormalizedByte4;
        public static readonly PixelFormat2 NormalizedShort2;
        public static readonly PixelFormat2 NormalizedShort4;
        public static readonly PixelFormat2 Rg32;
        public static readonly PixelFormat2 Rgb24;
        public static readonly PixelFormat2 Rgb48;
        public static readonly PixelFormat2 Rgba1010102;
        public static readonly PixelFormat2 Rgba32;
        public static readonly PixelFormat2 Rgba64;
        public static readonly PixelFormat2 RgbaVector;
        public static readonly PixelFormat2 Short2;
        public static readonly PixelFormat2 Short4;

        /// <summary>
        /// Created on the first GetConverter call and reused afterwards.
        /// </summary>
        private CachedValue<PixelTypeInfo> converter;

        public abstract Type GetSourceType();

        protected abstract PixelTypeInfo CreateConverter();

        public abstract void Convert(ImageInfo info, Span<byte> destination, DecodeOptions options);

        public abstract void ConvertTo(ImageInfo info, PixelFormat2 targetFormat, Span<byte> destination, DecodeOptions options, ArrayPool<byte> pool);

        internal abstract void ToColorBytes(Span<Vector4> source, Span<byte> destination);

        public abstract ImageCore Transform(ImageCore image);

        public abstract ImageCore LoadImage(ReadOnlySpan<byte> data, int width, int height);

        protected PixelFormat2()
        {
        }

        /// <summary>
        /// Some fields wrap pixel types named differently from the field: Bgra32 uses Pixel, L8
        /// uses PixelColor, Rgba32 uses ColorData, and NormalizedShort4 uses PackedShortNorm4.
        /// </summary>
        static PixelFormat2()
        {
            A8 = new TypedPixelFormat<PixelA8>();
            Abgr32 = new TypedPixelFormat<PixelAbgr32>();
            Argb32 = new TypedPixelFormat<PixelArgb32>();
            Bgr24 = new TypedPixelFormat<PixelBgr24>();
            Bgr565 = new TypedPixelFormat<PixelBgr565>();
            Bgra32 = new TypedPixelFormat<Pixel>();
            Bgra4444 = new TypedPixelFormat<PixelBgra4444>();
            Bgra5551 = new TypedPixelFormat<PixelBgra5551>();
            Byte4 = new TypedPixelFormat<PixelByte4>();
            HalfSingle = new TypedPixelFormat<PixelHalfSingle>();
            HalfVector2 = new TypedPixelFormat<PixelHalfVector2>();
            HalfVector4 = new TypedPixelFormat<PixelHalfVector4>();
            L16 = new TypedPixelFormat<PixelL16>();
            L8 = new TypedPixelFormat<PixelColor>();
            La16 = new TypedPixelFormat<PixelLa16>();
            La32 = new TypedPixelFormat<PixelLa32>();
            NormalizedByte2 = new TypedPixelFormat<PixelNormalizedByte2>();
            NormalizedByte4 = new TypedPixelFormat<PixelNormalizedByte4>();
            NormalizedShort2 = new TypedPixelFormat<PixelNormalizedShort2>();
            NormalizedShort4 = new TypedPixelFormat<PackedShortNorm4>();
            Rg32 = new TypedPixelFormat<PixelRg32>();
            Rgb24 = new TypedPixelFormat<PixelRgb24>();
            Rgb48 = new TypedPixelFormat<PixelRgb48>();
            Rgba1010102 = new TypedPixelFormat<PixelRgba1010102>();
            Rgba32 = new TypedPixelFormat<ColorData>();
            Rgba64 = new TypedPixelFormat<PixelRgba64>();
            RgbaVector = new TypedPixelFormat<PixelRgbaVector>();
            Short2 = new TypedPixelFormat<PixelShort2>();
            Short4 = new TypedPixelFormat<PixelShort4>();
        }

        /// <summary>
        /// The first call runs CreateConverter, and later calls return the stored value.
        /// </summary>
        public PixelTypeInfo GetConverter()
        {
            if (!converter.HasValue())
                converter = CreateConverter();

            return converter;
        }
    }
}
