/*
 * Adapts System.Drawing (GDI+) to the CodecBase2 codec interface: it decodes streams into
 * GdiFrameReader, re-encodes resized copies of streams, and edits frames. Frame edits go through
 * ApplyBitmapFilter, which takes a frame's bitmap, runs a filter that may hand back a new bitmap,
 * and stores the outcome on the frame. DrawWithCompositor turns drawing callbacks into such a
 * filter by painting onto a fresh 32-bit ARGB canvas. Each small handler class holds the request
 * for one operation and exposes a method that matches one of the two delegates. Encoding goes
 * through MultiFrameEncoder: its static tables pick a GDI+ pixel format and converter chain per
 * container, its first EncodeCore call keeps the bitmap that later frames are appended to, and
 * Dispose writes that bitmap out.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

internal sealed partial class BitmapCodec : CodecBase2 {
    /// <summary>
    /// Drawing step run by ResizeDrawHandler on the Graphics of the new target bitmap; bounds
    /// covers the whole target, and the returned flag becomes the result of the whole edit.
    /// </summary>
    private delegate bool DrawAction(Graphics graphics, Bitmap source, Bitmap target, Rectangle bounds);

    /// <summary>
    /// Filter run by ApplyBitmapFilter: result may be source itself, edited in place, or a new
    /// bitmap, in which case ApplyBitmapFilter disposes source.
    /// </summary>
    private delegate bool BitmapFilter(Bitmap source, out Bitmap result);

    public BitmapCodec() { }

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly bool IsWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Gray16Upscale = new Gray16Upscaler();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Gray16Downscale = new Gray16Downscaler();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Rgb48Upscale = new Rgb48Upscaler();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Rgb48Downscale = new Rgb48Downscaler();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Rgba64Upscale = new Rgba64Upscaler();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    internal static readonly PixelConverter Rgba64Downscale = new Rgba64Downscaler();

    public override string GetMimeType( ) {
        return StringResources.GetString(1104347861);
    }

    public override string GetFileExtension( ) {
        return StringResources.GetString(1104347840);
    }

    /// <summary>
    /// Opens the bitmap with useIcm off and passes the stream along with it, since GDI+ may read
    /// from the stream for as long as the bitmap lives.
    /// </summary>
    public override ImageReader DecodeStream(Stream stream) {
        Bitmap bitmap = new Bitmap(stream, false);
        return new GdiFrameReader(stream, GdiFrameReader.DetectFormat(bitmap), bitmap);
    }

    public override bool SupportsFormat(ImageFormat2 format) {
        // A format counts as supported when MultiFrameEncoder's static constructor found a GDI+
        // encoder for it.
        return MultiFrameEncoder.Encoders.ContainsKey(format);
    }

    public override ImageEncoder2 CreateEncoder(EncodeOptions options) {
        return new MultiFrameEncoder(options);
    }

    /// <summary>
    /// Opens the bitmap with useIcm on, unlike DecodeStream, and re-encodes it in its own RawFormat
    /// through ResizeBitmapToStream; the bitmap is disposed here because the result is a separate
    /// MemoryStream.
    /// </summary>
    public override Stream ResizeStream(Stream stream, double targetWidth, double targetHeight, double resolution) {
        Bitmap bitmap = new Bitmap(stream, true);

        try {
            // Rewinds the input so that, if the caller gets the original stream back, it reads
            // from the start.
            stream.Position = 0;
            return ResizeBitmapToStream(bitmap, targetWidth, targetHeight, resolution, null) ?? stream;
        }
        finally { bitmap.Dispose(); }
    }

    /// <summary>
    /// Resizes when khe asks for it, otherwise re-encodes source unchanged, and returns a
    /// MemoryStream positioned at 0. Only a bitmap created here is disposed; source stays owned by
    /// the caller.
    /// </summary>
    private static MemoryStream ResizeBitmapToStream(Bitmap source, double targetWidth, double targetHeight, double resolution, ImageFormat format) {
        Bitmap result = null;

        try {
            // khe decides from the source size, the requested size and the resolution; when it
            // returns true, width, height and scale describe the new bitmap.
            if (khe(source.Width, source.Height, targetWidth, targetHeight, resolution, out var width, out var height, out var scale)) {
                result = new(width, height, PixelFormat.Format32bppArgb);

                var dpi = (float)resolution;
                result.SetResolution(dpi, dpi);

                using (var graphics = Graphics.FromImage(result)) {
                    // Strong reductions get the higher-quality filter: scale 0.75 uses Bilinear,
                    // while scale 0.25 uses HighQualityBilinear.
                    graphics.InterpolationMode = scale > 0.5 ? InterpolationMode.Bilinear : InterpolationMode.HighQualityBilinear;
                    // Starts the canvas fully transparent so transparent source pixels keep their
                    // transparency in the 32-bit ARGB result.
                    graphics.Clear(Color.Transparent);
                    graphics.DrawImage(source, 0, 0, width, height);
                }
            }
            else { result = source; }

            // Initial capacity of four bytes per pixel is only a size hint; the stream grows if
            // the encoded data is larger.
            var output = new MemoryStream(width * height * 4);

            // With no format given, the image is written in the container it was read from.
            format ??= source.RawFormat;
            // JPEG output goes through the GDI+ JPEG encoder with quality 75; every other format
            // uses the default encoder settings for that format.
            if (format.Equals(ImageFormat.Jpeg)) {
                using (var parameters = new EncoderParameters(1)) {
                    parameters.Param[0] = new(Encoder.Quality, 75L);

                    result.Save(output, MultiFrameEncoder.Encoders[ImageFormat2.Jpeg], parameters);
                }
            }
            else { result.Save(output, format); }

            output.Position = 0;
            return output;
        }
        finally {
            // Disposes only a bitmap made here; when no resize took place result is source, which
            // belongs to the caller.
            if (result != null && result != source) { result.Dispose(); }
        }
    }

    /// <summary>
    /// Wraps action in a ResizeDrawHandler so that it draws on a new width × height ARGB canvas;
    /// drawSource decides whether the old bitmap is painted on first.
    /// </summary>
    private static bool DrawWithCompositor(FrameHolder holder, bool drawSource, int width, int height, DrawAction action) {
        var handler = new ResizeDrawHandler { TargetWidth = width, TargetHeight = height, DrawSource = drawSource, Callback = action };
        return ApplyBitmapFilter(holder, handler.Draw);
    }

    private static bool ApplyBitmapFilter(FrameHolder holder, BitmapFilter filter) {
        // Returns false without running the filter when the holder yields no frame.
        if (!holder.__n655209e490d61c3fa101ede1(out Frame frame)) { return false; }

        var source = frame.vzg();
        Bitmap result;

        var success = filter(source, out result);

        // A new bitmap replaces the old one: if its pixel format differs, the frame is told it now
        // holds Bgra32, and the old bitmap is disposed before the new one is stored.
        if (source != result) {
            if (source.PixelFormat != result.PixelFormat) { frame.gdf(PixelFormat2.Bgra32); }
            source.Dispose();
        }

        // The filter's bitmap is stored even when it reports failure, so the frame always holds a
        // live bitmap afterwards.
        frame.vzh(result);

        return success;
    }

    private static Color ToColor(PaletteEntry entry) {
        // An entry that sku cannot split into channels becomes Magenta, the same key colour
        // FillOperationHandler later makes transparent.
        if (!entry.sku(out var alpha, out var red, out var green, out var blue)) { return Color.Magenta; }

        return Color.FromArgb(alpha, red, green, blue);
    }

    private static SolidBrush ToBrush(PaletteEntry entry) {
        return new(ToColor(entry));
    }

    /// <summary>
    /// Copies the polygon points into GDI+ PointF values for FillPolygon.
    /// </summary>
    private static PointF[] ToPointFs(IList<System.Numerics.Vector2> points) {
        return points.Select(point => new PointF(point.X, point.Y)).ToArray();
    }

    /// <summary>
    /// When pbt() is 0 the request must pass format checks: GIF is refused, the container needs a
    /// GDI+ decoder, and a nonzero aoll() must appear in that container's pixel-format table. Any
    /// other pbt() value skips these checks.
    /// </summary>
    public override bool TryDecode(DecodeRequest request, out ImageReader reader) {
        if (request.pbt() == 0) {
            reader = null;

            if (request.aoln() == ImageFormat2.Gif) { return false; }

            if (!MultiFrameEncoder.Decoders.TryGetValue(request.aoln(), out var decoder) || request.aoll() != 0 && (!MultiFrameEncoder.PixelFormats.TryGetValue(request.aoln(), out var formats) || !formats.TryGetValue(request.aoll(), out var payload))) { return false; }
        }

        // Decodes the request's stream through DecodeStream once the checks pass or are skipped.
        reader = DecodeStream(request.aolp());
        return true;
    }

    /// <summary>
    /// Refuses GIF and TIFF when pbt() is 0, and refuses several frames for any container other
    /// than GIF and TIFF. So with pbt() at 0, multi-frame output is never accepted.
    /// </summary>
    public override bool CanEncode(EncodeOptions options) {
        if (options.pbt() == 0) {
            switch (options.gcc()) {
            case ImageFormat2.Gif:
                return false;
            case ImageFormat2.Tiff:
                return false;
            }
        }

        // For example, two frames to PNG are refused, while two frames to TIFF pass when pbt() is
        // nonzero.
        if (options.aovv?.Count > 1 && options.gcc() != ImageFormat2.Gif && options.gcc() != ImageFormat2.Tiff) { return false; }

        // khf runs only on the accepting path, after every refusal check.
        khf(options);
        return true;
    }

    /// <summary>
    /// Crops through ApplyBitmapFilter; the cropped clone replaces the frame's bitmap.
    /// </summary>
    public override bool CropImage(CropOperation operation) {
        var handler = new CropHandler { CropRegion = operation };
        return ApplyBitmapFilter(handler.CropRegion.pli(), handler.CropClone);
    }

    /// <summary>
    /// Canvas keeps the frame's own size and has the source drawn first, so the polygons are cut
    /// out of the existing picture.
    /// </summary>
    public override bool FillPolygons(ClipSource source) {
        var handler = new FillOperationHandler { Frame = source };

        return DrawWithCompositor(handler.Frame.aolt(), true, handler.Frame.aolt().__na594f07bb22a6f8f415d0cda().Width(), handler.Frame.aolt().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), handler.FillPolygons);
    }

    /// <summary>
    /// Canvas keeps the frame's size but the source is not pre-drawn; DrawLayers paints it unscaled
    /// itself before the layers.
    /// </summary>
    public override bool ComposeLayers(ShapeBuffer shapes) {
        var handler = new LayerComposer { Shapes = shapes };

        return DrawWithCompositor(handler.Shapes.Source(), false, handler.Shapes.Source().__na594f07bb22a6f8f415d0cda().Width(), handler.Shapes.Source().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), handler.DrawLayers);
    }

    /// <summary>
    /// Replaces the frame's bitmap with a resized copy in the same pixel format.
    /// </summary>
    public override bool ResizeImage(ResizeOperation operation) {
        var handler = new ResizeHandler { Operation = operation };
        return ApplyBitmapFilter(handler.Operation.antm(), handler.CloneResized);
    }

    /// <summary>
    /// Rotates or flips the frame's bitmap in place.
    /// </summary>
    public override bool RotateFlipImage(OrientationRequest request) {
        var handler = new RotateHandler { Request = request };
        return ApplyBitmapFilter(handler.Request.acwm(), handler.Rotate);
    }

    /// <summary>
    /// Canvas is not pre-drawn; ApplyColorMatrix paints the source through the matrix onto it.
    /// </summary>
    public override bool __nffca6a870cc8aac81cd00c27(ColorMatrixSource source) {
        var handler = new ColorMatrixHandler { Filter = source };

        return DrawWithCompositor(handler.Filter.amjn(), false, handler.Filter.amjn().__na594f07bb22a6f8f415d0cda().Width(), handler.Filter.amjn().__na594f07bb22a6f8f415d0cda().__n0eeaa02d111b4e8164b8bcec(), handler.ApplyColorMatrix);
    }

    /// <summary>
    /// Scales three little-endian 16-bit channels per pixel (6 bytes) in place by the factor below,
    /// rounding to nearest. For example, 65535 × 0.12500190… + 0.5 gives 8192.5, stored as 8192,
    /// and 8 gives 1.
    /// </summary>
    private sealed class Rgb48Downscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 48;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                // Each channel is read low byte first and written back in the same order.
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 0.1250019073777371 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) * 0.1250019073777371 + .5);
                buffer[offset + 2] = (byte)value;
                buffer[offset + 3] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) * 0.1250019073777371 + .5);
                buffer[offset + 4] = (byte)value;
                buffer[offset + 5] = (byte)(value >> 8);

                pixel++;
                offset += 6;
            }
        }
    }

    /// <summary>
    /// Same in-place scaling for four 16-bit channels (8 bytes per pixel), this time upward. For
    /// example, 8192 × 7.9998779296875 = 65535, plus 0.5, truncates to 65535, and 1 becomes 8.
    /// </summary>
    private sealed class Rgba64Upscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 64;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 7.9998779296875 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) * 7.9998779296875 + .5);
                buffer[offset + 2] = (byte)value;
                buffer[offset + 3] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) * 7.9998779296875 + .5);
                buffer[offset + 4] = (byte)value;
                buffer[offset + 5] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 7] << 8 | buffer[offset + 6]) * 7.9998779296875 + .5);
                buffer[offset + 6] = (byte)value;
                buffer[offset + 7] = (byte)(value >> 8);

                pixel++;
                offset += 8;
            }
        }
    }

    /// <summary>
    /// Punches the given polygons out of the canvas as transparent areas.
    /// </summary>
    private sealed class FillOperationHandler {
        public ClipSource Frame;

        internal bool FillPolygons(Graphics graphics, Bitmap source, Bitmap target, Rectangle bounds) {
            var transparent = Color.Magenta;

            // Polygons are filled with Magenta as a key colour; the cast through PaletteEntry and
            // ToColor yields Magenta either way.
            using (var brush = ToBrush((PaletteEntry)transparent)) {
                foreach (IList<System.Numerics.Vector2> polygon in Frame.aolv()) {
                    var points = ToPointFs(polygon);
                    graphics.FillPolygon(brush, points);
                }

                // Turns every Magenta pixel transparent, including any that were Magenta in the
                // source picture before the fill.
                target.MakeTransparent(transparent);

                return true;
            }
        }
    }

    /// <summary>
    /// Single-channel 16-bit version of the upscaler (2 bytes per pixel); it is also the only
    /// converter here that overrides OutputFormat.
    /// </summary>
    private sealed class Gray16Upscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 16;
        }

        public override PixelFormat2 OutputFormat( ) {
            return PixelFormat2.Gray16;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 7.9998779296875 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                pixel++;
                offset += 2;
            }
        }
    }

    /// <summary>
    /// Upscaling counterpart of Rgb48Downscaler: three channels, 6 bytes per pixel, same factor as
    /// Rgba64Upscaler.
    /// </summary>
    private sealed class Rgb48Upscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 48;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 7.9998779296875 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) * 7.9998779296875 + .5);
                buffer[offset + 2] = (byte)value;
                buffer[offset + 3] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) * 7.9998779296875 + .5);
                buffer[offset + 4] = (byte)value;
                buffer[offset + 5] = (byte)(value >> 8);

                pixel++;
                offset += 6;
            }
        }
    }

    /// <summary>
    /// Resizes to antq() × anto() (width × height) while keeping the source's pixel format, so
    /// ApplyBitmapFilter has no format change to record.
    /// </summary>
    private sealed class ResizeHandler {
        public ResizeOperation Operation;

        internal bool CloneResized(Bitmap source, out Bitmap result) {
            // The Bitmap(Image, width, height) constructor redraws into its own pixel format,
            // which can differ from the source's.
            var resized = new Bitmap(source, Operation.antq(), Operation.anto());

            if (resized.PixelFormat == source.PixelFormat) {
                result = resized;
                return true;
            }

            // The intermediate bitmap is disposed once Clone has produced a copy in the source's
            // format.
            using (resized) {
                var bounds = new Rectangle(0, 0, Operation.antq(), Operation.anto());
                result = (Bitmap)resized.Clone(bounds, source.PixelFormat);

                return true;
            }
        }
    }

    /// <summary>
    /// Paints the source through a colour matrix taken from amjp().
    /// </summary>
    private sealed class ColorMatrixHandler {
        public ColorMatrixSource Filter;

        internal bool ApplyColorMatrix(Graphics graphics, Bitmap source, Bitmap target, Rectangle bounds) {
            int row, column;

            var values = Filter.amjp();

            var matrix = new ColorMatrix();

            // Copies the first four columns of all five rows; column 4 keeps the values of a new
            // ColorMatrix, which is the identity.
            for (row = 0; row < 5; row++) {
                for (column = 0; column < 4; column++) { matrix[row, column] = values[row, column]; }
            }

            // Sets the bottom-right cell to 1 so the matrix stays affine.
            matrix[4, 4] = 1;

            using (var attributes = new ImageAttributes()) {
                attributes.SetColorMatrix(matrix);

                // Draws pixel for pixel at the origin; the canvas from ResizeDrawHandler has the
                // frame's size, so nothing is scaled.
                graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);

                return true;
            }
        }
    }

    /// <summary>
    /// Paints the source, then every layer of the shape buffer on top, each at its own size.
    /// </summary>
    private sealed class LayerComposer {
        public ShapeBuffer Shapes;

        internal bool DrawLayers(Graphics graphics, Bitmap source, Bitmap target, Rectangle bounds) {
            graphics.DrawImage(source, 0, 0, source.Width, source.Height);

            foreach (var segment in Shapes.Segments()) {
                // Stops with false at the first segment whose frame is unavailable; layers drawn
                // before it stay on the canvas.
                if (!segment.typeface.__n655209e490d61c3fa101ede1(out Frame layer)) { return false; }

                // Each layer is drawn at the point (start, length) with its own width and height.
                graphics.DrawImage(layer.vzg(), segment.start, segment.length, layer.Width(), layer.__n0eeaa02d111b4e8164b8bcec());
            }

            return true;
        }
    }

    /// <summary>
    /// Downscaling counterpart of Rgba64Upscaler: four channels, 8 bytes per pixel.
    /// </summary>
    private sealed class Rgba64Downscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 64;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 0.1250019073777371 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 3] << 8 | buffer[offset + 2]) * 0.1250019073777371 + .5);
                buffer[offset + 2] = (byte)value;
                buffer[offset + 3] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 5] << 8 | buffer[offset + 4]) * 0.1250019073777371 + .5);
                buffer[offset + 4] = (byte)value;
                buffer[offset + 5] = (byte)(value >> 8);

                value = (ushort)((buffer[offset + 7] << 8 | buffer[offset + 6]) * 0.1250019073777371 + .5);
                buffer[offset + 6] = (byte)value;
                buffer[offset + 7] = (byte)(value >> 8);

                pixel++;
                offset += 8;
            }
        }
    }

    /// <summary>
    /// Replaces the frame's bitmap with a copy of one rectangle, in the same pixel format.
    /// </summary>
    private sealed class CropHandler {
        public CropOperation CropRegion;

        internal bool CropClone(Bitmap source, out Bitmap result) {
            // Rectangle arguments are x, y, width and height, read from plk, plm, plo and plq.
            var bounds = new Rectangle(CropRegion.plk(), CropRegion.plm(), CropRegion.plo(), CropRegion.plq());
            result = source.Clone(bounds, source.PixelFormat);
            return true;
        }
    }

    /// <summary>
    /// Maps the requested orientation onto the matching GDI+ RotateFlipType.
    /// </summary>
    private sealed class RotateHandler {
        public OrientationRequest Request;

        internal bool Rotate(Bitmap source, out Bitmap result) {
            var image = source;

            // Only the eight listed orientations are mapped; any other value throws
            // NotSupportedException.
            var rotateFlip = Request.acwo() switch {
                Orientation.RotateNoneFlipNone => RotateFlipType.RotateNoneFlipNone,
                Orientation.RotateNoneFlipX => RotateFlipType.RotateNoneFlipX,
                Orientation.RotateNoneFlipXY => RotateFlipType.RotateNoneFlipXY,
                Orientation.RotateNoneFlipY => RotateFlipType.RotateNoneFlipY,
                Orientation.Rotate90FlipX => RotateFlipType.Rotate90FlipX,
                Orientation.Rotate90FlipNone => RotateFlipType.Rotate90FlipNone,
                Orientation.Rotate90FlipY => RotateFlipType.Rotate90FlipY,
                Orientation.Rotate90FlipXY => RotateFlipType.Rotate90FlipXY,
                _ => throw new NotSupportedException()
            };
            // RotateFlip changes the bitmap itself, and the 90-degree cases swap its width and
            // height.
            image.RotateFlip(rotateFlip);

            // Returns the same instance, so ApplyBitmapFilter neither disposes it nor records a
            // format change.
            result = source;
            return true;
        }
    }

    /// <summary>
    /// Single-channel 16-bit version of the downscaler (2 bytes per pixel).
    /// </summary>
    private sealed class Gray16Downscaler : PixelConverter {
        protected override int GetBitsPerPixel( ) {
            return 16;
        }

        public override void Convert(byte[] buffer, int offset, int width, int height) {
            int pixel = 0, count = width * height;

            while (pixel < count) {
                var value = (ushort)((buffer[offset + 1] << 8 | buffer[offset]) * 0.1250019073777371 + .5);
                buffer[offset] = (byte)value;
                buffer[offset + 1] = (byte)(value >> 8);

                pixel++;
                offset += 2;
            }
        }
    }

    /// <summary>
    /// Writes frames through GDI+. The first EncodeCore call builds the bitmap that all output goes
    /// through: its metadata is written at once, and with several frames the multi-frame save
    /// begins. Later calls append pages or time frames. Dispose flushes a multi-frame save or, for
    /// one frame, does the only Save, so the output stream is complete only after Dispose.
    /// </summary>
    internal sealed class MultiFrameEncoder : TextureEncoderBase<PixelFormat> {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, ImageCodecInfo> Encoders;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, ImageCodecInfo> Decoders;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly Dictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormat>> PixelFormats;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Bitmap image;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private Dictionary<Color, int> colorCache;

        internal MultiFrameEncoder(EncodeOptions options)
            : base(options) {
            if (khv().aovw?.ColorProfile()?.aozr != null) { colorCache = new(); }
        }

        static MultiFrameEncoder() {
            // Every installed codec's FormatID must be a key of GdiFrameReader.adam and map to a
            // distinct format; otherwise the static constructor throws.
            Encoders = ImageCodecInfo.GetImageEncoders().ToDictionary(codec => GdiFrameReader.adam[codec.FormatID]);
            Decoders = ImageCodecInfo.GetImageDecoders().ToDictionary(codec => GdiFrameReader.adam[codec.FormatID]);

            // PNG maps only premultiplied and 64-bit sources, converting them to 32-bit ARGB.
            var pngFormats = new BiMap<PixelFormat2, PixelFormat>();
            pngFormats.khs(PixelFormat2.Pbgra32, PixelFormat.Format32bppArgb, PixelConverter.Pbgra32ToBgra32);
            pngFormats.khs(PixelFormat2.Rgba64, PixelFormat.Format32bppArgb, PixelConverter.Combine(PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            pngFormats.khs(PixelFormat2.Prgba64, PixelFormat.Format32bppArgb, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));

            var bmpFormats = new BiMap<PixelFormat2, PixelFormat>();
            bmpFormats.khs(PixelFormat2.Pbgra32, PixelFormat.Format32bppArgb, PixelConverter.Pbgra32ToBgra32);

            var tiffFormats = new BiMap<PixelFormat2, PixelFormat>();
            tiffFormats.khs(PixelFormat2.Rgb48, PixelFormat.Format24bppRgb, PixelConverter.Combine(PixelConverter.Rgb48ToRgb24, PixelConverter.Rgb24Swap));
            tiffFormats.khs(PixelFormat2.Rgba64, PixelFormat.Format32bppArgb, PixelConverter.Combine(PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));
            tiffFormats.khs(PixelFormat2.Prgba64, PixelFormat.Format32bppArgb, PixelConverter.Combine(PixelConverter.Prgba64Unpremultiply, PixelConverter.neg, PixelConverter.Bgra32RedBlueSwap));

            var gifFormats = new BiMap<PixelFormat2, PixelFormat>();
            gifFormats.khs(PixelFormat2.Indexed1, PixelFormat.Format32bppArgb, PixelConverter.Indexed1ToBgra32);

            // The JPEG table is the broadest: indexed and grey sources keep or widen to GDI+
            // indexed formats, 8-bit channels map directly, and 16-bit channels pass through the
            // listed converters, including the Downscale instances.
            var jpegFormats = new BiMap<PixelFormat2, PixelFormat>();
            jpegFormats.khs(PixelFormat2.BlackWhite, PixelFormat.Format1bppIndexed);
            jpegFormats.khs(PixelFormat2.Gray2, PixelFormat.Format4bppIndexed, PixelConverter.Gray2ToGray4);
            jpegFormats.khs(PixelFormat2.Gray4, PixelFormat.Format4bppIndexed);
            jpegFormats.khs(PixelFormat2.Gray8, PixelFormat.Format24bppRgb, PixelConverter.Combine(PixelConverter.Gray8ToBgra32, PixelConverter.Bgra32ToRgb24));
            jpegFormats.khs(PixelFormat2.Gray16, PixelFormat.Format24bppRgb, PixelConverter.Combine(PixelConverter.Gray16ToGray8, PixelConverter.Gray8ToBgra32, PixelConverter.Bgra32ToRgb24));
            jpegFormats.khs(PixelFormat2.Indexed1, PixelFormat.Format1bppIndexed);
            jpegFormats.khs(PixelFormat2.Indexed2, PixelFormat.Format4bppIndexed, PixelConverter.Indexed2ToIndexed4);
            jpegFormats.khs(PixelFormat2.Indexed4, PixelFormat.Format4bppIndexed);
            jpegFormats.khs(PixelFormat2.Indexed8, PixelFormat.Format32bppArgb, PixelConverter.Indexed8ToBgra32);
            jpegFormats.khs(PixelFormat2.Rgb24, PixelFormat.Format24bppRgb, PixelConverter.Rgb24Swap);
            jpegFormats.khs(PixelFormat2.Bgra32, PixelFormat.Format32bppArgb);
            jpegFormats.khs(PixelFormat2.Pbgra32, PixelFormat.Format32bppPArgb);
            jpegFormats.khs(PixelFormat2.Rgb48, PixelFormat.Format48bppRgb, PixelConverter.Combine(PixelConverter.Rgb48SrgbToLinear, Rgb48Downscale, PixelConverter.Rgb48ChannelSwap));
            jpegFormats.khs(PixelFormat2.Rgba64, PixelFormat.Format64bppArgb, PixelConverter.Combine(PixelConverter.Rgba64SrgbToLinear, Rgba64Downscale, PixelConverter.Rgba64ChannelSwap));
            jpegFormats.khs(PixelFormat2.Prgba64, PixelFormat.Format64bppArgb, PixelConverter.Combine(new PixelConverter[] { PixelConverter.Prgba64Unpremultiply, PixelConverter.Rgba64SrgbToLinear, Rgba64Downscale, PixelConverter.Rgba64ChannelSwap }));
            jpegFormats.khs(PixelFormat2.Cmyk32, PixelFormat.Format24bppRgb, PixelConverter.Combine(PixelConverter.Bgra32ColorAdaptation, PixelConverter.Bgra32ToRgb24, PixelConverter.Rgb24Swap));

            // Containers without an entry here have no pixel-format table.
            PixelFormats = new() {
                { ImageFormat2.Png, pngFormats },
                { ImageFormat2.Bmp, bmpFormats },
                { ImageFormat2.Tiff, tiffFormats },
                { ImageFormat2.Gif, gifFormats },
                { ImageFormat2.Jpeg, jpegFormats }
            };
        }

        /// <summary>
        /// Writes the per-frame delays as one property item with four bytes per frame, in units of
        /// 10 ms.
        /// </summary>
        private void WriteFrameDelays(IEnumerable<TimeSpan> delays) {
            int count;

            // Takes the count from the frame list when there is one; otherwise it materialises the
            // delays once, so they are counted and written from the same array.
            if (khv().aovv != null) {
                count = khv().aovv.Count;
            }
            else {
                var array = delays.ToArray();
                count = array.Length;
                delays = array;
            }

            // PropertyItem has no public constructor, so an uninitialised instance is made and
            // every field is set by hand.
            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

            item.Id = 0x5100;
            item.Type = 4;
            item.Len = count * 4;
            item.Value = new byte[count * 4];

            int index = 0;

            foreach (var delay in delays) {
                // Milliseconds are divided by 10 and truncated: 100 ms is stored as 10, and 255 ms
                // as 25.
                Array.Copy(BitConverter.GetBytes((uint)(delay.TotalMilliseconds / 10)), 0, item.Value, index * 4, 4);
                index++;
            }

            image.SetPropertyItem(item);
        }

        /// <summary>
        /// A loop count of 1 writes nothing; other nonzero values are stored one lower and 0 is
        /// stored as 0. For example, 3 is written as 2.
        /// </summary>
        private void WriteLoopCount(ushort loopCount) {
            if (loopCount == 1) { return; }

            if (loopCount != 0) { loopCount--; }

            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

            item.Id = 0x5101;
            item.Type = 3;
            item.Len = 2;
            item.Value = BitConverter.GetBytes(loopCount);

            image.SetPropertyItem(item);
        }

        /// <summary>
        /// Stores the one-byte index of the transparent palette entry.
        /// </summary>
        private void WriteTransparentIndex(byte index) {
            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

            item.Id = 0x5103;
            item.Type = 1;
            item.Len = 1;
            item.Value = new byte[] { index };

            image.SetPropertyItem(item);
        }

        /// <summary>
        /// Writes three bytes (red, green, blue) per entry, dropping alpha; 16 entries give 48
        /// bytes. A null palette writes nothing.
        /// </summary>
        private void WriteGifPalette(PaletteEntry[] entries) {
            if (entries == null) { return; }

            var bytes = new byte[entries.Length * 3];
            int index = 0, position = 0;

            while (index < entries.Length) {
                entries[index].sku(out var alpha, out var red, out var green, out var blue);

                bytes[position] = red;
                bytes[position + 1] = green;
                bytes[position + 2] = blue;

                index++;
                position += 3;
            }

            var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

            item.Id = 0x5102;
            item.Type = 1;
            item.Len = bytes.Length;
            item.Value = bytes;

            image.SetPropertyItem(item);
        }

        /// <summary>
        /// Begins a multi-frame save into khw() with the first frame. TIFF also passes
        /// Encoder.Quality 2, and any container other than GIF or TIFF throws.
        /// </summary>
        private void SaveMultiFrame() {
            EncoderParameters parameters;

            switch (khx()) {
            case ImageFormat2.Gif: parameters = new(1); break;
            case ImageFormat2.Tiff: parameters = new(2); parameters.Param[1] = new(Encoder.Quality, 2L); break;
            default: throw new InvalidOperationException();
            }

            parameters.Param[0] = new(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);

            image.Save(khw(), Encoders[khx()], parameters);
        }

        /// <summary>
        /// Appends a frame along the time dimension for GIF or the page dimension for TIFF; it
        /// relies on SaveMultiFrame having started the save.
        /// </summary>
        private void AppendFrame(Image frame) {
            EncoderValue dimension;

            switch (khx()) {
            case ImageFormat2.Gif: dimension = EncoderValue.FrameDimensionTime; break;
            case ImageFormat2.Tiff: dimension = EncoderValue.FrameDimensionPage; break;
            default: throw new InvalidOperationException();
            }

            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new(Encoder.SaveFlag, (long)dimension);

            image.SaveAdd(frame, parameters);
        }

        protected override IDictionary<ImageFormat2, BiMap<PixelFormat2, PixelFormat>> GetEncodingTables( ) {
            return PixelFormats;
        }

        /// <summary>
        /// Bits per pixel of a GDI+ format, as reported by Image.GetPixelFormatSize.
        /// </summary>
        protected override int GetEntryLength(PixelFormat format) {
            return Image.GetPixelFormatSize(format);
        }

        /// <summary>
        /// Builds a bitmap in bitmapFormat, copies the pixels into it as dataFormat, optionally
        /// reduces it to a palette, and then either keeps it as the first frame or appends it.
        /// </summary>
        protected override void EncodeCore(RasterImage source, ArraySegment<byte> pixels, PixelFormat dataFormat, PixelFormat bitmapFormat, PixelFormat2 originalFormat) {
            var bitmap = new Bitmap(source.Width(), source.__n0eeaa02d111b4e8164b8bcec(), bitmapFormat);

            double dpiX = source.DpiX(), dpiY = source.DpiY();

            // Resolution is set when either axis is known, and a missing axis defaults to 144:
            // dpiX 300 with dpiY NaN gives 300 × 144. When both are NaN the bitmap keeps its
            // default resolution.
            if (!double.IsNaN(dpiX) || !double.IsNaN(dpiY)) { bitmap.SetResolution(!double.IsNaN(dpiX) ? (float)dpiX : 144f, !double.IsNaN(dpiY) ? (float)dpiY : 144f); }

            // Palette and colour profile are attached before the pixels are copied.
            ApplyPaletteFlags(bitmap, source.GetPalette());
            WriteColorProfile(bitmap, source.GetPixelData());

            // Stride of the packed source rows, as computed by ImageMath.amor; it can differ from
            // the bitmap's own stride.
            var stride = ImageMath.amor(Image.GetPixelFormatSize(dataFormat), source.Width());

            if (IsWindows || stride % 4 == 0) {
                // The pixel array is pinned so GDI+ can read it directly through Scan0 from
                // pixels.Offset onward.
                var handle = PinnedBuffer.PinArray(pixels.Array, pixels.Offset, out var address);

                try {
                    var data = new BitmapData {
                        Width = source.Width(),
                        Height = source.__n0eeaa02d111b4e8164b8bcec(),
                        Stride = stride,
                        PixelFormat = dataFormat,
                        Scan0 = address
                    };

                    // With UserInputBuffer, GDI+ copies from the pinned buffer into the bitmap as
                    // part of the lock and unlock pair, so the handle is released only after
                    // UnlockBits.
                    try { bitmap.LockBits(new(0, 0, source.Width(), source.__n0eeaa02d111b4e8164b8bcec()), ImageLockMode.WriteOnly | ImageLockMode.UserInputBuffer, dataFormat, data); }
                    finally { bitmap.UnlockBits(data); }
                }
                finally { handle.Dispose(); }
            }
            else {
                // Otherwise the bitmap is locked in its own memory and each source row is copied
                // separately, because the source stride and data.Stride can differ.
                BitmapData data = null;

                try {
                    data = bitmap.LockBits(new(0, 0, source.Width(), source.__n0eeaa02d111b4e8164b8bcec()), ImageLockMode.WriteOnly, dataFormat);

                    var target = data.Scan0;

                    var buffer = pixels.Array;
                    int targetStride = data.Stride;
                    var offset = pixels.Offset;


                    var rows = source.__n0eeaa02d111b4e8164b8bcec();
                    for (var row = 0; row < rows; row++) {
                        // Copies exactly one packed source row; any padding in the target row is
                        // left as it was.
                        Marshal.Copy(buffer, offset, target, stride);

                        target += targetStride;
                        offset += stride;
                    }
                }
                finally { if (data != null) { bitmap.UnlockBits(data); } }
            }

            // A configured palette reduces the frame to 8-bit indexed after the pixels are in
            // place.
            var palette = khv().aovw?.ColorProfile()?.aozr;

            if (palette != null) {
                bitmap = ApplyPalette(bitmap, palette.Select(entry => (Color)entry).ToArray());
            }

            // The first frame becomes the saved image; metadata must be set on it before
            // SaveMultiFrame, because the save writes the property items already present.
            if (image == null) {
                image = bitmap;

                WriteMetadata();

                if (khv().aovv?.Count > 1) { SaveMultiFrame(); }
            }
            else { AppendFrame(bitmap); }
        }

        /// <summary>
        /// Maps each source pixel to the nearest of up to 256 palette colours; unused entries
        /// become black. An 8-bit indexed source throws. It relies on colorCache, which the
        /// constructor creates only when a palette is configured.
        /// </summary>
        public Bitmap ApplyPalette(Bitmap source, Color[] palette) {
            if (source.PixelFormat == PixelFormat.Format8bppIndexed) { throw new InvalidOperationException(StringResources.GetString(1104355274)); }

            var result = new Bitmap(source.Width, source.Height, PixelFormat.Format8bppIndexed);

            // The Palette property returns a copy, so it is edited here and then assigned back.
            var entries = result.Palette;

            for (int i = 0; i < entries.Entries.Length; i++) {
                if (i < palette.Length) { entries.Entries[i] = palette[i]; }
                else { entries.Entries[i] = Color.Black; }
            }

            result.Palette = entries;

            var data = result.LockBits(new(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            // One index byte per pixel, laid out with the locked stride so rows line up with the
            // bitmap's memory.
            var indices = new byte[data.Stride * result.Height];

            for (int y = 0; y < source.Height; y++) {
                for (int x = 0; x < source.Width; x++) {
                    var color = source.GetPixel(x, y);

                    // Results are cached per colour for the encoder's whole lifetime, so repeated
                    // colours across pixels and frames cost one search.
                    if (!colorCache.TryGetValue(color, out var index)) {
                        index = FindNearestIndex(color, palette);
                        colorCache.Add(color, index);
                    }

                    indices[y * data.Stride + x] = (byte)index;
                }
            }

            Marshal.Copy(indices, 0, data.Scan0, indices.Length);

            result.UnlockBits(data);

            return result;
        }

        /// <summary>
        /// Linear search by RGB distance that ignores alpha; strict less-than keeps the lower index
        /// on ties. For example, (10,10,10) against black and (20,20,20) is 17.32 from both, so
        /// index 0 wins.
        /// </summary>
        private static int FindNearestIndex(Color color, Color[] palette) {
            int nearest = 0;
            var nearestDistance = double.MaxValue;

            for (int i = 0; i < palette.Length; i++) {
                var distance = ColorDistance(color, palette[i]);

                if (distance < nearestDistance) {
                    nearest = i;
                    nearestDistance = distance;
                }
            }

            return nearest;
        }

        /// <summary>
        /// Euclidean distance in RGB space; only the ordering matters to FindNearestIndex.
        /// </summary>
        private static double ColorDistance(Color first, Color second) {
            return Math.Sqrt((first.R - second.R) * (first.R - second.R) + (first.G - second.G) * (first.G - second.G) + (first.B - second.B) * (first.B - second.B));
        }

        /// <summary>
        /// Writes container metadata when gcm() is true; at present only GIF gets any: loop count,
        /// transparent index, global palette and frame delays.
        /// </summary>
        private void WriteMetadata() {
            if (!khv().gcm()) { return; }

            var settings = khv().aovw;
            var frames = khv().aovx;

            if (khx() == ImageFormat2.Gif) {
                if (settings?.ColorProfile() != null) {
                    var table = settings.ColorProfile();
                    WriteLoopCount(table.rjq());

                    WriteTransparentIndex(table.rjw());

                    WriteGifPalette(table.aozr);
                }
                else { WriteLoopCount(1); }

                if (frames != null) {
                    // If any frame carries timing, every frame gets a delay, with 100 ms used for
                    // frames without timing; otherwise every frame gets 100 ms.
                    if (frames.Any(frame => frame.idr() != null)) {
                        WriteFrameDelays(frames.Select(frame => frame.idr()?.afsk() ?? TimeSpan.FromMilliseconds(100d)));
                        return;
                    }
                }

                if (khv().aovv != null) {
                    WriteFrameDelays(Enumerable.Repeat(TimeSpan.FromMilliseconds(100d), khv().aovv.Count));
                }
            }
        }

        /// <summary>
        /// Finishes the output: with several frames the multi-frame save is flushed, otherwise the
        /// single frame is saved now. Then the bitmap is released and the base class disposes.
        /// </summary>
        public override void Dispose() {
            if (image != null) {
                if (khv().aovv?.Count > 1) {
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new(Encoder.SaveFlag, (long)EncoderValue.Flush);

                    image.SaveAdd(parameters);
                }
                else { image.Save(khw(), Encoders[khx()], null); }

                image.Dispose();
                image = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// For indexed bitmaps, loads the palette and sets its flags. Given entries set HasAlpha
        /// when any entry is not fully opaque; without entries an even grey ramp is built and
        /// marked GrayScale.
        /// </summary>
        private static void ApplyPaletteFlags(Bitmap bitmap, PaletteEntry[] entries) {
            if ((bitmap.PixelFormat & PixelFormat.Indexed) != 0) {
                Color[] colors = entries != null ? Array.ConvertAll(entries, entry => (Color)entry) : null;
                PaletteFlags flags = 0;

                if (colors != null) {
                    if (colors.Any(color => !(color.A == 255))) { flags |= PaletteFlags.HasAlpha; }
                }
                else {
                    // The ramp has 2^bits levels: 1 bpp gives 0 and 255; 4 bpp gives 16 levels
                    // with step 17, ending at 255; 8 bpp gives step 1.
                    var count = 1 << Image.GetPixelFormatSize(bitmap.PixelFormat);
                    int step = 255 / (count - 1);
                    colors = Enumerable.Range(0, count).Select(level => (byte)(level * step)).Select(gray => Color.FromArgb(gray, gray, gray)).ToArray();
                    flags |= PaletteFlags.GrayScale;
                }

                var palette = bitmap.Palette;

                for (int i = 0; i < colors.Length; i++) { palette.Entries[i] = colors[i]; }

                // Entries beyond the given colours are reset to default.
                for (int i = colors.Length; i < palette.Entries.Length; i++) { palette.Entries[i] = default; }

                // Flags have no public setter, so a non-public ColorPalette field is written by
                // reflection; if the field is not found, the flags are left unchanged.
                if (palette.Flags != (int)flags) {
                    var field = typeof(ColorPalette).GetField(StringResources.GetString(1104355078), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    if (field != null) { field.SetValue(palette, (int)flags); }
                }

                // Assigning the palette back is what applies the edited copy to the bitmap.
                bitmap.Palette = palette;
            }
        }

        /// <summary>
        /// Attaches an embedded colour profile as a byte property item; any failure to attach it is
        /// ignored and encoding continues without it.
        /// </summary>
        private static void WriteColorProfile(Bitmap bitmap, byte[] profile) {
            if (profile != null) {
                try {
                    var item = (PropertyItem)FormatterServices.GetUninitializedObject(typeof(PropertyItem));

                    item.Id = 0x8773;
                    item.Len = profile.Length;
                    item.Type = 1;
                    item.Value = profile;

                    bitmap.SetPropertyItem(item);
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Filter used by DrawWithCompositor: it creates the replacement ARGB canvas and lets Callback
    /// draw on it.
    /// </summary>
    private sealed class ResizeDrawHandler {
        public int TargetWidth;
        public int TargetHeight;
        public bool DrawSource;
        public DrawAction Callback;

        internal bool Draw(Bitmap source, out Bitmap result) {
            // The new canvas is always 32-bit ARGB, so a source in any other format makes
            // ApplyBitmapFilter record Bgra32 for the frame.
            result = new(TargetWidth, TargetHeight, PixelFormat.Format32bppArgb);

            using var graphics = Graphics.FromImage(result);
            graphics.InterpolationMode = InterpolationMode.Default;

            var bounds = new Rectangle(0, 0, TargetWidth, TargetHeight);

            // When DrawSource is set, the source is stretched to fill the canvas before the
            // callback draws over it.
            if (DrawSource) { graphics.DrawImage(source, bounds); }

            // Callback's flag becomes the filter result; the canvas is returned as result either
            // way.
            return Callback(graphics, source, result, bounds);
        }
    }
}
