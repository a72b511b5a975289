/*
 * Wraps a decoded Element2 image so CodecFrameBase can query it for frame count, frame sizes,
 * per-frame pixel layouts, profile bytes, resolution and GIF timing data. Static tables shared by
 * every instance give the format for each name, the delivery format for each source layout, and a
 * two-way pairing of six output formats with layouts. TryConvert copies a frame's pixels into a
 * caller buffer and converts them when the layouts differ. CreateSubImage clones one frame in a
 * requested format into a new DecodedImage that owns the clone. PixelFormatHandler supplies format
 * info and vector conversion for one concrete pixel type.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Runtime.InteropServices;

internal sealed partial class ImageCodec3 : CodecBase2 {
    private sealed class DecodedImage : CodecFrameBase<PixelLayout> {
        /// <summary>
        /// Keys are matched ordinally against the FormatKey display name in LookupFormat.
        /// </summary>
        private static readonly Dictionary<string, ImageFormat2> formatsByName;
        private static readonly Dictionary<PixelLayout, PixelFormat2> targetFormats;
        private static readonly BiMap<PixelFormat2, PixelLayout> layoutsByFormat;
        private static readonly HashSet<CodecFrameBase<PixelLayout>.ConversionKey> activeEntries;
        private Element2 image;

        static DecodedImage() {
            formatsByName = new Dictionary<string, ImageFormat2>(StringComparer.Ordinal) {
                { StringResources.GetString(1104319255), ImageFormat2.Bmp },
                { StringResources.GetString(1104318754), ImageFormat2.Gif },
                { StringResources.GetString(1104325491), ImageFormat2.Jpeg },
                { StringResources.GetString(1104324459), ImageFormat2.Png },
                { StringResources.GetString(1104327842), ImageFormat2.Tiff }
            };
            // Maps every source layout to the PixelFormat2 it is delivered as. Several layouts
            // widen to a larger format, for example Cmyk and Gray8Float go to Rgba64, while Bgr565
            // narrows to Rgb24.
            targetFormats = new Dictionary<PixelLayout, PixelFormat2>() {
                { PixelLayout.Bgr24, PixelFormat2.Bgra32 },
                { PixelLayout.Bgr32, PixelFormat2.Bgra32 },
                { PixelLayout.Bgr555, PixelFormat2.Bgra32 },
                { PixelLayout.Bgr565, PixelFormat2.Rgb24 },
                { PixelLayout.Bgr101010, PixelFormat2.Rgb24 },
                { PixelLayout.Indexed, PixelFormat2.Bgra32 },
                { PixelLayout.Gray32Float, PixelFormat2.Bgra32 },
                { PixelLayout.Rgb128Float, PixelFormat2.Bgra32 },
                { PixelLayout.Rgba128Float, PixelFormat2.Bgra32 },
                { PixelLayout.Cmyk, PixelFormat2.Rgba64 },
                { PixelLayout.Gray2Float, PixelFormat2.Rgba64 },
                { PixelLayout.Gray4Float, PixelFormat2.Rgba64 },
                { PixelLayout.Gray16, PixelFormat2.Gray16 },
                { PixelLayout.Gray8, PixelFormat2.Gray8 },
                { PixelLayout.Gray1, PixelFormat2.Bgra32 },
                { PixelLayout.Gray8Float, PixelFormat2.Rgba64 },
                { PixelLayout.Rgb16, PixelFormat2.Bgra32 },
                { PixelLayout.Rgb332, PixelFormat2.Bgra32 },
                { PixelLayout.Rgb565, PixelFormat2.Rgba64 },
                { PixelLayout.Rgb555, PixelFormat2.Rgba64 },
                { PixelLayout.Rgb8, PixelFormat2.Rgba64 },
                { PixelLayout.Rgb24, PixelFormat2.Rgb24 },
                { PixelLayout.Rgb48, PixelFormat2.Rgb48 },
                { PixelLayout.Rgb96Float, PixelFormat2.Rgba64 },
                { PixelLayout.Rgba32, PixelFormat2.Bgra32 },
                { PixelLayout.Rgba64, PixelFormat2.Rgba64 },
                { PixelLayout.Rgba16, PixelFormat2.Rgba64 },
                { PixelLayout.Prgba64, PixelFormat2.Rgba64 },
                { PixelLayout.Cmyk64, PixelFormat2.Rgba64 }
            };
            // Only these six formats can be requested through CreateSubImage; for any other format
            // it returns null. Bgra32 pairs with the Indexed layout rather than a BGRA layout.
            BiMap<PixelFormat2, PixelLayout> map = new BiMap<PixelFormat2, PixelLayout>();
            map.AddEntry(PixelFormat2.Gray8, PixelLayout.Gray8);
            map.AddEntry(PixelFormat2.Gray16, PixelLayout.Gray16);
            map.AddEntry(PixelFormat2.Rgb24, PixelLayout.Rgb24);
            map.AddEntry(PixelFormat2.Bgra32, PixelLayout.Indexed);
            map.AddEntry(PixelFormat2.Rgb48, PixelLayout.Rgb48);
            map.AddEntry(PixelFormat2.Rgba64, PixelLayout.Rgba64);
            layoutsByFormat = map;
            // One set is shared by all instances and is handed to the base class through
            // ActiveEntries.
            activeEntries = new HashSet<CodecFrameBase<PixelLayout>.ConversionKey>();
        }
        /// <summary>
        /// A name missing from the table yields ImageFormat2.Unknown instead of throwing.
        /// </summary>
        internal static ImageFormat2 LookupFormat(FormatKey key) {
            ImageFormat2 format;
            if (!formatsByName.TryGetValue(key.GetDisplayName(), out format)) {
                return ImageFormat2.Unknown;
            }
            return format;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        protected override IDictionary<PixelLayout, PixelFormat2> GetFormatKeys() {
            return targetFormats;
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        protected override BiMap<PixelFormat2, PixelLayout> GetConverterMap() {
            return layoutsByFormat;
        }
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override HashSet<CodecFrameBase<PixelLayout>.ConversionKey> ActiveEntries {
            get {
                return activeEntries;
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        protected override int GetFrameCount() {
            return image.GetFrames().GetCount();
        }
        internal override bool ApplyOption(bool value) {
            return value;
        }
        protected override void GetFrameSize(int index, out int width, out int height) {
            ImageBase2 frame = image.GetFrames()[index];
            width = frame.GetWidth();
            height = frame.GetHeight();
        }
        protected override PixelLayout ToKey(int index) {
            return GetFormatOf(image.GetFrames()[index]);
        }
        /// <summary>
        /// Every frame reports no palette.
        /// </summary>
        protected override PaletteEntry[] GetPalette(int index) {
            return null;
        }
        protected override byte[] GetProfile(int index) {
            // Frame-level compression options take precedence, and the image-level metadata is
            // used only when the frame has none. The result is null when neither exists or the
            // chosen one holds no data.
            CompressionOptions compression = image.GetFrames()[index].GetOptions().GetCompression() ?? image.GetMetadata().GetCompression();
            if (compression == null || !compression.HasData()) {
                return null;
            }
            return compression.GetData();
        }
        /// <summary>
        /// DPI is always copied. Only GIF images also get a ColorTable carrying the repeat count,
        /// table mode and comment names taken from the GifHelper record.
        /// </summary>
        internal override ResolutionSettings ReadMetadata() {
            ExportSettings settings = image.GetMetadata();
            ResolutionSettings created = new ResolutionSettings();
            created.SetDpiX(settings.GetDpiX());
            created.SetDpiY(settings.GetDpiY());
            ResolutionSettings resolution = created;
            if (GetFormat() == ImageFormat2.Gif) {
                TableRecord record = GifHelper.GetGifInfo(settings);
                ResolutionSettings target = resolution;
                ColorTable table = new ColorTable();
                table.SetRepeatCount(record.GetFormat());
                table.SetColorTableMode((ColorTableScope)record.GetLayout());
                table.SetComments(record.GetNames());
                target.SetColorProfile(table);
            }
            return resolution;
        }
        /// <summary>
        /// For GIF frames, the disposal policy comes from the frame mode. The delay value is
        /// multiplied by ten milliseconds, so a stored 5 becomes 50 ms. Frames in other formats get
        /// empty metadata.
        /// </summary>
        internal override FrameMetadata ReadMetadata(int index) {
            FrameImage frame = image.GetFrames()[index].GetOptions();
            FrameMetadata metadata = new FrameMetadata();
            if (GetFormat() == ImageFormat2.Gif) {
                Cursor2 gifFrame = GifHelper.GetGifInfo(frame);
                FrameMetadata target = metadata;
                GifFrameControl control = new GifFrameControl();
                control.SetPolicy((OrientationValue)gifFrame.GetMode());
                control.SetTimeout(TimeSpan.FromMilliseconds(gifFrame.GetPositionY() * 10));
                target.SetGifFrameControl(control);
            }
            return metadata;
        }
        protected override int ToIndex(PixelLayout layout) {
            // The index is the layout's bits per pixel, read from its cached format info.
            return layout.GetCache().BitsPerPixel();
        }
        protected override bool TryConvert(int index, ArraySegment<byte> buffer, PixelLayout layout, BlockLayout blockLayout, ArrayPool<byte> pool) {
            ImageBase2 frame = image.GetFrames()[index];
            PixelLayout sourceLayout = GetFormatOf(frame);
            // Layouts are compared by reference. The same instance copies straight into the
            // buffer, while a different one converts through ConvertTo, which is given the pool.
            // Either path returns true.
            if ((object)sourceLayout == layout) {
                layout.Convert(frame, buffer.AsSpan(), blockLayout);
            } else {
                sourceLayout.ConvertTo(frame, layout, buffer.AsSpan(), blockLayout, pool);
            }
            return true;
        }
        internal override ImageReader CreateSubImage(int index, PixelFormat2 format) {
            EncodedPayload<PixelLayout> payload;
            if (layoutsByFormat.TryGetValue(format, out payload)) {
                PixelLayout layout = payload.Value;
                Element2 element;
                // For a multi-frame image, only the requested frame is cloned. When its layout
                // differs from the target, it is cloned again into the target layout, and the
                // using block disposes the intermediate copy. A single-frame image is cloned whole
                // and the index is not consulted.
                if (image.GetFrames().GetCount() > 1) {
                    element = image.GetFrames().CloneFrame(index);
                    if ((object)GetFormatOf(element) != (object)layout) {
                        using (Element2 original = element) {
                            element = layout.CloneImage(original);
                        }
                    }
                } else {
                    element = layout.CloneImage(image);
                }
                // The new reader shares this stream and format but owns its own cloned element.
                return new DecodedImage(GetStream(), GetFormat(), element);
            }
            return null;
        }
        public override void Dispose() {
            // Setting the field to null keeps a second Dispose call from disposing the image
            // twice.
            if (image != null) {
                image.Dispose();
                image = null;
            }
            base.Dispose();
        }
        internal DecodedImage(Stream stream, ImageFormat2 format, Element2 element) : base(stream, format) {
            image = element;
        }
    }
    /// <summary>
    /// PixelLayout bound to one unmanaged pixel type. Format info and vector conversion come from
    /// that type's buffer and transformer.
    /// </summary>
    private sealed class PixelFormatHandler<TPixel> : PixelLayout where TPixel : unmanaged, IElement<TPixel> {
        public override Type PixelType {
            get {
                return typeof(TPixel);
            }
        }
        protected override PixelFormatInfo CreateCache() {
            // A 1×1 buffer is created only to read its format info, and the finally block releases
            // it even if that read throws.
            BufferDescriptor<TPixel> buffer = new BufferDescriptor<TPixel>(1, 1);
            try {
                return buffer.GetPixelFormatInfo();
            } finally {
                buffer.Dispose();
            }
        }
        internal override void ToVectors(Span<Vector4> destination, Span<byte> source) {
            // The bytes are reinterpreted as TPixel values, so trailing bytes that do not fill a
            // whole pixel are dropped. The Scale modifier asks the transformer for scaled vector
            // output.
            IPixelTransformer<TPixel>.Instance.ToVectors(RenderContext.GetDefault(), destination, MemoryMarshal.Cast<byte, TPixel>(source), PixelConversionModifiers.Scale);
        }
        public PixelFormatHandler() {
        }
    }
}
