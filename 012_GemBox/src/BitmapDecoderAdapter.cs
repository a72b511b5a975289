/*
 * Adapts WPF's BitmapDecoder output to the library's generic frame-reader base. The nested reader
 * keeps the list of BitmapFrame objects it was given and answers each per-frame query from the
 * matching frame: frame count, pixel size, DPI, pixel format, palette, color profile and pixel
 * copies. Static tables translate a decoder into a container format and translate WPF pixel
 * formats into native formats and back. Metadata is read only when the decoder's or frame's
 * metadata format equals one fixed string. After Dispose clears the frame list, every method that
 * goes through GetFrames throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal sealed class BitmapDecoderAdapter : BitmapReaderBase
{
    /// <summary>
    /// The frame index passed to each override goes straight into the frame list, so an index
    /// outside 0..FrameCount()-1 fails in the list's own indexer.
    /// </summary>
    private sealed class BitmapFrameReader : FormatReaderBase<PixelFormat>
    {
        /// <summary>
        /// FormatOf uses this table when PlatformChecks.atj() is true and looks up the decoder's
        /// codec container GUID. Unmatched GUIDs map to ContainerFormat.Unknown.
        /// </summary>
        static readonly Dictionary<Guid, ContainerFormat> imageCodecIdToImageFormatMap;
        /// <summary>
        /// FormatOf uses this table in the other branch and looks up the decoder's exact runtime
        /// type, so a subclass of one of these decoders is not matched.
        /// </summary>
        static readonly Dictionary<Type, ContainerFormat> imageCodecNameToImageFormatMap;
        /// <summary>
        /// The mapping is many-to-one, so it cannot be inverted. For example, Bgr555, Bgr565,
        /// Bgr24, Rgb24 and Bgr32 all map to NativeFormat.Rgb24, and the float formats fall back to
        /// 16-bit-per-channel native formats.
        /// </summary>
        static readonly Dictionary<PixelFormat, NativeFormat> pixelFormatMap;
        /// <summary>
        /// Holds exactly one WPF pixel format for each native format. ConvertFrame uses it to
        /// choose the target pixel format, so NativeFormat.Rgb24 always converts to
        /// PixelFormats.Rgb24 and never to Bgr24.
        /// </summary>
        static readonly Bijection<NativeFormat, PixelFormat> reversePixelFormatMap;
        /// <summary>
        /// Static and left empty by the static constructor, so every reader instance returns the
        /// same set through SeenEntries.
        /// </summary>
        static readonly HashSet<FormatReaderBase<PixelFormat>.FrameKey> supportedSaveColorTypes;

        IList<BitmapFrame> frames;


        /// <summary>
        /// The caller's list is stored as given, and this reader clears its own reference in
        /// Dispose.
        /// </summary>
        internal BitmapFrameReader(Stream stream, ContainerFormat format, IList<BitmapFrame> frames) : base(stream, format)
        {
            ImagingRuntime.hkp.hkv(true, true);
            this.frames = frames;
        }


        static BitmapFrameReader()
        {
            imageCodecIdToImageFormatMap = new Dictionary<Guid, ContainerFormat>
            {
                { new Guid(StringTable.hjl(-1673217781)), ContainerFormat.Bmp },
                { new Guid(StringTable.hjl(-1673217754)), ContainerFormat.Gif },
                { new Guid(StringTable.hjl(-1673217667)), ContainerFormat.Icon },
                { new Guid(StringTable.hjl(-1673217400)), ContainerFormat.Jpeg },
                { new Guid(StringTable.hjl(-1673217369)), ContainerFormat.Png },
                { new Guid(StringTable.hjl(-1673217294)), ContainerFormat.Tiff },
                { new Guid(StringTable.hjl(-1673217527)), ContainerFormat.Wmp }
            };

            imageCodecNameToImageFormatMap = new Dictionary<Type, ContainerFormat>
            {
                { typeof(BmpBitmapDecoder), ContainerFormat.Bmp },
                { typeof(GifBitmapDecoder), ContainerFormat.Gif },
                { typeof(IconBitmapDecoder), ContainerFormat.Icon },
                { typeof(JpegBitmapDecoder), ContainerFormat.Jpeg },
                { typeof(PngBitmapDecoder), ContainerFormat.Png },
                { typeof(TiffBitmapDecoder), ContainerFormat.Tiff },
                { typeof(WmpBitmapDecoder), ContainerFormat.Wmp },
            };

            pixelFormatMap = new Dictionary<PixelFormat, NativeFormat>
            {
                { PixelFormats.BlackWhite, NativeFormat.BlackWhite },
                { PixelFormats.Gray2, NativeFormat.Gray2 },
                { PixelFormats.Gray4, NativeFormat.Gray4 },
                { PixelFormats.Gray8, NativeFormat.Gray8 },
                { PixelFormats.Gray16, NativeFormat.Gray16 },
                { PixelFormats.Gray32Float, NativeFormat.Gray16 },

#pragma warning disable 0618
                { PixelFormats.Indexed1, NativeFormat.Indexed1 },
                { PixelFormats.Indexed2, NativeFormat.Indexed2 },
                { PixelFormats.Indexed4, NativeFormat.Indexed4 },
                { PixelFormats.Indexed8, NativeFormat.Indexed8 },
#pragma warning restore 0618

                { PixelFormats.Bgr555, NativeFormat.Rgb24 },
                { PixelFormats.Bgr565, NativeFormat.Rgb24 },
                { PixelFormats.Bgr24, NativeFormat.Rgb24 },
                { PixelFormats.Rgb24, NativeFormat.Rgb24 },
                { PixelFormats.Bgr101010, NativeFormat.Rgb48 },
                { PixelFormats.Bgr32, NativeFormat.Rgb24 },
                { PixelFormats.Bgra32, NativeFormat.Bgra32 },
                { PixelFormats.Pbgra32, NativeFormat.Pbgra32 },

                { PixelFormats.Rgb48, NativeFormat.Rgb48 },
                { PixelFormats.Rgba64, NativeFormat.Rgba64 },
                { PixelFormats.Prgba64, NativeFormat.Prgba64 },

                { PixelFormats.Rgb128Float, NativeFormat.Rgb48 },
                { PixelFormats.Rgba128Float, NativeFormat.Rgba64 },
                { PixelFormats.Prgba128Float, NativeFormat.Prgba64 },
                
                { PixelFormats.Cmyk32, NativeFormat.Cmyk32 }
            };

            // Built separately instead of by inverting pixelFormatMap, because that map sends
            // several pixel formats to one native format.
            var reverseMap = new Bijection<NativeFormat, PixelFormat>();
            reverseMap.eqb(NativeFormat.BlackWhite, PixelFormats.BlackWhite);
            reverseMap.eqb(NativeFormat.Gray2, PixelFormats.Gray2);
            reverseMap.eqb(NativeFormat.Gray4, PixelFormats.Gray4);
            reverseMap.eqb(NativeFormat.Gray8, PixelFormats.Gray8);
            reverseMap.eqb(NativeFormat.Gray16, PixelFormats.Gray16);

#pragma warning disable 0618
            reverseMap.eqb(NativeFormat.Indexed1, PixelFormats.Indexed1);
            reverseMap.eqb(NativeFormat.Indexed2, PixelFormats.Indexed2);
            reverseMap.eqb(NativeFormat.Indexed4, PixelFormats.Indexed4);
            reverseMap.eqb(NativeFormat.Indexed8, PixelFormats.Indexed8);
#pragma warning restore 0618

            reverseMap.eqb(NativeFormat.Rgb24, PixelFormats.Rgb24);
            reverseMap.eqb(NativeFormat.Bgra32, PixelFormats.Bgra32);
            reverseMap.eqb(NativeFormat.Pbgra32, PixelFormats.Pbgra32);
            reverseMap.eqb(NativeFormat.Rgb48, PixelFormats.Rgb48);
            reverseMap.eqb(NativeFormat.Rgba64, PixelFormats.Rgba64);
            reverseMap.eqb(NativeFormat.Prgba64, PixelFormats.Prgba64);
            reverseMap.eqb(NativeFormat.Cmyk32, PixelFormats.Cmyk32);
            reversePixelFormatMap = reverseMap;

            supportedSaveColorTypes = new HashSet<FormatReaderBase<PixelFormat>.FrameKey>();
        }


        /// <summary>
        /// Example: a JpegBitmapDecoder gives ContainerFormat.Jpeg through either table. A decoder
        /// type that is not listed gives ContainerFormat.Unknown and does not throw.
        /// </summary>
        internal static ContainerFormat FormatOf(BitmapDecoder decoder)
        {
            if (PlatformChecks.atj())
            {
                if (!imageCodecIdToImageFormatMap.TryGetValue(decoder.CodecInfo.ContainerFormat, out var value))
                    return ContainerFormat.Unknown;

                return value;
            }
            else
            {
                if (!imageCodecNameToImageFormatMap.TryGetValue(decoder.GetType(), out var value))
                    return ContainerFormat.Unknown;

                return value;
            }
        }


        /// <summary>
        /// Every frame accessor goes through this method, so use after Dispose fails here with
        /// ObjectDisposedException and not with a NullReferenceException.
        /// </summary>
        IList<BitmapFrame> GetFrames()
        {
            return frames ?? throw new ObjectDisposedException(StringTable.hjl(-1673217500));
        }


        /// <summary>
        /// The decoder is taken from the first frame, so this needs at least one frame in the list.
        /// </summary>
        BitmapDecoder GetDecoder()
        {
            return GetFrames()[0].Decoder;
        }


        protected override IDictionary<PixelFormat, NativeFormat> GetPixelFormatMap()
        {
            return pixelFormatMap;
        }


        protected override Bijection<NativeFormat, PixelFormat> GetReversePixelFormatMap()
        {
            return reversePixelFormatMap;
        }


        protected override HashSet<FormatReaderBase<PixelFormat>.FrameKey> SeenEntries
        {
            get{ return supportedSaveColorTypes; }
        }


        protected override int FrameCount()
        {
            return GetFrames().Count;
        }


        protected override void GetPixelSize(int frameIndex, out int width, out int height)
        {
            var frame = GetFrames()[frameIndex];

            width = frame.PixelWidth;
            height = frame.PixelHeight;
        }


        protected override void GetDpi(int frameIndex, out double dpiX, out double dpiY)
        {
            var frame = GetFrames()[frameIndex];

            dpiX = frame.DpiX;
            dpiY = frame.DpiY;
        }


        protected override PixelFormat GetPixelFormat(int frameIndex)
        {
            return GetFrames()[frameIndex].Format;
        }


        /// <summary>
        /// Returns null when the frame has no palette. Otherwise each WPF color is converted to a
        /// PaletteColor by explicit cast, in palette order.
        /// </summary>
        protected override PaletteColor[] GetPalette(int frameIndex)
        {
            var bitmapPalette = GetFrames()[frameIndex].Palette;

            if (bitmapPalette != null)
            {
                var oldPaletteColors = bitmapPalette.Colors;
                var newPaletteColors = new PaletteColor[oldPaletteColors.Count];

                for (int i = 0; i < newPaletteColors.Length; i++)
                    newPaletteColors[i] = (PaletteColor)oldPaletteColors[i];

                return newPaletteColors;
            }

            return null;
        }


        /// <summary>
        /// Only the first color context is read. The profile stream is passed to StreamUtils.bcs
        /// and disposed before the method returns.
        /// </summary>
        protected override byte[] GetColorProfile(int frameIndex)
        {
            var frame = GetFrames()[frameIndex];

            if (frame.ColorContexts != null && frame.ColorContexts.Count > 0)
            {
                using (var stream = frame.ColorContexts[0].OpenProfileStream())
                {
                    return StreamUtils.bcs(stream);
                }
            }

            return null;
        }


        /// <summary>
        /// Returns null when the decoder has no metadata. Otherwise it always returns a bag, which
        /// stays empty unless the metadata format matches the fixed string.
        /// </summary>
        internal override MetadataBag GetMetadata()
        {
            var gifMetadata = GetDecoder()?.Metadata;

            if (gifMetadata == null)
                return null;

            var imgMetadata = new MetadataBag();

            if (gifMetadata.Format == StringTable.hjl(-1673217457))
            {
                imgMetadata.bjk(GetStreamMetadata(gifMetadata));
            }

            return imgMetadata;
        }


        /// <summary>
        /// The match uses the query result's runtime type, so a value of another type (for example,
        /// a ushort when T is byte) or a null result gives false and default(T).
        /// </summary>
        static bool GetMetadataProperty<T>(BitmapMetadata metadata, string name, out T value)
        {
            if (metadata.GetQuery(name) is T metadataValue)
                value = metadataValue;
            else
            {
                value = default(T);
                return false;
            }

            return true;
        }


        static BasicMetadata GetStreamMetadata(BitmapMetadata metadata)
        {
            var streamMetadata = new BasicMetadata();

            // The loop count is read from bytes 2 and 3 in little-endian order. For example,
            // [2]=0x2C and [3]=0x01 give 0x012C = 300. Arrays shorter than 4 bytes are skipped.
            if (GetMetadataProperty(metadata, StringTable.hjl(-1673217467), out BitmapMetadata appExtMetadata) && GetMetadataProperty(appExtMetadata, StringTable.hjl(-1673217417), out byte[] loopCounter) && loopCounter.Length >= 4)
                streamMetadata.fpt((ushort)(loopCounter[2] | (loopCounter[3] << 8)));

            // The three fpt overloads are selected by argument type: ushort for the loop count,
            // LocationKind, and byte for the background index.
            if (GetMetadataProperty(metadata, StringTable.hjl(-1673217437), out BitmapMetadata controlMetadata))
            {
                if (GetMetadataProperty(controlMetadata, StringTable.hjl(-1673217135), out bool hasColor))
                {
                    if (!hasColor)
                        streamMetadata.fpt(LocationKind.Local);
                }

                if (GetMetadataProperty(controlMetadata, StringTable.hjl(-1673217091), out byte backgroundColorIndex))
                    streamMetadata.fpt(backgroundColorIndex);
            }

            return streamMetadata;
        }


        /// <summary>
        /// Returns null when bal() is false or the frame has no metadata. The frame metadata is
        /// treated as BitmapMetadata.
        /// </summary>
        internal override FrameMetadataBag GetFrameMetadata(int frameIndex)
        {
            if (!bal())
                return null;

            var metadata = (BitmapMetadata)GetFrames()[frameIndex].Metadata;

            if (metadata == null)
                return null;

            var imgMetadata = new FrameMetadataBag();

            if (metadata.Format == StringTable.hjl(-1673217457))
            {
                imgMetadata.eiy(GetFrameMetadata(metadata));
            }

            return imgMetadata;
        }


        static FrameMetadataInfo GetFrameMetadata(BitmapMetadata metadata)
        {
            var frameMetadata = new FrameMetadataInfo();

            if (GetMetadataProperty(metadata, StringTable.hjl(-1673217063), out BitmapMetadata graphicsControlMetadata))
            {
                if (GetMetadataProperty(graphicsControlMetadata, StringTable.hjl(-1673217080), out ushort left))
                    frameMetadata.ibf(left);

                if (GetMetadataProperty(graphicsControlMetadata, StringTable.hjl(-1673217084), out ushort top))
                    frameMetadata.ibg(top);

            }

            if (GetMetadataProperty(metadata, StringTable.hjl(-1673217037), out BitmapMetadata imageMetadata))
            {
                // The raw byte is cast directly to FrameDisposal without any range check.
                if (GetMetadataProperty(imageMetadata, StringTable.hjl(-1673217053), out byte disposalMethod))
                    frameMetadata.ibf((FrameDisposal)disposalMethod);

                if (GetMetadataProperty(imageMetadata, StringTable.hjl(-1673217261), out bool userInputFlag))
                    frameMetadata.ibf(userInputFlag);

                // The stored delay is in units of 10 ms. For example, 5 gives
                // TimeSpan.FromMilliseconds(50), and the largest ushort value, 65535, gives 655350
                // ms.
                if (GetMetadataProperty(imageMetadata, StringTable.hjl(-1673217221), out ushort delay))
                    frameMetadata.ibf(TimeSpan.FromMilliseconds(delay * 10));

                if (GetMetadataProperty(imageMetadata, StringTable.hjl(-1673217228), out byte transparentColorIndex))
                    frameMetadata.ibf(transparentColorIndex);
            }

            return frameMetadata;
        }


        protected override int GetBitsPerPixel(PixelFormat pixelFormat)
        {
            return pixelFormat.BitsPerPixel;
        }


        protected override bool CopyPixels(int frameIndex, ArraySegment<byte> bytes, PixelFormat pixelFormat,
            PixelRegion zeroBasedRect, OutputBuffer<byte> bytePool)
        {
            BitmapSource frame = GetFrames()[frameIndex];

            // If the frame's format differs from the requested one, a FormatConvertedBitmap
            // converts it on the fly. The stride below is then computed from the requested
            // format's bits per pixel.
            if (frame.Format != pixelFormat)
                frame = new FormatConvertedBitmap(frame, pixelFormat, null, 0);

            // When dex() is true, the whole frame is copied with a stride based on the full frame
            // width. Otherwise only the rectangle is copied.
            if (zeroBasedRect.dex())
            {
                frame.CopyPixels(bytes.Array, PixelBufferHelper.fvo(pixelFormat.BitsPerPixel, frame.PixelWidth),
                    bytes.Offset);
            }
            else
            {
                // The four values fill Int32Rect's x, y, width and height in that order. det() is
                // also used as the width for the stride, so the buffer rows match the rectangle
                // and not the full frame.
                frame.CopyPixels(new Int32Rect(zeroBasedRect.dep(), zeroBasedRect.deq(), zeroBasedRect.det(), zeroBasedRect.deu()),
                    bytes.Array, PixelBufferHelper.fvo(pixelFormat.BitsPerPixel, zeroBasedRect.det()), bytes.Offset);
            }

            return true;
        }


        /// <summary>
        /// Returns null when the native format has no entry in the reverse map.
        /// </summary>
        internal override FrameConverter ConvertFrame(int frameIndex, NativeFormat nativeFormat)
        {
            var frame = GetFrames()[frameIndex];

            if (reversePixelFormatMap.TryGetValue(nativeFormat, out var entry))
            {
                var pixelFormat = entry.dmy;

                if (frame.Format != pixelFormat)
                {
                    var convertedBitmap = new FormatConvertedBitmap(frame, pixelFormat, null, 0);

                    // The converted pixels are wrapped in a new BitmapFrame so the thumbnail,
                    // metadata and color contexts carry over to the new frame.
                    frame = BitmapFrame.Create(convertedBitmap, frame.Thumbnail, (BitmapMetadata)frame.Metadata, frame.ColorContexts);
                }

                // The result is a separate reader over a single frame. The frame is unchanged when
                // it already has the target pixel format.
                return new BitmapFrameReader(bai(), __n9c297360fc2e4567650f925a(), new[] { frame });
            }

            return null;
        }


        /// <summary>
        /// Only the reference to the list is dropped. The BitmapFrame objects themselves are left
        /// untouched.
        /// </summary>
        public override void Dispose()
        {
            if (frames != null)
            {
                frames = null;
            }

            base.Dispose();
        }
    }
}
