/*
 * Adapts WPF imaging to the codec base class: it decodes streams into DecodedFrames and checks
 * whether a format and pixel-format pair can be decoded or encoded. It edits frames (crop, clip to
 * shapes, compose layers, resize onto a canvas, orient) by building a new BitmapSource and storing
 * it back through ApplyFilter, and it resizes and re-encodes whole streams. FrameEncoder collects
 * frames into a WPF BitmapEncoder, mapping pixel formats through per-container tables, attaching
 * GIF metadata and embedded color profiles, and writes everything out only when disposed.
 * ColorProfileStore keeps those profiles as parts of an in-memory package registered in
 * PackageStore, so ColorContext can load them by pack URI.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed partial class ImageCodec : CodecBase2 {
    /// <summary>
    /// Read only by __n7611feea3d54ea1ba9fdcc09: when false, that check passes without looking at
    /// the dispatcher.
    /// </summary>
    private readonly bool strictMode;

    public ImageCodec(bool strictMode) => this.strictMode = strictMode;

    /// <summary>
    /// Shared by cropping, orienting and both ApplyPainter overloads. Returns false, leaving the
    /// frame untouched, when the holder yields no DecodedFrame or the filter fails; only on success
    /// is the filter's result handed to kvb.
    /// </summary>
    private static bool ApplyFilter(FrameHolder holder, FrameFilter filter) {
        if (!holder.__n655209e490d61c3fa101ede1<DecodedFrame>(out DecodedFrame frame))
            return false;

        frame.kva();

        if (!filter(frame, out BitmapSource result))
            return false;

        frame.kvb(result);
        return true;
    }

    /// <summary>
    /// Takes the output size from the holder's image, so the rendered result keeps the source
    /// dimensions.
    /// </summary>
    private static bool ApplyPainter(FrameHolder holder, bool drawSource, DrawCallback painter) {
        var width = holder.__na594f07bb22a6f8f415d0cda().Width();
        var height = holder.__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec();
        return ApplyPainter(holder, drawSource, width, height, painter);
    }

    /// <summary>
    /// Draws through the painter into a DrawingVisual, rasterizes it at width by height pixels,
    /// then converts the result back to the frame's own pixel format before ApplyFilter stores it.
    /// </summary>
    private static bool ApplyPainter(FrameHolder holder, bool drawSource, int width, int height, DrawCallback painter) {
        return ApplyFilter(holder, (DecodedFrame frame, out BitmapSource result) => {
            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen()) {
                var source = frame.kva();

                // With drawSource set, the source is stretched over the whole target first, so the
                // painter draws on top of it.
                if (drawSource)
                    DrawingWriter.wro(drawingContext, new ImageDrawing { Rect = (Rect)new Bounds(0, 0, width, height), ImageSource = source }, true);

                // A false from the painter aborts before anything is rasterized, and ApplyFilter
                // then leaves the frame unchanged.
                if (!painter(drawingContext, source)) {
                    result = null;
                    return false;
                }
            }

            // At 96 DPI one device-independent unit is one pixel, so the pixel Bounds used by the
            // painters map exactly onto the bitmap.
            var renderTargetBitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(drawingVisual);
            var rendered = RenderTargetExtensions.ToBitmapSource(renderTargetBitmap);

            // Rendering always yields Pbgra32; any other frame format (aovy.albb) is restored
            // using the source palette and a 50 percent alpha threshold, so an Indexed8 frame
            // stays Indexed8.
            result = frame.aovy.albb != PixelFormats.Pbgra32
                ? new FormatConvertedBitmap(rendered, frame.aovy.albb, frame.kva().Palette, 50)
                : rendered;

            return true;
        });
    }

    /// <summary>
    /// Builds one closed polygon: the first point is the start and every later point adds an
    /// unstroked straight segment, so three points give a triangle. An empty list throws from
    /// First().
    /// </summary>
    private static PathGeometry BuildPathGeometry(IList<Vector2> points) {
        var first = points.First();
        var start = new Point(first.X, first.Y);
        var segments = points.Skip(1).Select(point => new LineSegment(new Point(point.X, point.Y), false)).ToArray();
        var figure = new PathFigure(start, segments, true);
        return new PathGeometry(new[] { figure });
    }

    /// <summary>
    /// Falls back to Magenta when sku cannot supply the four channels.
    /// </summary>
    private static Color ToMediaColor(PaletteEntry entry) {
        if (!entry.sku(out byte alpha, out byte red, out byte green, out byte blue))
            return Colors.Magenta;

        return Color.FromArgb(alpha, red, green, blue);
    }

    private static SolidColorBrush ToSolidBrush(PaletteEntry entry) => new SolidColorBrush(ToMediaColor(entry));

    /// <summary>
    /// When pbt() is nonzero no checks run and decoding always proceeds. When it is zero, Gif is
    /// refused, the format needs an encoder GUID, and a non-default pixel format must appear in
    /// that format's table; only Bmp, Wmp and Unknown have tables, so Png with an explicit pixel
    /// format is rejected.
    /// </summary>
    public override bool TryDecode(DecodeRequest request, out ImageReader reader) {
        if (request.pbt() == 0) {
            reader = null;

            if (request.aoln() == ImageFormat2.Gif)
                return false;

            if (!FrameEncoder.EncoderGuids.TryGetValue(request.aoln(), out _) ||
                request.aoll() != default &&
                (!FrameEncoder.PixelFormatTables.TryGetValue(request.aoln(), out var formatTable) ||
                 !formatTable.TryGetValue(request.aoll(), out _))) {
                reader = null;
                return false;
            }
        }

        reader = Decode(request.aolp());
        return true;
    }

    /// <summary>
    /// Mirrors the TryDecode check when pbt() is zero; otherwise the pixel format only has to be in
    /// the native table kept under Unknown. On success khf(options) runs before true is returned.
    /// </summary>
    public override bool SupportsEncoding(EncodeOptions options) {
        if (options.pbt() == 0) {
            if (!FrameEncoder.EncoderGuids.TryGetValue(options.gcc(), out _) ||
                options.gce() != default &&
                (!FrameEncoder.PixelFormatTables.TryGetValue(options.gcc(), out var formatTable) ||
                 !formatTable.TryGetValue(options.gce(), out _)))
                return false;
        } else {
            // For example Cmyk32 passes here, since the native table maps it directly.
            if (!FrameEncoder.PixelFormatTables[ImageFormat2.Unknown].TryGetValue(options.gce(), out _))
                return false;
        }

        khf(options);
        return true;
    }

    public override bool TryCrop(CropOperation crop) {
        return ApplyFilter(crop.pli(), (DecodedFrame frame, out BitmapSource result) => {
            // Int32Rect takes x, y, width and height in that order, from plk, plm, plo and plq.
            var rect = new Int32Rect(crop.plk(), crop.plm(), crop.plo(), crop.plq());
            result = new CroppedBitmap(frame.kva(), rect);
            return true;
        });
    }

    /// <summary>
    /// Keeps the source only outside the given shapes: a full-image rectangle has each shape
    /// excluded in turn, and the source is drawn through that as an opacity mask. drawSource is
    /// false because the source is drawn here, under the mask.
    /// </summary>
    public override bool TryClipToShapes(ClipSource clipSource) {
        var image = clipSource.aolt().__na594f07bb22a6f8f415d0cda();
        var width = image.Width();
        var height = image.__n0eeaa02d111b4e8164b8bcec();

        return ApplyPainter(clipSource.aolt(), false, (drawingContext, source) => {
            CombinedGeometry geometry = null;
            var bounds = new Bounds(0, 0, width, height);

            foreach (IList<Vector2> shape in clipSource.aolv()) {
                var path = BuildPathGeometry(shape);
                // The first shape is cut from the full rectangle; each later one from the previous
                // result. With no shapes, geometry stays null.
                var baseGeometry = geometry ?? (Geometry)new RectangleGeometry((Rect)bounds);
                geometry = new CombinedGeometry(GeometryCombineMode.Exclude, baseGeometry, path);
            }

            // An opacity mask uses only the brush's alpha, so the fill color does not matter, only
            // that it is opaque.
            var mask = new DrawingBrush(new GeometryDrawing(Brushes.Blue, null, geometry));
            drawingContext.PushOpacityMask(mask);
            DrawingWriter.wro(drawingContext, new ImageDrawing { Rect = (Rect)bounds, ImageSource = source }, true);
            // Pop removes the opacity mask pushed above.
            drawingContext.Pop();
            return true;
        });
    }

    /// <summary>
    /// Draws the source, then each segment's frame at its own pixel size, using start and length as
    /// the x and y of its placement. A segment without a DecodedFrame aborts the whole composition
    /// and leaves the frame unchanged.
    /// </summary>
    public override bool TryComposeLayers(ShapeBuffer layers) {
        return ApplyPainter(layers.Source(), true, (drawingContext, source) => {
            foreach (ShapeBuffer.ShapeSegment segment in layers.Segments()) {
                if (!segment.typeface.__n655209e490d61c3fa101ede1<DecodedFrame>(out DecodedFrame frame))
                    return false;

                DrawingWriter.wro(drawingContext, new ImageDrawing {
                    Rect = (Rect)new Bounds(segment.start, segment.length, frame.Width(), frame.__n0eeaa02d111b4e8164b8bcec()),
                    ImageSource = frame.kva()
                }, true);
            }

            return true;
        });
    }

    public override bool TryOverlay(ResizeOperation operation) {
        // The painter draws nothing, so the result is just the source stretched to antq() by
        // anto() pixels (width, then height).
        return ApplyPainter(operation.antm(), true, operation.antq(), operation.anto(), (drawingContext, source) => true);
    }

    public override bool TryOrient(OrientationRequest request) {
        return ApplyFilter(request.acwm(), (DecodedFrame frame, out BitmapSource result) => {
            result = frame.kva();
            // The current image is replaced by its oriented version, which ApplyFilter then stores
            // back.
            ApplyOrientation(ref result, request.acwo());
            return true;
        });
    }

    public override string MimeType() => StringResources.GetString(1104348526);

    public override string FileExtension() => StringResources.GetString(1104347792);

    /// <summary>
    /// Outside strict mode this always returns true; in strict mode it depends on
    /// DispatcherContext.Current.IsUsable().
    /// </summary>
    public override bool __n7611feea3d54ea1ba9fdcc09() => !strictMode || DispatcherContext.Current.IsUsable();

    public override ImageReader Decode(Stream stream) {
        // osr(true, true) is called before every WPF decoder or encoder is created here, in
        // Decode, ResizeAndEncode and the FrameEncoder constructor.
        CodecRuntime.osl.osr(true, true);
        // With BitmapCacheOption.None WPF reads pixels from the stream on demand, so the stream is
        // passed on to DecodedFrames with the frames. IgnoreImageCache forces a fresh decode;
        // PreservePixelFormat keeps the stored format.
        var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache,
            BitmapCacheOption.None);
        var format = DecodedFrames.DecoderFormat(decoder);
        var frames = decoder.Frames;
        return new DecodedFrames(stream, format, frames);
    }

    /// <summary>
    /// Wraps frames already in memory; there is no stream behind them and the container format is
    /// Unknown.
    /// </summary>
    internal static ImageReader Decode(IList<BitmapFrame> frames) => new DecodedFrames(Stream.Null, ImageFormat2.Unknown, frames);

    /// <summary>
    /// keh gives the rotation and flips. With both present the scale comes first and the rotation
    /// second, since TransformGroup applies children in order: rotation 90 with flipX mirrors
    /// horizontally, then rotates. With neither, the image reference is left as it is.
    /// </summary>
    internal static void ApplyOrientation(ref BitmapSource image, Orientation orientation) {
        var (rotation, flipX, flipY) = BlockWriter.keh(orientation);

        Transform? transform;
        var hasRotation = rotation != 0;
        var hasFlip = flipX || flipY;

        if (hasRotation && hasFlip) {
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(new ScaleTransform(flipX ? -1 : 1, flipY ? -1 : 1));
            transformGroup.Children.Add(new RotateTransform(rotation));
            transform = transformGroup;
        } else if (hasRotation)
            transform = new RotateTransform(rotation);
        else if (hasFlip)
            transform = new ScaleTransform(flipX ? -1 : 1, flipY ? -1 : 1);
        else
            transform = null;

        if (transform is not null)
            image = new TransformedBitmap(image, transform);
    }

    /// <summary>
    /// True only for the six formats with an encoder GUID.
    /// </summary>
    public override bool IsFormatSupported(ImageFormat2 format) =>
        FrameEncoder.EncoderGuids.ContainsKey(format);

    public override ImageEncoder2 CreateEncoder(EncodeOptions options) => new FrameEncoder(options);

    /// <summary>
    /// Only the first frame is used. khe decides whether resizing is needed and yields the pixel
    /// size and resizingMode; above 0.5 picks LowQuality scaling, otherwise HighQuality.
    /// </summary>
    public override Stream ResizeAndEncode(Stream stream, double width, double height, double dpi) {
        CodecRuntime.osl.osr(true, true);
        var originalDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreImageCache,
            BitmapCacheOption.None);

        var frame = originalDecoder.Frames[0];
        BitmapFrame resizedFrame = null;
        if (CodecBase2.khe(frame.PixelWidth, frame.PixelHeight, width, height, dpi,
                out int resizedWidth, out int resizedHeight, out double resizingMode)) {
            var drawingGroup = new DrawingGroup();
            RenderOptions.SetBitmapScalingMode(drawingGroup,
                resizingMode > 0.5 ? BitmapScalingMode.LowQuality : BitmapScalingMode.HighQuality);
            using (var drawingContext = drawingGroup.Open()) {
                // The rectangle is in device-independent units: 300 pixels at 192 DPI gives 150
                // units, and the 192-DPI RenderTargetBitmap turns those 150 units back into 300
                // pixels.
                var rect = new Rect(0, 0, resizedWidth * 96 / dpi, resizedHeight * 96 / dpi);
                drawingContext.DrawRectangle(Brushes.Transparent, null, rect);
                drawingContext.DrawImage(frame, rect);
            }

            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
                DrawingWriter.wro(drawingContext, drawingGroup, true);

            var renderTargetBitmap = new RenderTargetBitmap(
                resizedWidth, resizedHeight, dpi, dpi, PixelFormats.Default);

            renderTargetBitmap.Render(drawingVisual);
            // The source's color contexts are carried over to the resized frame.
            resizedFrame = BitmapFrame.Create(RenderTargetExtensions.ToBitmapSource(renderTargetBitmap), null, null, frame.ColorContexts);

        } else {
            // Without resizing, the original frame is reused only when it has no thumbnail and no
            // metadata; otherwise a copy is made that drops both but keeps the color contexts.
            resizedFrame = frame.Thumbnail is null && frame.Metadata is null
                ? frame
                : BitmapFrame.Create(frame, null, null, frame.ColorContexts);
        }

        // The output container matches the input decoder and falls back to PNG for any other
        // decoder; JPEG output gets quality level 74.
        BitmapEncoder encoder = originalDecoder switch {
            BmpBitmapDecoder => new BmpBitmapEncoder(),
            GifBitmapDecoder => new GifBitmapEncoder(),
            JpegBitmapDecoder => new JpegBitmapEncoder() { QualityLevel = 74 },
            PngBitmapDecoder => new PngBitmapEncoder(),
            TiffBitmapDecoder => new TiffBitmapEncoder(),
            WmpBitmapDecoder => new WmpBitmapEncoder(),
            _ => new PngBitmapEncoder()
        };

        encoder.Frames.Add(resizedFrame);

        var resultStream = new MemoryStream();
        encoder.Save(resultStream);

        // Both streams are rewound, so the input must be seekable and the caller receives the
        // result ready to read.
        stream.Position = 0;
        resultStream.Position = 0;

        return resultStream;
    }

    /// <summary>
    /// Feeds frames into one WPF BitmapEncoder. Each EncodeCore call adds a frame, and Dispose
    /// writes them all out; after Dispose any further EncodeCore throws through GetEncoder.
    /// </summary>
    internal sealed class FrameEncoder : TextureEncoderBase<PixelFormat> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, Guid> EncoderGuids;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormat>> PixelFormatTables;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BitmapEncoder encoder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ColorProfileStore profileStore;

        internal FrameEncoder(EncodeOptions options) : base(options) {
            CodecRuntime.osl.osr(true, true);
            // A format without an entry in EncoderGuids throws KeyNotFoundException here.
            encoder = BitmapEncoder.Create(EncoderGuids[options.gcc()]);

            // WMP output is always lossless. For TIFF, gcg() of 0 selects Zip unless the pixels
            // are BlackWhite; otherwise gcg() is cast straight to TiffCompressOption, so 0 with
            // BlackWhite gives Default.
            if (options.gcc() == ImageFormat2.Wmp)
                ((WmpBitmapEncoder)encoder).Lossless = true;
            else if (options.gcc() == ImageFormat2.Tiff)
                ((TiffBitmapEncoder)encoder).Compression =
                    options.gcg() == 0 && options.gce() != PixelFormat2.BlackWhite
                        ? TiffCompressOption.Zip
                        : (TiffCompressOption)options.gcg();
        }

        static FrameEncoder() {
            EncoderGuids = new Dictionary<ImageFormat2, Guid> {
                { ImageFormat2.Bmp, new Guid(StringResources.GetString(1104354482)) },
                { ImageFormat2.Gif, new Guid(StringResources.GetString(1104354503)) },
                { ImageFormat2.Jpeg, new Guid(StringResources.GetString(1104354365)) },
                { ImageFormat2.Png, new Guid(StringResources.GetString(1104354374)) },
                { ImageFormat2.Tiff, new Guid(StringResources.GetString(1104354411)) },
                { ImageFormat2.Wmp, new Guid(StringResources.GetString(1104354748)) }
            };

            var tables = new Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormat>>();

            var reducedTable = new BiMap<PixelFormat2, PixelFormat>();
            reducedTable.khs(PixelFormat2.Gray16, PixelFormats.Gray8, PixelConverter.Gray16ToGray8);
            reducedTable.khs(PixelFormat2.Pbgra32, PixelFormats.Bgra32, PixelConverter.Pbgra32ToBgra32);
            reducedTable.khs(PixelFormat2.Rgb48, PixelFormats.Rgb24, PixelConverter.Rgb48ToRgb24);
            // Rgba64 and Prgba64 both end up as Bgra32 through chained converters; Prgba64 is
            // unpremultiplied first.
            reducedTable.khs(PixelFormat2.Rgba64, PixelFormats.Bgra32, PixelConverter.Combine(PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            reducedTable.khs(PixelFormat2.Prgba64, PixelFormats.Bgra32, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            tables.Add(ImageFormat2.Bmp, reducedTable);

            var indexedTable = new BiMap<PixelFormat2, PixelFormat>();
            indexedTable.khs(PixelFormat2.Indexed1, PixelFormats.Bgra32, PixelConverter.Indexed1ToBgra32);
            indexedTable.khs(PixelFormat2.Indexed2, PixelFormats.Bgra32, PixelConverter.Indexed2ToBgra32);
            indexedTable.khs(PixelFormat2.Indexed4, PixelFormats.Bgra32, PixelConverter.Indexed4ToBgra32);
            indexedTable.khs(PixelFormat2.Indexed8, PixelFormats.Bgra32, PixelConverter.Indexed8ToBgra32);
            tables.Add(ImageFormat2.Wmp, indexedTable);

            var nativeTable = new BiMap<PixelFormat2, PixelFormat>();
            nativeTable.khs(PixelFormat2.BlackWhite, PixelFormats.BlackWhite);
            nativeTable.khs(PixelFormat2.Gray2, PixelFormats.Gray2);
            nativeTable.khs(PixelFormat2.Gray4, PixelFormats.Gray4);
            nativeTable.khs(PixelFormat2.Gray8, PixelFormats.Gray8);
            nativeTable.khs(PixelFormat2.Gray16, PixelFormats.Gray16);
            nativeTable.khs(PixelFormat2.Indexed1, PixelFormats.Indexed1);
            nativeTable.khs(PixelFormat2.Indexed2, PixelFormats.Indexed2);
            nativeTable.khs(PixelFormat2.Indexed4, PixelFormats.Indexed4);
            nativeTable.khs(PixelFormat2.Indexed8, PixelFormats.Indexed8);
            nativeTable.khs(PixelFormat2.Rgb24, PixelFormats.Rgb24);
            nativeTable.khs(PixelFormat2.Bgra32, PixelFormats.Bgra32);
            nativeTable.khs(PixelFormat2.Pbgra32, PixelFormats.Pbgra32);
            nativeTable.khs(PixelFormat2.Rgb48, PixelFormats.Rgb48);
            nativeTable.khs(PixelFormat2.Rgba64, PixelFormats.Rgba64);
            nativeTable.khs(PixelFormat2.Prgba64, PixelFormats.Prgba64);
            nativeTable.khs(PixelFormat2.Cmyk32, PixelFormats.Cmyk32);
            tables.Add(ImageFormat2.Unknown, nativeTable);

            PixelFormatTables = tables;
        }

        private BitmapEncoder GetEncoder() =>
            encoder ?? throw new ObjectDisposedException(StringResources.GetString(1104353986));

        protected override IDictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormat>> GetEncodingTables() => PixelFormatTables;

        protected override int GetEntryLength(PixelFormat pixelFormat) =>
            pixelFormat.BitsPerPixel;

        /// <summary>
        /// Wraps the pinned pixel segment in a BitmapSource, using a stride from amor for the
        /// source bit depth and 96 for any NaN DPI, then converts to the render format when it
        /// differs.
        /// </summary>
        protected override void EncodeCore(RasterImage image, ArraySegment<byte> segment, PixelFormat sourcePixelFormat,
            PixelFormat renderPixelFormat, PixelFormat2 imageFormat) {
            BitmapSource bitmapSource;
            var width = image.Width();
            var height = image.__n0eeaa02d111b4e8164b8bcec();
            var stride = ImageMath.amor(sourcePixelFormat.BitsPerPixel, width);
            var size = stride * height;

            // The array stays pinned only while BitmapSource.Create runs.
            using (PinnedBuffer.PinArray(segment.Array, segment.Offset, out nint pointer)) {
                bitmapSource = BitmapSource.Create(
                    width,
                    height,
                    double.IsNaN(image.DpiX()) ? 96 : image.DpiX(),
                    double.IsNaN(image.DpiY()) ? 96 : image.DpiY(),
                    sourcePixelFormat,
                    ToPalette(image.GetPalette()),
                    pointer,
                    size,
                    stride);
            }

            if (renderPixelFormat != sourcePixelFormat)
                bitmapSource = new FormatConvertedBitmap(bitmapSource, renderPixelFormat, null, 0);

            // Counted before the Add below, so only the first frame receives the global metadata
            // settings.
            var isFirstFrame = GetEncoder().Frames.Count == 0;

            GetEncoder().Frames.Add(BitmapFrame.Create(
                bitmapSource,
                null,
                BuildMetadata(image, isFirstFrame),
                GetColorContexts(image.GetPixelData())));
        }

        /// <summary>
        /// The save happens at most once: the encoder is nulled afterwards, so a second Dispose
        /// skips it. The profile store is released only after Save has run.
        /// </summary>
        public override void Dispose() {
            if (encoder is not null) {
                encoder.Save(khw());
                encoder = null;

                if (profileStore is not null) {
                    profileStore.Dispose();
                    profileStore = null;
                }
            }

            base.Dispose();
        }

        /// <summary>
        /// A null palette stays null; otherwise every entry is converted by its explicit cast to
        /// Color.
        /// </summary>
        private static BitmapPalette ToPalette(PaletteEntry[] palette) {
            if (palette is null)
                return null;

            return new BitmapPalette(Array.ConvertAll(palette, static entry => (Color)entry));
        }

        /// <summary>
        /// Returns null unless gcm() is set, and for every container except GIF. Global settings
        /// (aovw) go only to the first frame, and with neither those settings nor frame metadata
        /// there is nothing to build.
        /// </summary>
        private BitmapMetadata BuildMetadata(RasterImage image, bool isFirstFrame) {
            if (!khv().gcm())
                return null;

            var settings = isFirstFrame ? khv().aovw : null;
            var frameMetadata = image.Source;

            if (frameMetadata is null && settings is null)
                return null;

            return khx() == ImageFormat2.Gif
                ? BuildGifMetadata(image, settings?.ColorProfile(), frameMetadata?.idr())
                : null;
        }

        /// <summary>
        /// Builds a GIF metadata tree: the color table adds an application extension and a screen
        /// descriptor at the root, while frame control adds an image descriptor and a graphic
        /// control extension.
        /// </summary>
        private static BitmapMetadata BuildGifMetadata(RasterImage image, ColorTable colorTable, GifFrameControl frameControl) {
            var rootMetadata = new BitmapMetadata(StringResources.GetString(1104318696));

            if (colorTable is not null) {
                var applicationExtensionMetadata = new BitmapMetadata(StringResources.GetString(1104354043));
                var screenDescriptorMetadata = new BitmapMetadata(StringResources.GetString(1104354030));
                rootMetadata.SetQuery(StringResources.GetString(1104354576), screenDescriptorMetadata);
                rootMetadata.SetQuery(StringResources.GetString(1104354814), applicationExtensionMetadata);

                applicationExtensionMetadata.SetQuery(StringResources.GetString(1104353817), new byte[] { 78, 69, 84, 83, 67, 65, 80, 69, 50, 46, 48 });
                // rjq() is written little-endian as two bytes, so 300 becomes 44 and then 1.
                applicationExtensionMetadata.SetQuery(StringResources.GetString(1104354796), new byte[] { 3, 1, (byte)colorTable.rjq(), (byte)(colorTable.rjq() >> 8) });

                screenDescriptorMetadata.SetQuery(StringResources.GetString(1104353802), new byte[] { 71, 73, 70, 56, 57, 97 });
                screenDescriptorMetadata.SetQuery(StringResources.GetString(1104354562), colorTable.rjs() == ColorTableScope.Global);
                screenDescriptorMetadata.SetQuery(StringResources.GetString(1104354598), colorTable.rjw());
                screenDescriptorMetadata.SetQuery(StringResources.GetString(1104353829), (ushort)image.Width());
                screenDescriptorMetadata.SetQuery(StringResources.GetString(1104353832), (ushort)image.__n0eeaa02d111b4e8164b8bcec());
            }

            if (frameControl is not null) {
                var imageDescriptorMetadata = new BitmapMetadata(StringResources.GetString(1104353886));
                var graphicControlExtensionMetadata = new BitmapMetadata(StringResources.GetString(1104353868));
                rootMetadata.SetQuery(StringResources.GetString(1104354650), imageDescriptorMetadata);
                rootMetadata.SetQuery(StringResources.GetString(1104354656), graphicControlExtensionMetadata);

                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104354635), frameControl.GetMaxWidth());
                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104354687), frameControl.GetMaxHeight());
                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104353829), (ushort)image.Width());
                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104353832), (ushort)image.__n0eeaa02d111b4e8164b8bcec());
                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104353917), true);
                imageDescriptorMetadata.SetQuery(StringResources.GetString(1104354198), (byte)7);

                graphicControlExtensionMetadata.SetQuery(StringResources.GetString(1104353936), (byte)(int)frameControl.GetPolicy());
                graphicControlExtensionMetadata.SetQuery(StringResources.GetString(1104353920), frameControl.GetIsEnabled());
                // GIF delays count hundredths of a second; 250 ms gives 25, and truncation turns
                // 255 ms into 25 as well.
                graphicControlExtensionMetadata.SetQuery(StringResources.GetString(1104353976), (ushort)(frameControl.GetTimeout().TotalMilliseconds / 10));
                graphicControlExtensionMetadata.SetQuery(StringResources.GetString(1104353967), frameControl.GetLevel());
            }

            return rootMetadata;
        }

        /// <summary>
        /// A null profile gives null. Otherwise the store is created on first use, identical
        /// profiles share one ColorContext, and a profile that failed to load gives null again.
        /// </summary>
        private ReadOnlyCollection<ColorContext> GetColorContexts(byte[] colorProfile) {
            if (colorProfile is null)
                return null;

            if (profileStore is null)
                profileStore = new ColorProfileStore();

            var colorContext = profileStore.GetOrAddProfile(colorProfile);

            if (colorContext == null)
                return null;

            return Array.AsReadOnly(new[] { colorContext });
        }
    }

    /// <summary>
    /// Each instance opens its own in-memory package and registers it in PackageStore under a name
    /// made unique by a static counter; Interlocked keeps names distinct across threads. Profiles
    /// are written as parts so ColorContext can load them by pack URI.
    /// </summary>
    internal sealed class ColorProfileStore : IDisposable {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static int packageCounter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Uri packageUri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Uri baseUri;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly MemoryStream memoryStream;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Package package;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int filesCounter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<byte[], ColorContext> colorContexts = new(ByteArrayComparer.Instance);

        internal ColorProfileStore() {
            var packageName = StringResources.GetString(1104354187) +
                Interlocked.Increment(ref packageCounter).ToString(CultureInfo.InvariantCulture) +
                StringResources.GetString(1104285408);

            packageUri = new Uri(packageName);
            baseUri = UriHelper.CreatePackageUri(packageName);
            memoryStream = new MemoryStream();
            package = Package.Open(memoryStream, FileMode.Create);
            PackageStore.AddPackage(packageUri, package);
        }

        internal Uri GetBaseUri() => baseUri;

        /// <summary>
        /// On a miss a new part name is built from filesCounter (1 for the first profile) and the
        /// bytes are written only if that part is missing. A ColorContext that fails to load is
        /// cached as null, so the same profile is not tried again.
        /// </summary>
        public ColorContext GetOrAddProfile(byte[] data) {
            if (!colorContexts.TryGetValue(data, out ColorContext colorContext)) {
                var relativeUriString = StringResources.GetString(1104354209) +
                    Interlocked.Increment(ref filesCounter).ToString() +
                    StringResources.GetString(1104354269);
                var relativeUri = new Uri(relativeUriString, UriKind.Relative);

                if (!package.PartExists(relativeUri)) {
                    using var stream = package.CreatePart(relativeUri, StringResources.GetString(1104354246)).GetStream();
                    StreamExtensions2.WriteBytes(stream, data);
                }

                try {
                    colorContext = new ColorContext(new Uri(UriHelper.CombineUriString(GetBaseUri(), relativeUriString, null)));
                } catch {
                    colorContext = null;
                }

                colorContexts.Add(data, colorContext);
            }

            return colorContext;
        }

        /// <summary>
        /// CanWrite turns false once the stream is closed, so a second Dispose does nothing.
        /// </summary>
        public void Dispose() {
            if (memoryStream.CanWrite) {
                PackageStore.RemovePackage(packageUri);
                package.Close();
                memoryStream.Close();
            }
        }

        /// <summary>
        /// Compares arrays by content; both equality and hashing visit every byte, so cost grows
        /// with profile size.
        /// </summary>
        internal sealed class ByteArrayComparer : IEqualityComparer<byte[]> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static readonly ByteArrayComparer Instance = new();

            public bool Equals(byte[] x, byte[] y) {
                if (x.Length != y.Length)
                    return false;

                for (var i = 0; i < x.Length; i++) {
                    if (x[i] != y[i])
                        return false;
                }

                return true;
            }

            public int GetHashCode(byte[] obj) {
                var hashCode = new HashCode();

                for (var i = 0; i < obj.Length; i++) {
                    hashCode.Add(obj[i]);
                }

                return hashCode.ToHashCode();
            }
        }
    }

    /// <summary>
    /// Returning false aborts rendering and leaves the frame unchanged.
    /// </summary>
    private delegate bool DrawCallback(DrawingContext drawingContext, BitmapSource source);
}
