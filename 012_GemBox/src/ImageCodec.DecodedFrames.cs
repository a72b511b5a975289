/*
 * Wraps a list of decoded WPF bitmap frames so the shared frame base class can query each frame's
 * size, resolution, pixel format, palette, color profile and pixels by index. Static tables, built
 * once, translate WPF container GUIDs and pixel formats into the library's own enums and back.
 * Those tables decide how CopyPixels and ConvertFrame convert pixel data. Two metadata readers
 * copy a few WPF metadata query results into library settings objects. Per-frame accessors read
 * through GetFrames, so once Dispose clears the list, later calls throw ObjectDisposedException.
 */
using WpfPixelFormat = System.Windows.Media.PixelFormat;

using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed partial class ImageCodec : CodecBase2
{
    /// <summary>
    /// Frame source backed by WPF imaging, parameterised on the WPF pixel format so the base class
    /// works with WPF formats directly.
    /// </summary>
    private sealed class DecodedFrames : CodecFrameBase<WpfPixelFormat>
    {
        /// <summary>
        /// Keyed by the decoder's container-format GUID; DecoderFormat uses it to name the image
        /// type.
        /// </summary>
        private static readonly Dictionary<Guid, ImageFormat2> containerFormats;
        /// <summary>
        /// Many-to-one map from WPF to library formats: packed, 32-bit padded and float formats
        /// fold into the nearest supported format, e.g. Bgr555, Bgr565, Bgr24, Rgb24 and Bgr32 all
        /// become Rgb24.
        /// </summary>
        private static readonly Dictionary<WpfPixelFormat, PixelFormat2> pixelFormatMap;
        /// <summary>
        /// One WPF format per library format, so the pair can be looked up both ways; it is the
        /// target set for conversions.
        /// </summary>
        private static readonly BiMap<PixelFormat2, WpfPixelFormat> reverseFormatMap;
        /// <summary>
        /// Single set shared by every instance and handed to the base class as PendingFormats.
        /// </summary>
        private static readonly HashSet<CodecFrameBase<WpfPixelFormat>.PixelFormatConversion> formatCache;

        /// <summary>
        /// Null after Dispose; GetFrames treats null as the disposed state.
        /// </summary>
        private IList<BitmapFrame> frames;

        /// <summary>
        /// The runtime initialisation runs before the frames are stored, so it has happened before
        /// any accessor can touch WPF objects.
        /// </summary>
        internal DecodedFrames(Stream stream, ImageFormat2 format, IList<BitmapFrame> frames) : base(stream, format)
        {
            CodecRuntime.Instance.EnsureInitialized(true, true);
            this.frames = frames;
        }

        static DecodedFrames()
        {
            containerFormats = new Dictionary<Guid, ImageFormat2>()
            {
                { new Guid(StringResources.GetString(1104354482)), ImageFormat2.Bmp },
                { new Guid(StringResources.GetString(1104354503)), ImageFormat2.Gif },
                { new Guid(StringResources.GetString(1104354536)), ImageFormat2.Icon },
                { new Guid(StringResources.GetString(1104354365)), ImageFormat2.Jpeg },
                { new Guid(StringResources.GetString(1104354374)), ImageFormat2.Png },
                { new Guid(StringResources.GetString(1104354411)), ImageFormat2.Tiff },
                { new Guid(StringResources.GetString(1104354748)), ImageFormat2.Wmp },
            };

            // A WPF format missing from this table has no library equivalent, e.g. Prgba128Float
            // maps to Prgba64 but Gray32Float maps to Gray16.
            pixelFormatMap = new Dictionary<WpfPixelFormat, PixelFormat2>()
            {
                { PixelFormats.BlackWhite, PixelFormat2.BlackWhite },
                { PixelFormats.Gray2, PixelFormat2.Gray2 },
                { PixelFormats.Gray4, PixelFormat2.Gray4 },
                { PixelFormats.Gray8, PixelFormat2.Gray8 },
                { PixelFormats.Gray16, PixelFormat2.Gray16 },
                { PixelFormats.Gray32Float, PixelFormat2.Gray16 },
                { PixelFormats.Indexed1, PixelFormat2.Indexed1 },
                { PixelFormats.Indexed2, PixelFormat2.Indexed2 },
                { PixelFormats.Indexed4, PixelFormat2.Indexed4 },
                { PixelFormats.Indexed8, PixelFormat2.Indexed8 },
                { PixelFormats.Bgr555, PixelFormat2.Rgb24 },
                { PixelFormats.Bgr565, PixelFormat2.Rgb24 },
                { PixelFormats.Bgr24, PixelFormat2.Rgb24 },
                { PixelFormats.Rgb24, PixelFormat2.Rgb24 },
                { PixelFormats.Bgr101010, PixelFormat2.Rgb48 },
                { PixelFormats.Bgr32, PixelFormat2.Rgb24 },
                { PixelFormats.Bgra32, PixelFormat2.Bgra32 },
                { PixelFormats.Pbgra32, PixelFormat2.Pbgra32 },
                { PixelFormats.Rgb48, PixelFormat2.Rgb48 },
                { PixelFormats.Rgba64, PixelFormat2.Rgba64 },
                { PixelFormats.Prgba64, PixelFormat2.Prgba64 },
                { PixelFormats.Rgb128Float, PixelFormat2.Rgb48 },
                { PixelFormats.Rgba128Float, PixelFormat2.Rgba64 },
                { PixelFormats.Prgba128Float, PixelFormat2.Prgba64 },
                { PixelFormats.Cmyk32, PixelFormat2.Cmyk32 },
            };

            // Only exact counterparts are added here, so a forward lookup followed by a reverse
            // one can land on a different WPF format: Bgr24 maps to Rgb24, which maps back to
            // PixelFormats.Rgb24.
            var pixelFormatBiMap = new BiMap<PixelFormat2, WpfPixelFormat>();
            pixelFormatBiMap.Add(PixelFormat2.BlackWhite, PixelFormats.BlackWhite);
            pixelFormatBiMap.Add(PixelFormat2.Gray2, PixelFormats.Gray2);
            pixelFormatBiMap.Add(PixelFormat2.Gray4, PixelFormats.Gray4);
            pixelFormatBiMap.Add(PixelFormat2.Gray8, PixelFormats.Gray8);
            pixelFormatBiMap.Add(PixelFormat2.Gray16, PixelFormats.Gray16);
            pixelFormatBiMap.Add(PixelFormat2.Indexed1, PixelFormats.Indexed1);
            pixelFormatBiMap.Add(PixelFormat2.Indexed2, PixelFormats.Indexed2);
            pixelFormatBiMap.Add(PixelFormat2.Indexed4, PixelFormats.Indexed4);
            pixelFormatBiMap.Add(PixelFormat2.Indexed8, PixelFormats.Indexed8);
            pixelFormatBiMap.Add(PixelFormat2.Rgb24, PixelFormats.Rgb24);
            pixelFormatBiMap.Add(PixelFormat2.Bgra32, PixelFormats.Bgra32);
            pixelFormatBiMap.Add(PixelFormat2.Pbgra32, PixelFormats.Pbgra32);
            pixelFormatBiMap.Add(PixelFormat2.Rgb48, PixelFormats.Rgb48);
            pixelFormatBiMap.Add(PixelFormat2.Rgba64, PixelFormats.Rgba64);
            pixelFormatBiMap.Add(PixelFormat2.Prgba64, PixelFormats.Prgba64);
            pixelFormatBiMap.Add(PixelFormat2.Cmyk32, PixelFormats.Cmyk32);
            reverseFormatMap = pixelFormatBiMap;
            formatCache = new HashSet<CodecFrameBase<WpfPixelFormat>.PixelFormatConversion>();
        }

        /// <summary>
        /// Unregistered container formats yield ImageFormat2.Unknown instead of throwing.
        /// </summary>
        internal static ImageFormat2 DecoderFormat(BitmapDecoder decoder) =>
            containerFormats.TryGetValue(decoder.CodecInfo.ContainerFormat, out var imageFormat)
            ? imageFormat
            : ImageFormat2.Unknown;

        /// <summary>
        /// Single gate for the disposed check; every frame read goes through it.
        /// </summary>
        private IList<BitmapFrame> GetFrames()
            => frames ?? throw new ObjectDisposedException(StringResources.GetString(1104354753));

        /// <summary>
        /// All frames of one decode share a decoder, so the first frame's is used; the list must
        /// hold at least one frame.
        /// </summary>
        private BitmapDecoder GetDecoder() => GetFrames()[0].Decoder;

        protected override IDictionary<WpfPixelFormat, PixelFormat2> GetPixelFormatMap
            () => pixelFormatMap;

        protected override BiMap<PixelFormat2, WpfPixelFormat>
            GetReversePixelFormatMap
            () => reverseFormatMap;

        protected override HashSet<CodecFrameBase<WpfPixelFormat>.PixelFormatConversion> PendingFormats => formatCache;

        protected override int GetFrameCount() => GetFrames().Count;

        protected override void GetPixelSize(int index, out int pixelWidth, out int pixelHeight)
        {
            BitmapFrame frame = GetFrames()[index];
            pixelWidth = frame.PixelWidth;
            pixelHeight = frame.PixelHeight;
        }

        protected override void GetDpi(int index, out double resolutionX, out double resolutionY)
        {
            BitmapFrame frame = GetFrames()[index];
            resolutionX = frame.DpiX;
            resolutionY = frame.DpiY;
        }

        protected override WpfPixelFormat GetPixelFormat(int index)
            => GetFrames()[index].Format;

        /// <summary>
        /// Returns null when the frame has no palette; otherwise each WPF color is converted into a
        /// PaletteEntry in the same order, so indices stay valid.
        /// </summary>
        protected override PaletteEntry[] GetPalette(int index)
        {
            var palette = GetFrames()[index].Palette;
            if (palette != null)
            {
                var palColors = palette.Colors;
                var colors = new PaletteEntry[palColors.Count];

                for (int i = 0; i < colors.Length; i++)
                    colors[i] = (PaletteEntry)palColors[i];
                return colors;
            }
            return null;
        }

        /// <summary>
        /// Only the first color context is read; the profile stream is disposed once its bytes are
        /// copied, and null means the frame carries no profile.
        /// </summary>
        protected override byte[] GetColorProfile(int index)
        {
            var frame = GetFrames()[index];
            if (frame.ColorContexts != null && frame.ColorContexts.Count > 0)
                using (var stream = frame.ColorContexts[0].OpenProfileStream())
                    return StreamHelper.ReadAllBytes(stream);
            return null;
        }

        internal override ResolutionSettings GetMetadata()
        {
            // Metadata is read from the shared decoder, not from a frame; a missing decoder or
            // missing metadata both give null.
            var metadata = GetDecoder()?.Metadata;
            if (metadata is null)
                return null;

            var readMdt = new ResolutionSettings();

            // Only one metadata format gets its values read; for any other format an empty
            // ResolutionSettings is returned.
            if (metadata.Format == StringResources.GetString(1104318696))
                readMdt.SetColorProfile(ReadJpegMetadata(metadata));

            return readMdt;
        }

        /// <summary>
        /// Flattens nested metadata blocks recursively, building each key from the parent query, a
        /// separator string and the child key.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> EnumerateMetadataQueries(BitmapMetadata metadata)
        {
            foreach (var q in metadata)
            {
                var val = metadata.GetQuery(q);

                if (val is BitmapMetadata nested)
                    foreach (var en in EnumerateMetadataQueries(nested))
                        yield return new KeyValuePair<string, object>(q + StringResources.GetString(1104334584) + en.Key, en.Value);
                else
                    yield return new KeyValuePair<string, object>(q, val);
            }
        }

        /// <summary>
        /// Succeeds only when the stored value has exactly type T; a missing query or a boxed value
        /// of another type, such as ushort where byte is asked for, returns false with value set to
        /// default.
        /// </summary>
        private static bool TryGetQuery<T>(BitmapMetadata metadata, string name, out T value)
        {
            if (metadata.GetQuery(name) is T val)
            {
                value = val;
                return true;
            }

            value = default;
            return false;
        }

        private static ColorTable ReadJpegMetadata(BitmapMetadata metadata)
        {
            var mdtObj = new ColorTable();
            if (TryGetQuery(metadata, StringResources.GetString(1104354814), out BitmapMetadata thumb) &&
                TryGetQuery(thumb, StringResources.GetString(1104354796), out byte[] data) && data.Length >= 4)
            {
                // Bytes 2 and 3 form a little-endian 16-bit value: data[2] = 0x34 and data[3] =
                // 0x12 give 0x1234.
                mdtObj.SetThumbnailValue((ushort)(data[2] | data[3] << 8));
            }
            if (TryGetQuery(metadata, StringResources.GetString(1104354576), out BitmapMetadata conv))
            {
                // Scope is set to Local only when the flag exists and is false; a true or absent
                // flag leaves the default.
                if (TryGetQuery(conv, StringResources.GetString(1104354562), out bool isAlreadyComputed) && !isAlreadyComputed)
                    mdtObj.SetScope(ColorTableScope.Local);
                if (TryGetQuery(conv, StringResources.GetString(1104354598), out byte level))
                    mdtObj.SetLevel(level);
            }
            return mdtObj;
        }

        internal override FrameMetadata GetMetadata(int index)
        {
            // Returns null while IsCached reports false, before the frame list is touched.
            if (!IsCached())
                return null;

            var frameMetadata = (BitmapMetadata)GetFrames()[index].Metadata;
            if (frameMetadata is null)
                return null;

            var readMdt = new FrameMetadata();

            // Same format test as the container-level reader; other formats yield an empty
            // FrameMetadata.
            if (frameMetadata.Format == StringResources.GetString(1104318696))
                readMdt.SetFrameControl(ReadTiffMetadata(frameMetadata));

            return readMdt;
        }

        private static GifFrameControl ReadTiffMetadata(BitmapMetadata metadata)
        {
            var mdtObj = new GifFrameControl();
            if (TryGetQuery(metadata, StringResources.GetString(1104354650), out BitmapMetadata embeddedMetadata))
            {
                if (TryGetQuery(embeddedMetadata, StringResources.GetString(1104354635), out ushort width))
                    mdtObj.SetMaxWidth(width);
                if (TryGetQuery(embeddedMetadata, StringResources.GetString(1104354687), out ushort height))
                    mdtObj.SetMaxHeight(height);
            }
            if (TryGetQuery(metadata, StringResources.GetString(1104354656), out BitmapMetadata nested))
            {
                // The stored byte is cast straight to OrientationValue without a range check.
                if (TryGetQuery(nested, StringResources.GetString(1104353936), out byte type))
                    mdtObj.SetPolicy((OrientationValue)type);
                if (TryGetQuery(nested, StringResources.GetString(1104353920), out bool isEnabled))
                    mdtObj.SetIsEnabled(isEnabled);
                // The stored value counts hundredths of a second, so a tag of 5 becomes 50
                // milliseconds.
                if (TryGetQuery(nested, StringResources.GetString(1104353976), out ushort tag))
                    mdtObj.SetTimeout(TimeSpan.FromMilliseconds(tag * 10));
                if (TryGetQuery(nested, StringResources.GetString(1104353967), out byte version))
                    mdtObj.SetLevel(version);
            }
            return mdtObj;
        }

        protected override int GetBitsPerPixel(WpfPixelFormat pixelFormat) => pixelFormat.BitsPerPixel;
        /// <summary>
        /// Writes pixels into data.Array starting at data.Offset; the caller must size the segment
        /// for the stride times the rows read.
        /// </summary>
        protected override bool CopyPixels(int index, ArraySegment<byte> data, WpfPixelFormat conversionPixelFormat, BlockLayout sourceRectangle, ArrayPool<byte> pool)
        {
            BitmapSource bitmapSource = GetFrames()[index];

            // WPF converts the frame on the fly when its format differs from the requested one; no
            // palette is passed and the alpha threshold is zero.
            if (bitmapSource.Format != conversionPixelFormat)
                bitmapSource = new FormatConvertedBitmap(bitmapSource, conversionPixelFormat, null, 0);

            // An empty rectangle copies the whole frame, with the stride computed from the frame's
            // full pixel width.
            if (sourceRectangle.IsEmpty()) // Read whole rectangle.
                bitmapSource.CopyPixels(data.Array, ImageMath.GetStride(conversionPixelFormat.BitsPerPixel, bitmapSource.PixelWidth), data.Offset);
            else // Read only the specified rectangle.
                bitmapSource.CopyPixels(new Int32Rect(sourceRectangle.GetX(), sourceRectangle.GetY(), sourceRectangle.GetWidth(), sourceRectangle.GetHeight()),
                    data.Array, ImageMath.GetStride(conversionPixelFormat.BitsPerPixel, sourceRectangle.GetWidth()), data.Offset);

            return true;
        }

        /// <summary>
        /// Returns null when the requested library format has no WPF counterpart in the reverse
        /// table.
        /// </summary>
        internal override ImageReader ConvertFrame(int index, PixelFormat2 destPixelFormat)
        {
            var frame = GetFrames()[index];
            if (reverseFormatMap.TryGetValue(destPixelFormat, out EncodedPayload<WpfPixelFormat> conversion))
            {
                var conversionPixelFormat = conversion.Value;
                // When the format already matches, the frame is reused as is; otherwise the
                // converted frame keeps the original thumbnail, metadata and color contexts.
                if (((BitmapSource)frame).Format != conversionPixelFormat)
                    frame = BitmapFrame.Create(new FormatConvertedBitmap(frame, conversionPixelFormat, null, 0),
                        frame.Thumbnail, (BitmapMetadata)frame.Metadata, frame.ColorContexts);
                // The new instance shares this one's stream and format but holds only the
                // converted frame.
                return new DecodedFrames(GetStream(), GetFormat(), new[] { frame });
            }
            return null;
        }

        public override void Dispose()
        {
            // Clearing the list makes later accessors throw ObjectDisposedException; the frames
            // themselves are not otherwise released here.
            if (frames != null)
                frames = null;
            base.Dispose();
        }
    }
}
