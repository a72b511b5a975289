internal sealed partial class LibraryCodecImpl : ImageCodecBase {
    private sealed partial class SkiaCodecFrameSource : PixelFormatDecoder<LibraryCodecImpl.ColorFormat> {
        /// <summary>
        /// Dispose releases both the data and the codec, so once they are passed in, this source
        /// owns them.
        /// </summary>
        internal SkiaCodecFrameSource(System.IO.Stream stream, ImageFormat3 format, SkiaSharp.SKData data, SkiaSharp.SKCodec skCodec) : base(stream, format) {
            sourceData = data;
            codec = skCodec;
        }
        static SkiaCodecFrameSource() {
            // Only these five Skia formats map to a known ImageFormat3. GetImageFormat returns
            // Unknown for any other encoded format.
            formatMap = new System.Collections.Generic.Dictionary<SkiaSharp.SKEncodedImageFormat, ImageFormat3> {
                {
                    SkiaSharp.SKEncodedImageFormat.Bmp,
                    ImageFormat3.Bmp
                },
                {
                    SkiaSharp.SKEncodedImageFormat.Gif,
                    ImageFormat3.Gif
                },
                {
                    SkiaSharp.SKEncodedImageFormat.Ico,
                    ImageFormat3.Icon
                },
                {
                    SkiaSharp.SKEncodedImageFormat.Jpeg,
                    ImageFormat3.Jpeg
                },
                {
                    SkiaSharp.SKEncodedImageFormat.Png,
                    ImageFormat3.Png
                }
            };
            // One set is built in the static constructor and returned by FrameSet, so every
            // instance shares it.
            cacheKeys = new System.Collections.Generic.HashSet<PixelFormatDecoder<LibraryCodecImpl.ColorFormat>.ConversionKey>();
        }
        internal static ImageFormat3 GetImageFormat(SkiaSharp.SKCodec skCodec) {
            if (!formatMap.TryGetValue(skCodec.EncodedFormat, out var value)) {
                return ImageFormat3.Unknown;
            }
            return value;
        }
        private SkiaSharp.SKCodec GetCodec() {
            // Dispose sets the codec to null, so any codec use after Dispose throws
            // ObjectDisposedException here.
            return codec ?? throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898296718));
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override int GetFrameCount2() {
            // Reports at least one frame, even when the codec reports zero.
            return System.Math.Max(GetCodec().FrameCount, 1);
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override System.Collections.Generic.IDictionary<LibraryCodecImpl.ColorFormat, PixelFormat3> ConversionTable() {
            return conversionTable;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected override ResourceMap<PixelFormat3, LibraryCodecImpl.ColorFormat> ReverseConversionTable() {
            return reverseConversionTable;
        }
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        protected override System.Collections.Generic.HashSet<PixelFormatDecoder<LibraryCodecImpl.ColorFormat>.ConversionKey> FrameSet
        {
            get {
                return cacheKeys;
            }
        }
        /// <summary>
        /// The frame index is ignored. Every frame reports the codec's overall width and height.
        /// </summary>
        protected override void GetFrameSize(int frameIndex, out int width, out int height) {
            SkiaSharp.SKImageInfo info = GetCodec().Info;
            width = info.Width;
            height = info.Height;
        }
        protected override void ReadRange(int frameIndex, out double horizontal, out double vertical) {
            // Both values are NaN; no resolution is read from the codec.
            horizontal = double.NaN;
            vertical = double.NaN;
        }
        /// <summary>
        /// Also independent of the frame: the codec's color type and alpha type together form the
        /// native format.
        /// </summary>
        protected override LibraryCodecImpl.ColorFormat GetNativeFormat(int frameIndex) {
            SkiaSharp.SKImageInfo info = GetCodec().Info;
            return new LibraryCodecImpl.ColorFormat(info.ColorType, info.AlphaType);
        }
        protected override Brush4[] GetPalette(int frameIndex) {
            return null;
        }
        protected override byte[] GetFrameBytes(int frameIndex) {
            // Returns ICC profile bytes, or null when none is found. JPEG and PNG are parsed from
            // the original stream by their own readers. Other formats fall back to the profile of
            // Skia's color space.
            switch (GetFormat()) {
                case ImageFormat3.Jpeg:
                    using (JpegFile jpeg = new JpegFile(GetStream())) {
                        return jpeg.GetIccProfile();
                    }
                case ImageFormat3.Png:
                    using (PngDecoder png = new PngDecoder(GetStream())) {
                        return png.GetIccProfile();
                    }
                default:
                    return ReadIccProfile();
            }
        }
        private byte[] ReadIccProfile() {
            SkiaSharp.SKColorSpace colorSpace = GetCodec().Info.ColorSpace;
            // A null or sRGB color space gives null, and so does an empty profile. Otherwise the
            // native profile buffer is copied into a new managed array. The finally block disposes
            // the profile on every path.
            if ((object)colorSpace != null && !colorSpace.IsSrgb) {
                SkiaSharp.SKColorSpaceIccProfile profile = colorSpace.ToProfile();
                try {
                    long size = profile.Size;
                    if (size > 0) {
                        byte[] array = new byte[size];
                        System.Runtime.InteropServices.Marshal.Copy(profile.Buffer, array, 0, array.Length);
                        return array;
                    }
                } finally {
                    profile?.Dispose();
                }
            }
            return null;
        }
        internal override DocumentProperties GetProperties() {
            SkiaSharp.SKCodec sKCodec = GetCodec();
            DocumentProperties properties = new DocumentProperties();
            if (GetFormat() == ImageFormat3.Gif) {
                DocumentProperties target = properties;
                FontSettings settings = new FontSettings();
                // Only GIF gets settings. The repetition count plus one is stored as a 16-bit
                // value, so -1 becomes 0 and 2 becomes 3.
                settings.SetFormatVersion((ushort)(sKCodec.RepetitionCount + 1));
                target.SetFontSettings(settings);
            }
            return properties;
        }
        internal override ResourceHolder2 GetFrameProperties(int frameIndex) {
            SkiaSharp.SKCodec sKCodec = GetCodec();
            // An index past the codec's frame list returns null. A codec that reports zero frames
            // gives null even for frame 0, since 0 <= 0.
            if (sKCodec.FrameCount <= frameIndex) {
                return null;
            }
            SkiaSharp.SKCodecFrameInfo sKCodecFrameInfo = sKCodec.FrameInfo[frameIndex];
            ResourceHolder2 holder = new ResourceHolder2();
            if (GetFormat() == ImageFormat3.Gif) {
                ResourceHolder2 target = holder;
                ImageDecodeSettings settings = new ImageDecodeSettings();
                // For GIF frames, the disposal method and the duration (read as milliseconds) are
                // recorded. Other formats get an empty holder.
                settings.SetTransform(sKCodecFrameInfo.DisposalMethod);
                settings.SetTimeout(System.TimeSpan.FromMilliseconds(sKCodecFrameInfo.Duration));
                target.SetResource(settings);
            }
            return holder;
        }
        protected override int GetPixelSize(LibraryCodecImpl.ColorFormat format) {
            // Bits per pixel come from Skia's byte count, so a 4-byte color type gives 32.
            return SkiaSharp.SkiaExtensions.GetBytesPerPixel(format.ColorType) * 8;
        }
        protected override bool TryDecodeInto(int frameIndex, System.ArraySegment<byte> target, LibraryCodecImpl.ColorFormat format, DecodeOptions options, System.Buffers.ArrayPool<byte> pool) {
            SkiaSharp.SKCodec sKCodec = GetCodec();
            SkiaSharp.SKImageInfo info = sKCodec.Info;
            using PinnedBuffer pinned = PinnedBuffer.Pin(target.Array, target.Offset, out var pixels);
            info = info.WithColorType(format.ColorType).WithAlphaType(format.AlphaType);
            // Tells Skia that the destination memory is not pre-zeroed.
            SkiaSharp.SKCodecOptions sKCodecOptions = new SkiaSharp.SKCodecOptions(SkiaSharp.SKZeroInitialized.No);
            if (!options.IsEmpty()) {
                // The options give an origin and a size, while SKRectI takes edges: x 10 with
                // width 20 becomes left 10, right 30.
                sKCodecOptions.Subset = new SkiaSharp.SKRectI(options.GetX(), options.GetY(), options.GetX() + options.GetWidth(), options.GetY() + options.GetHeight());
            }
            // Frame 0 keeps the default frame index in the options.
            if (frameIndex != 0) {
                sKCodecOptions.FrameIndex = frameIndex;
            }
            SkiaSharp.SKCodecResult sKCodecResult = sKCodec.GetPixels(info, pixels, sKCodecOptions);
            // If Skia cannot decode a subset directly, the whole frame is decoded into a pooled
            // buffer of stride times height. On success, only the requested region is copied into
            // the target.
            if (sKCodecResult == SkiaSharp.SKCodecResult.Unimplemented && sKCodecOptions.HasSubset) {
                int bytesPerPixel = SkiaSharp.SkiaExtensions.GetBytesPerPixel(format.ColorType);
                int width = info.Width;
                int num = PixelFormatExtensions.ComputeStride(bytesPerPixel * 8, width) * info.Height;
                byte[] array = pool.Rent(num);
                try {
                    using (PinnedBuffer pinnedFull = PinnedBuffer.Pin(array, 0, out pixels)) {
                        // Clearing the subset asks Skia for the full frame. The same info is
                        // reused, and with it the same color and alpha types.
                        sKCodecOptions.Subset = null;
                        sKCodecResult = sKCodec.GetPixels(info, pixels, sKCodecOptions);
                        if (sKCodecResult == SkiaSharp.SKCodecResult.Success) {
                            BitmapCopier.CopyRegion(array, 0, target.Array, target.Offset, width, options, bytesPerPixel * 8);
                        }
                    }
                } finally {
                    // The pooled buffer is returned even when decoding throws.
                    pool.Return(array);
                }
            }
            // Any result other than Success returns false, including a failed full-frame fallback.
            return sKCodecResult == SkiaSharp.SKCodecResult.Success;
        }
        internal override ImageDecoder3 CreateView(int frameIndex, PixelFormat3 pixelFormat) {
            // A pixel format with no reverse mapping returns null. Otherwise the frame is decoded
            // into a bitmap of the mapped color and alpha types and re-encoded as PNG. The PNG is
            // wrapped in a new source that owns the PNG data and its codec.
            if (reverseConversionTable.TryGetValue(pixelFormat, out var entry)) {
                LibraryCodecImpl.ColorFormat colorFormat = entry.Value;
                SkiaSharp.SKCodec sKCodec = GetCodec();
                SkiaSharp.SKImageInfo info = sKCodec.Info.WithColorType(colorFormat.ColorType);
                SkiaSharp.SKBitmap sKBitmap = new SkiaSharp.SKBitmap(info.WithAlphaType(colorFormat.AlphaType));
                try {
                    if (sKCodec.GetPixels(sKBitmap.Info, sKBitmap.GetPixels(), new SkiaSharp.SKCodecOptions(frameIndex)) != SkiaSharp.SKCodecResult.Success) {
                        return null;
                    }
                    SkiaSharp.SKPixmap sKPixmap = sKBitmap.PeekPixels();
                    try {
                        SkiaSharp.SKData data = sKPixmap.Encode(default(SkiaSharp.SKPngEncoderOptions));
                        // The local now points at the new codec. This source's own codec is
                        // untouched and stays owned by this instance.
                        sKCodec = SkiaSharp.SKCodec.Create(data);
                        if (sKCodec == null) {
                            ((SkiaSharp.SKNativeObject)data).Dispose();
                            return null;
                        }
                        // The new source keeps this source's stream and format, so ICC lookups
                        // through GetFrameBytes still read the original stream.
                        return new SkiaCodecFrameSource(GetStream(), GetFormat(), data, sKCodec);
                    } finally {
                        sKPixmap?.Dispose();
                    }
                } finally {
                    ((SkiaSharp.SKNativeObject)sKBitmap).Dispose();
                }
            }
            return null;
        }
        public override void Dispose() {
            // The null check makes a second Dispose skip the native releases. base.Dispose still
            // runs every time.
            if (codec != null) {
                ((SkiaSharp.SKNativeObject)codec).Dispose();
                codec = null;
                ((SkiaSharp.SKNativeObject)sourceData).Dispose();
                sourceData = null;
            }
            base.Dispose();
        }
    }
}
